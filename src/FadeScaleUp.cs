/*
 * After displayDelay seconds, shows the success text in white or the failure text in black. Over
 * one second it then grows the text from half to double scale while fading its alpha from 1 to 0.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeScaleUp : MonoBehaviour {
	public Text text;
	public float displayDelay = 2f;
	public string success;
	public string failure;
	public bool startOnSpawn;
	public bool destroyOnFinish;
	// Use this for initialization
	void Start () {
		text = gameObject.GetComponent<Text>();
		if(startOnSpawn) StartCoroutine(Fade());
	}

	public void StartFade(bool goodRoll)
	{
		if(goodRoll)Invoke("DisplaySuccess", displayDelay);
		else Invoke("DisplayFailure", displayDelay);
	}

	public void DisplaySuccess()
	{
		text.text = success;
		text.color = new Color(1, 1, 1, 1);
		StartCoroutine(Fade());
	}

	public void DisplayFailure()
	{
		text.text = failure;
		text.color = new Color(0, 0, 0, 1);
		StartCoroutine(Fade());
	}

	public IEnumerator Fade () {
		// This scale lasts only until the first loop pass, which restarts from half size.
		transform.localScale = 1 * Vector3.one;
		float startTime = Time.time;
		var wait = new WaitForEndOfFrame();
		while(Time.time - startTime < 1f) {
			// Time elapsed is used directly as t, so the one-second loop covers the whole lerp,
			// e.g. at 0.5 s the scale is 1.25.
			transform.localScale = Vector3.Lerp(Vector3.one / 2, 2 * Vector3.one, (Time.time - startTime));
			text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(1, 0, (Time.time - startTime)));
			yield return wait;
		}
		text.color = Color.clear;
		// Destroy(this) removes only this component, leaving the Text and its GameObject.
		if(destroyOnFinish) Destroy(this);
		yield return null;
	}
}
