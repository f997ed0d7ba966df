/*
 * Snaps a player inside this corner volume onto one of the two horizontal axes through the corner.
 * When the player reaches the centre, it turns the camera and player a quarter turn and redirects
 * their velocity. lastDir stops the turn from repeating while the player stays inside moving the
 * same way, and entering again clears it.
 */
using UnityEngine;

public class CornerTurn : MonoBehaviour
{
    public CamMovement camMovement;

    private Direction lastDir;

    // Use this for initialization
    void Start()
    {
        camMovement = Camera.main.GetComponentInParent<CamMovement>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        lastDir = Direction.Undefined;
    }

    void OnTriggerStay(Collider other)
    {
        var movement = other.GetComponentInParent<PlayerMovement>();
        if (movement == null)
            return;

        var cornerPos = transform.position;
        cornerPos.y = 0f;

        var otherPos = other.transform.position;
        otherPos.y = 0f;

        // An angle below 45 or above 135 degrees puts the player on the corner's x axis, so z is
        // locked; between those values x is locked; at exactly 45 or 135 neither is locked.
        var horzAngle = Vector3.Angle(Vector3.right, otherPos - cornerPos);

        var snapPos = other.transform.position;

        if (horzAngle < 45f || horzAngle > 135f)
            snapPos.z = transform.position.z;

        if (horzAngle > 45f && horzAngle < 135f)
            snapPos.x = transform.position.x;

        other.transform.position = snapPos;

        var dist = Vector3.Distance(cornerPos, otherPos);
        if (dist < 0.14f && lastDir != movement.LastDir)
        {
            lastDir = movement.LastDir;
            camMovement.Rotate(lastDir);
            // Centres the player on the corner at their current height, so the new axis starts
            // exactly at the corner.
            snapPos = transform.position;
            snapPos.y = other.transform.position.y;
            other.transform.position = snapPos;

            var playerRigid = other.GetComponentInParent<Rigidbody>();

            var angle = lastDir == Direction.Right ? -90f : 90f;
            // Rotates the current velocity a quarter turn about the vertical axis, the same way as
            // the player's own turn, so it keeps pointing along the player's right axis.
            playerRigid.velocity = Quaternion.Euler(0f, angle, 0f) * playerRigid.velocity;
        }
    }


    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 0f, 0.6f);
        Gizmos.DrawCube(transform.position, transform.lossyScale);
    }
}
