/*
 * Tilts the lever's first child stick 28 degrees either way from its start rotation as the trigger
 * turns on or off. When AutoOffTime is set, the stick sweeps back over that time and the lever
 * then turns itself off.
 */
using UnityEngine;

public class LeverTrigger : InteractionTrigger 
{
	public bool IsInitiallyOn;

	public float AutoOffTime; // 0 if should not shut off automatically

	private Transform stick;
	private Quaternion initialRotation;
	private float timer;

	protected override void Start () 
	{
		stick = transform.GetChild(0);
		isTriggered = IsInitiallyOn;

		initialRotation = stick.rotation;
		stick.rotation = initialRotation * Quaternion.Euler(0f,0f, IsInitiallyOn ? -28f : 28f);
		base.Start ();
	}

	protected override void Update () 
	{
		if(!isCollided && timer > 0)
		{
			timer -= Time.deltaTime;

			// The ratio falls from 1 to 0, so the stick sweeps from -28 (on) back toward 28 (off).
			float ratio = timer / AutoOffTime;

			stick.rotation = initialRotation * Quaternion.Euler(0f,0f, Mathf.Lerp(28f, -28f, ratio));
		}
		if(timer < 0)
		{
			TriggerOff();
			if(IsToggle)
				isTriggered = false;
		}

		base.Update ();
	}

	public override void TriggerOn()
	{
		stick.rotation = initialRotation * Quaternion.Euler(0f,0f, -28f);

		timer = AutoOffTime;
		base.TriggerOn ();
	}

	public override void TriggerOff()
	{
		stick.rotation = initialRotation * Quaternion.Euler(0f,0f, 28f);

		timer = 0;
		base.TriggerOff ();
	}
}
