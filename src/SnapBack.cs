using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SnapBack : MonoBehaviour
{		

	void Start()
	{
		StartCoroutine ("SnapBackFunction");
	}
	
	IEnumerator SnapBackFunction ()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame ();
		while (true)
		{
			// Each frame shrinks the offset by 5%, so the object drifts back toward its parent's
			// origin.
			transform.localPosition = transform.localPosition * 0.95f;
			// localRotation.y is a quaternion component between -1 and 1, never an angle, so this
			// branch is never taken.
			if(transform.localRotation.y > 180)
			{
				transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles * 0.95f);
			}
			else transform.localRotation = Quaternion.Euler(new Vector3(0, (transform.localRotation.y * 1.05f) % 360, 0));
			yield return wait;
		}
	}
}
