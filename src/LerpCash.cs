/*
 * Moves this object toward endPos while shrinking it, then destroys it. Start waits delayTime
 * seconds before StartLerp runs LerpToEnd. startPos is the object's own transform, so each frame
 * lerps from wherever the object now is.
 */
using UnityEngine;
using System.Collections;

public class LerpCash : MonoBehaviour {

	public Transform startPos;
	public Transform endPos;
	public int delayTime;

	// Use this for initialization
	public void Start () {
		Invoke("StartLerp", delayTime);
	}

	public void StartLerp () {

		startPos = this.gameObject.transform;
	
		StartCoroutine (LerpToEnd());
	}

	IEnumerator LerpToEnd()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		float startTime = Time.time;
		float duration = 3.0f;
		// This runs for 3 seconds. Scale falls linearly, for example to 0.5 at 1.5 s. Position
		// eases in, because the lerp start moves with the object.
		while (Time.time - startTime < duration) {
			
			transform.position = Vector3.Lerp (startPos.position, endPos.position, (Time.time - startTime) / duration);
			transform.localScale = Vector3.one - Vector3.one * (Time.time - startTime) / duration;
			yield return wait;
		}

		// The last frame can stop short, so the end point is set exactly before destroying.
		transform.position = endPos.position;
	
		Destroy (this.gameObject);
		
		yield return null;
	}

}
