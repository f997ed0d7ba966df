/*
 * Keeps the camera two units below the player's height and eases it toward a target heading;
 * Rotate changes that heading by a quarter turn and turns the player the same way.
 */
using UnityEngine;

public class CamMovement : MonoBehaviour
{
    public GameObject Player;
    public float RotationSpeed;

    
    private Quaternion targetRot;
    private float rotStartTime;

    // Use this for initialization
    void Start()
    {
        targetRot = Quaternion.Euler(0f, 0f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // The blend factor grows with the time since the last Rotate, so each turn starts slowly
        // and speeds up until it reaches the target.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, (Time.time - rotStartTime) * RotationSpeed * Time.deltaTime);
        var targetY = Player.transform.position.y - 2f;

        transform.position = new Vector3(transform.position.x, targetY, transform.position.z);
    }

    public void Rotate(Direction dir)
    {
        var angle = dir == Direction.Right ? -90f : 90f;

        rotStartTime = Time.time;
        targetRot *= Quaternion.Euler(0f, angle, 0f);
        Player.transform.Rotate(Vector3.up, angle);
    }
}
