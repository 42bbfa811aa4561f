/*
 * Plays a random clip from clips in an endless loop started in Start, waiting a random whole
 * number of seconds between clips.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoundRandomizer : MonoBehaviour
{	
	public AudioSource thisAudio;
	public AudioClip[] clips;
	public int clipMinDelay, clipMaxDelay;

	private void Start()
	{
		PlayClips ();	
	}
	
	public void PlayClips()
	{
		StartCoroutine("DoClips");
	}
	
	
	IEnumerator DoClips ()
	{
		while(true)
		{
			thisAudio.clip = clips[Random.Range(0, clips.Length)];
			thisAudio.Play ();
			// The integer form of Random.Range excludes the maximum, so delays of 2 and 5 give 2,
			// 3 or 4 seconds.
			int waitDelay = Random.Range(clipMinDelay, clipMaxDelay);
			yield return new WaitForSeconds (waitDelay);
		}
	}
}
