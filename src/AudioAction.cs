/*
 * Plays the audio source when its trigger turns on and pauses it when the trigger turns off.
 */
using UnityEngine;

public class AudioAction : BaseAction
{
	public AudioSource AudioSrc;

	void Start()
	{
		if (AudioSrc == null)
			AudioSrc = GetComponent<AudioSource>();
	}

	public override void ExecuteOn()
	{
		AudioSrc.Play();
	}

	public override void ExecuteOff()
	{
		AudioSrc.Pause();
	}
}
