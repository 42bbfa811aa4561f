/*
 * Each frame, eases the object's local position toward its parent's origin by keeping 95% of it.
 * It also rescales its local yaw.
 */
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
			transform.localPosition = transform.localPosition * 0.95f;
			// A yaw above 180 has all its Euler angles scaled by 0.95, so 200 becomes 190.
			// Otherwise only the yaw grows by 5%, wrapped at 360, so 100 becomes 105.
			if(transform.localRotation.eulerAngles.y > 180)
			{
				transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles * 0.95f);
			}
			else transform.localRotation = Quaternion.Euler(new Vector3(transform.localRotation.eulerAngles.x, (transform.localRotation.eulerAngles.y * 1.05f) % 360, transform.localRotation.eulerAngles.z));
			yield return wait;
		}
	}
}
