/*
 * Runs the On or Off action list in order, at most one step per frame, and waits until the
 * previous action reports IsDone. TriggerOn and TriggerOff start a list only if it is not already
 * running.
 */
using UnityEngine;

public abstract class BaseTrigger : MonoBehaviour
{
    public BaseAction[] OnActions;
    public BaseAction[] OffActions;

    /// <summary>
    /// -1 means idle; any other value is the index of the next action to run.
    /// </summary>
    protected int currOnIdx;
    protected int currOffIdx;

    protected virtual void Start()
    {
        currOnIdx = -1;
        currOffIdx = -1;
    }

    protected virtual void Update()
    {
        if (currOnIdx != -1)
        {
            // Index 0 runs at once; each later action waits for the one before it, so three
            // actions that finish at once run on three frames in a row.
            if (currOnIdx == 0 || OnActions[currOnIdx - 1].IsDone)
            {
                OnActions[currOnIdx].ExecuteOn();
                if (currOnIdx < OnActions.Length - 1)
                    currOnIdx++;
                else
                    currOnIdx = -1;
            }
        }

        if (currOffIdx != -1)
        {
            if (currOffIdx == 0 || OffActions[currOffIdx - 1].IsDone)
            {
                OffActions[currOffIdx].ExecuteOff();
                if (currOffIdx < OffActions.Length - 1)
                    currOffIdx++;
                else
                    currOffIdx = -1;
            }
        }
    }

    public virtual void TriggerOn()
    {
        if (currOnIdx == -1 && OnActions.Length > 0)
        {
            currOnIdx = 0;
        }
    }

    public virtual void TriggerOff()
    {
        if (currOffIdx == -1 && OffActions.Length > 0)
        {
            currOffIdx = 0;
        }
    }
}
