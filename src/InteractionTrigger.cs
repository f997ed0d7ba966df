/*
 * Starts an action chain when the player presses Interact while touching it, through either a
 * trigger or a collision. With IsToggle, alternate presses run the On and Off chains; without it,
 * every press runs On.
 */
using UnityEngine;

public class InteractionTrigger : BaseTrigger
{
    public bool IsToggle;

    protected bool isCollided;
    protected bool isTriggered;

    protected override void Update()
    {
        if (isCollided && Input.GetButtonDown("Interact"))
        {
            if (isTriggered) TriggerOff();
            else TriggerOn();

            // The flag flips even when the call was ignored because that chain was still running,
            // so On and Off can fall out of step.
            if (IsToggle)
                isTriggered = !isTriggered;
        }

        base.Update();
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
            return;

        isCollided = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag != "Player")
            return;

        isCollided = false;
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag != "Player")
            return;

        isCollided = true;
    }

    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag != "Player")
            return;

        isCollided = false;
    }
}
