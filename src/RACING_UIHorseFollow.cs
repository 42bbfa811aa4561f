/*
 * Moves this UI element toward the screen position of a point 5 units above the racer. It runs
 * once per frame, at the end of the frame, from OnEnable for as long as the object stays enabled.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RACING_UIHorseFollow : MonoBehaviour
{	
	public GameObject racer;

	private void Start()
	{
		
	}
	
	void OnEnable()
	{
		StartCoroutine (Follow_Horse ());
	}

	IEnumerator Follow_Horse ()
	{		
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		
		while(true)
		{
			// Averaging the current position with the target closes half the gap each frame, which
			// smooths the motion. For example, x = 100 with a target of 300 becomes 200, then 250.
			transform.position = (transform.position + Camera.main.WorldToScreenPoint (racer.transform.position + new Vector3(0, 5))) / 2;
			// Clamps x to [15, width - 15] and y to [height/2 - 200, height], using integer
			// division. With a height of 1080, y stays within [340, 1080].
			transform.position = new Vector3(Mathf.Max(15, Mathf.Min(transform.position.x, Screen.width - 15)),
												Mathf.Max(Screen.height / 2 - 200, Mathf.Min(transform.position.y, Screen.height)), 0);
			yield return wait;
		}
	}
}
