/*
 * Enables the target trigger on On and disables it on Off.
 */
using UnityEngine;

public class EnablerAction : BaseAction
{
	public BaseTrigger Target;

	public override void ExecuteOn()
	{
		Target.enabled = true;
	}

	public override void ExecuteOff()
	{
		Target.enabled = false;
	}
}
