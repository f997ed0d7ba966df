/*
 * When the player enters, pulls them to the trigger's centre over half a second. It then moves
 * them toward the point above the world origin at the trigger's height over one second, and loads
 * the next scene by build index after two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndTrigger : MonoBehaviour
{
    private Transform playerTrans;
    private Vector3 startPos;
    private Vector3 endPos;
    private float timer;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (playerTrans == null)
            return;

        timer += Time.deltaTime;

        if (timer < 0.5f)
            playerTrans.position = Vector3.Lerp(startPos, transform.position, timer * 2f);
        else if (timer < 1.5f)
            playerTrans.position = Vector3.Lerp(transform.position, endPos, timer - 0.5f);
        else if (timer > 2f)
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
            return;

        playerTrans = other.transform;
        startPos = playerTrans.position;
        endPos = new Vector3(0f, transform.position.y, 0f);
    }
}
