/*
 * On C, when no ghost exists, spawns one a unit above the caster, spends 10 light and plays the
 * spell animation. The ghost then fades from the prefab's colour to clear and is destroyed.
 */
using UnityEngine;

public class GhostScript : MonoBehaviour
{
    public GameObject ghostPrefab;
    private GameObject ghostInstance;
    private float timer;
    private Color colorStart;
    private LightManager lightMgr;
    private Animator anim;

    // Use this for initialization
    void Start()
    {
        colorStart = ghostPrefab.GetComponent<Renderer>().sharedMaterial.color;
        lightMgr = FindObjectOfType<LightManager>();
        anim = GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.C))
        {
            if (ghostInstance == null)
            {
                ghostInstance = Instantiate(ghostPrefab);
                ghostInstance.transform.position = 
                    new Vector3(transform.position.x, transform.position.y + 1, transform.position.z);
                timer = 0f;
                lightMgr.LoseLight(10);
                anim.SetTrigger("Spell");
            }
        }


        if (ghostInstance != null)
        {
            // Counts frames, not seconds, so the fade always lasts 500 frames, whatever the frame
            // rate.
            timer++;

            ghostInstance.GetComponent<Renderer>().material.color = Color.Lerp(colorStart, Color.clear, timer/500);
        }

        // Only the exact value 500 destroys the ghost; on the next frame ghostInstance compares
        // equal to null, so C can spawn again and reset timer.
        if (timer == 500)
            Destroy(ghostInstance);
    }
}
