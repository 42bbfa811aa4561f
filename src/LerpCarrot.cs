/*
 * Moves this object from startPos to endPos over one second, then puts it back at startPos and
 * destroys it a frame later.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LerpCarrot : MonoBehaviour {

	public Transform startPos;
	public Transform endPos;
	public int delayTime;

	public void StartLerp(Transform start, Transform end)
	{
		startPos = start;
		endPos = end;
		StartLerp();
	}

	/// <summary>
	/// The single-argument overload sets the destination, keeping the previous start.
	/// </summary>
	public void StartLerp(Transform end)
	{
		endPos = end;
		StartLerp();
	}

	public void StartLerp()
	{
		// If the object is inactive, nothing starts and the object is not destroyed.
		if(gameObject.active)StartCoroutine(LerpToEnd());
	}

	IEnumerator LerpToEnd () {
		var wait = new WaitForEndOfFrame();
		float startTime = Time.time;
		Debug.Log("StartPos " + startPos.position.y);
		Debug.Log("EndPos " + endPos.position.y);
		float duration = 1f;
		while(Time.time - startTime < duration) {
			// Both Transforms are read every frame, so moving either one mid-flight bends the
			// path.
			transform.position = Vector3.Lerp(startPos.position, endPos.position, ((Time.time - startTime) / duration));
			yield return wait;
		}
		transform.position = startPos.position;
		yield return wait;
		Destroy(gameObject);
		yield return null;
	}
}
