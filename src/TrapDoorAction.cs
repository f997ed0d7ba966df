/*
 * Swings the first and second children in opposite directions about the z axis, by Speed degrees
 * each frame, until the summed angle reaches 90. ExecuteOn and ExecuteOff both start the swing.
 */
using UnityEngine;

public class TrapDoorAction : BaseAction
{
    public float Speed;
    private float currentAngle;
    private bool rotate;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (rotate)
        {
            if (currentAngle < 90)
            {
                // Speed is applied per frame, not scaled by time.
                currentAngle += Speed;
                transform.GetChild(0).Rotate(Vector3.back, Speed);
                transform.GetChild(1).Rotate(Vector3.forward, Speed);
            }
            else
            {
                rotate = false;
            }
        }
    }

    public override void ExecuteOn()
    {
        rotate = true;
    }

    public override void ExecuteOff()
    {
        rotate = true;
    }
}
