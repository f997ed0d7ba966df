/*
 * Turns on when the first object enters this trigger collider and off when the last one leaves or
 * is destroyed, by tracking the objects inside in a list.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class PhysicsTrigger : BaseTrigger{

	private List<GameObject> inside;

	protected override void Start () {
		inside = new List<GameObject> ();

		base.Start ();
	}
	
	protected override void Update () {
		for(int i=0;i<inside.Count;i++)
		{
			// Destroyed objects read as null here, so they are pruned and the index is stepped
			// back.
			if(inside[i] == null)
			{
				inside.RemoveAt(i);
				i--;

				if(inside.Count == 0)
				{
					TriggerOff();
				}
			}
		}
		base.Update ();
	}

	void OnTriggerEnter(Collider other)
	{
		inside.Add (other.gameObject);

		if (inside.Count == 1) 
		{
			TriggerOn();
		}
	}

	void OnTriggerExit(Collider other)
	{
		inside.Remove (other.gameObject);

		if (inside.Count == 0) 
		{
			TriggerOff();
		}
	}


}
