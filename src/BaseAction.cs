/*
 * IsDone starts true, so only actions that clear it delay a chain.
 */
using UnityEngine;

public abstract class BaseAction : MonoBehaviour
{
	public BaseAction()
	{
		IsDone = true;
	}

	public bool IsDone { get; protected set; }

	public abstract void ExecuteOn();
	public abstract void ExecuteOff();
}
