/*
 * Slides the object by DeltaPos away from its rest position (ExecuteOn) or back to it (ExecuteOff)
 * over 1/Speed seconds, then slides back if AutoReturnTime is set. Both calls are ignored while a
 * slide runs, and after the first call if TriggerOnce is set.
 */
using UnityEngine;

public class SlideAction : BaseAction 
{
	public float Speed;
	public Vector3 DeltaPos;
	public float AutoReturnTime; // 0 if should not return automatically
	
	public bool TriggerOnce;

	private bool triggering;
	private bool triggeredBefore;

	private Vector3 restPosition;

	private Vector3 currPosition;
	private Vector3 tarPosition;

	private float timer;
	
	// Use this for initialization
	void Start () 
	{
		// The timer grows by Speed per second, so this converts the return delay into timer units;
		// for example, Speed 2 and 3 seconds gives 6.
		AutoReturnTime *= Speed;

		restPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(triggering)
		{
			timer += Time.deltaTime * Speed;
			if(timer < 1)
			{
				transform.position = Vector3.Lerp(currPosition, tarPosition, timer);
			}		
			else if(timer < 1+AutoReturnTime)
			{
				transform.position = tarPosition;
			}
			else if(timer > 2+AutoReturnTime)
			{
				triggering = false;
			}
			else if(AutoReturnTime > 0 && timer > 1+AutoReturnTime)
			{
				// This reverse leg lerps by the time past 1+AutoReturnTime and ends at
				// 2+AutoReturnTime.
				transform.position = Vector3.Lerp(tarPosition, currPosition, timer-1-AutoReturnTime);
			}
		}
	}

	public override void ExecuteOn()
	{
		if(triggering)
			return;

		if(TriggerOnce && triggeredBefore)
			return;

		triggering = true;
		triggeredBefore = true;

		currPosition = restPosition;

		tarPosition = restPosition + DeltaPos;
		timer = 0;
	}


	public override void ExecuteOff ()
	{
		if(triggering)
			return;
		
		if(TriggerOnce && triggeredBefore)
			return;

		triggering = true;
		triggeredBefore = true;

		currPosition = restPosition + DeltaPos;

		tarPosition = restPosition;
		timer = 0;
	}

}
