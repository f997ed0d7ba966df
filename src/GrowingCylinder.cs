/*
 * Drives an Animator float named Blend between MinValue and MaxValue. Grow, called each frame the
 * key is held, raises it by two per second and spends light. Shrink lowers it and gives back less
 * light than growing costs.
 */
using UnityEngine;

public class GrowingCylinder : MonoBehaviour
{
    [Range(0,1)]
    public float MinValue=0;
    [Range(0,1)]
    public float MaxValue=1;
    private float currValue;
    private LightManager lightMgr;

    public float initialBlendValue;
    private Animator animator;

    void Start()
    {
        lightMgr = FindObjectOfType<LightManager>();
        animator = GetComponent<Animator>();
        // Overwritten two lines later by initialBlendValue, so MinValue does not set the starting
        // value.
        currValue = MinValue;
        animator.SetFloat("Blend", initialBlendValue);
        currValue=initialBlendValue;
    }

    void Update()
    {

    }

    public void Grow()
    {
        if (currValue < MaxValue)
        {
            // The bound is checked before the step, so one frame can carry the value past
            // MaxValue.
            currValue += 2f* Time.deltaTime;
            animator.SetFloat("Blend", currValue);
            lightMgr.LoseLight(0.6f);
        }
    }

    public void Shrink()
    {
        if (currValue > MinValue)
        {
            currValue-=2f* Time.deltaTime;
            animator.SetFloat("Blend", currValue);
            lightMgr.GainLight(0.4f);
        }
    }
}
