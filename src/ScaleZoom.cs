/*
 * Pulses a RectTransform by growing its scale and snapping it back, on a loop started in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScaleZoom : MonoBehaviour
{		

	public RectTransform rectTrans;

	public void Start()
	{
		StartCoroutine ("ScaleTrans");
	}
	
	IEnumerator ScaleTrans()
	{
		while(true)
		{
			// Adds 0.03 every 0.04 s. Starting at 0.25, the scale reaches 0.52 on the ninth step
			// and resets, so one pulse lasts about 0.36 s.
			rectTrans.transform.localScale = new Vector3(rectTrans.transform.localScale.x + 0.03f, rectTrans.transform.localScale.y + 0.03f, 1);
			if(rectTrans.transform.localScale.x >= 0.5f)
			{
				rectTrans.transform.localScale = new Vector3(0.25f, 0.25f, 1);
			}
			yield return new WaitForSeconds(0.04f);
		}
	}
}
