/*
 * Moves an element from its start position by delta over duration seconds while fading targetText
 * and targetImages from full alpha to zero. Start records the position and makes every target
 * transparent. FadeUp runs the effect at most once, since canFade is never set back to true. At
 * the end the object snaps back to startPos and the text is cleared.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LerpAndFade : MonoBehaviour {
	public string text;
	public float duration;
	bool canFade = true;
	public Vector3 delta;
	Vector3 startPos;
	public Image[] targetImages;
	public Text targetText;
	// Use this for initialization
	void Start () {
		startPos = transform.position;
		Debug.Log("StartPos x: " + startPos.x + " y: " + startPos.y + " z: " + startPos.z);
		for(int i = 0; i < targetImages.Length; i++)
		{
			targetImages[i].color = new Color(targetImages[i].color.r, targetImages[i].color.g, targetImages[i].color.b, 0);
		}
		targetText.color = new Color(1,1,1,0);
	}

	public void SetTargetText(string value)
	{
		targetText.text = value;
	}
	
	public void FadeUp () {
		if(!canFade) return;
		canFade = false;
		// If the object is inactive, the single use is still spent, because canFade was cleared
		// first.
		if(isActiveAndEnabled)StartCoroutine(LerpAndFadeCoroutine());
	}
	
	IEnumerator LerpAndFadeCoroutine () {
		var wait = new WaitForEndOfFrame();
		float startTime = Time.time;
		while(Time.time - startTime < duration) {
			transform.position = Vector3.Lerp(startPos, startPos + delta, ((Time.time - startTime) / duration));
			targetText.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, ((Time.time - startTime) / duration)));
			for(int i = 0; i < targetImages.Length; i++)
			{
				// Example: with duration 2, after 0.5 s the alpha is 0.75.
				targetImages[i].color = new Color(targetImages[i].color.r, targetImages[i].color.g, targetImages[i].color.b, Mathf.Lerp(1, 0, ((Time.time - startTime) / duration)));
			}
			yield return wait;
		}
		transform.position = startPos;
		targetText.color = Color.clear;
		yield return null;
	}
}
