/*
 * Places a RectTransform marker over a racer on the canvas, 5 units above the racer in world
 * space. Start switches off the pulsing ScaleZoom on every marker except the one whose index
 * matches the racer picked in RACING_CameraSelector. Start also caches the rects that Update uses
 * to map the viewport point into canvas coordinates.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RACING_UIRacerFollow : MonoBehaviour
{	
	public int index;
	public GameObject racer;
	public Camera gameCamera;
	RectTransform thisRect;
	RectTransform canvasRect;

	private void Start()
	{
		// Only the marker for the selected racer keeps its zoom pulse.
		if (index != RACING_CameraSelector.instance.racerIndex)
		{
			gameObject.GetComponent<ScaleZoom> ().enabled = false;
			gameObject.GetComponent<ScaleZoom> ().StopAllCoroutines ();
		}
		thisRect = gameObject.GetComponent<RectTransform>();
		// The root's RectTransform is taken as the canvas that anchoredPosition is measured
		// against.
		canvasRect = transform.root.GetComponent<RectTransform >();
	}

	void Update()
	{
		if(isActiveAndEnabled && racer != null && racer.active)
		{
			Vector3 viewportPoint = Camera.main.WorldToViewportPoint(racer.transform.position + Vector3.up * 5);
			// A point behind the camera gets viewport z <= 0. Setting x and y to 3 maps it to 2.5
			// canvas widths and heights from the centre, which is well off screen.
			if (viewportPoint.z <= 0) {
				viewportPoint.x = 3; viewportPoint.y = 3;
			}
			// Viewport 0..1 becomes an offset from the canvas centre. With a width of 800, x =
			// 0.75 gives 600 - 400 = 200.
			viewportPoint.x *= canvasRect.rect.width;
			viewportPoint.x -= canvasRect.rect.width / 2f;
			viewportPoint.y *= canvasRect.rect.height;
			viewportPoint.y -= canvasRect.rect.height / 2f;
			thisRect.anchoredPosition = viewportPoint;
		}
	}
	
	void OnEnable()
	{
	}

	IEnumerator Follow_Racer ()
	{		
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		
		while(true)
		{
			Vector3 newPos = (transform.position + Camera.main.WorldToScreenPoint (racer.transform.position + new Vector3(0, 4))) / 2;
			transform.position = new Vector3(Mathf.Max(15, Mathf.Min(newPos.x, Screen.width - 15)),
												Mathf.Max(Screen.height / 2 - 200, Mathf.Min(newPos.y, Screen.height)), 0);
			yield return wait;
		}
	}
}
