/*
 * Reads horizontal input each frame and keeps the last facing in LastDir for corner turns. It
 * pushes the body along its own right axis unless a solid wall is directly ahead, and damps
 * horizontal speed sharply when input is released. Holding R or F casts ahead or downward for a
 * Growable object and grows or shrinks its GrowingCylinder.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float Speed;
    public Direction LastDir { get; private set; }

    private Rigidbody body;
    private float capRadius;
    private RaycastHit hit;
    private Animator anim;

    void Start()
    {
        body = GetComponent<Rigidbody>();
        capRadius = GetComponentInChildren<CapsuleCollider>().radius;
        anim = GetComponentInChildren<Animator>();
    }

    void Update()
    {
        var horz = Input.GetAxis("Horizontal");
        if (horz > 0)
            LastDir = Direction.Right;
        if (horz < 0)
            LastDir = Direction.Left;

        // Zero input keeps the last facing, so the model stays turned when the player stops.
        transform.GetChild(0).localRotation = Quaternion.Euler(0f, LastDir == Direction.Left ? -90f : 90f, 0f);

        anim.SetBool("Moving", horz != 0);

        var checkDir = transform.right;
        if (LastDir == Direction.Left)
            checkDir *= -1f;

        var lineStart = transform.position;
        lineStart.y += 0.88f;

        // The line runs one capsule radius ahead at chest height and ignores the Corner, Pushable
        // and Player layers, and also trigger colliders, so none of them block movement.
        if (!Physics.Linecast(lineStart, lineStart + checkDir * capRadius, out hit,
            ~LayerMask.GetMask("Corner", "Pushable", "Player"))
            || hit.collider == null || hit.collider.isTrigger)
        {
            // Near rest the push is an acceleration, so the physics step scales it again; once
            // moving, the push changes velocity directly.
            if (body.velocity.magnitude < 0.2f)
                body.AddForce(transform.right * horz * Speed * 2 * Time.deltaTime, ForceMode.Acceleration);
            else
                body.AddForce(transform.right * horz * Speed * Time.deltaTime, ForceMode.VelocityChange);
        }
        
        if (horz == 0)
        {
            var vel = body.velocity;
            // Keeps 12% of horizontal speed each frame; vertical speed is left alone, so falling
            // continues.
            vel.x *= 0.12f;
            vel.z *= 0.12f;
            body.velocity = vel;
        }

        lineStart.y -= 0.6f;
        var mask = LayerMask.GetMask("Growable");
        if (Input.GetKey(KeyCode.R) || Input.GetKey(KeyCode.F))
        {
            if (
                Physics.Linecast(lineStart, lineStart + checkDir * 2, out hit, mask)
                ||
                Physics.Linecast(lineStart, lineStart + Vector3.down, out hit, mask)
                )
            {
                var cy = hit.collider.gameObject.GetComponent<GrowingCylinder>();
                if (Input.GetKey(KeyCode.R))
                {
                    cy.Grow();
                }
                if (Input.GetKey(KeyCode.F))
                {
                    cy.Shrink();
                }
                anim.SetTrigger("Spell");
            }
        }
    }
}
