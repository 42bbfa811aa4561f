/*
 * Counts the Text on this object up from startValue to finishValue in steps of one. Each step
 * waits at least 0.01 s, and never less than a frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI; 
using System.Collections.Generic;

public class TextLerp : MonoBehaviour
{	
	private Text text;
	public int startValue, finishValue;
	
	// Use this for initialization
	void Start ()
	{
		text = gameObject.GetComponent<Text> ();
		StartCoroutine (LerpTextToValue ());
	}
	
	IEnumerator LerpTextToValue ()
	{
		WaitForSeconds wait = new WaitForSeconds (0.01f);
		// If startValue is already at or above finishValue, the start value is shown at once and
		// no counting happens.
		while(startValue < finishValue)
		{
			startValue++;
			text.text = startValue.ToString ();
			yield return wait;
		}
		text.text = startValue.ToString ();
		yield return null;
	}
}
