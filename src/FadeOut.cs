/*
 * Fades a SpriteRenderer, or an Image when there is no SpriteRenderer, from its starting alpha to
 * zero over timeScale seconds after initialDelay. It then destroys or deactivates the object,
 * depending on destroyOnFinish.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour {
	SpriteRenderer sprite;
	Image image;
	public float timeScale = 2f; //Determines how long the fade happens
	public float initialDelay = 0;
	public bool destroyOnFinish = true;
	float startAlpha;
	Color spriteColor;
	bool usingImage;
	// Use this for initialization
	void Start () {
		if(gameObject.GetComponent<SpriteRenderer>() != null)
		{
			sprite = gameObject.GetComponent<SpriteRenderer>();
			spriteColor = sprite.color;
		}
		else
		{
			image = gameObject.GetComponent<Image>();
			usingImage = true;
			spriteColor = image.color;
		}

		startAlpha = spriteColor.a;
	}
	
	/// <summary>
	/// Each enable starts a new fade, reusing the colour and alpha captured once in Start, so a
	/// reactivated object fades from the same alpha again.
	/// </summary>
	void OnEnable () {
		StartCoroutine(FadeAndDie());
	}
	
	IEnumerator FadeAndDie () {
		yield return new WaitForSeconds(initialDelay);
		float startTime = Time.time;
		var wait = new WaitForEndOfFrame();
		while(Time.time - startTime < timeScale) {
			if(usingImage)
			{
				// Example: with startAlpha 1 and timeScale 2, one second in gives alpha 0.5.
				image.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, Mathf.Lerp(startAlpha, 0, ((Time.time - startTime) / timeScale)));
			}
			else
			{
				sprite.color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, Mathf.Lerp(startAlpha, 0, ((Time.time - startTime) / timeScale)));
			}
			yield return wait;
		}
		if(destroyOnFinish)
		{
			Destroy(gameObject);
		}
		else
		{
			gameObject.SetActive(false);
		}
		yield return null;
	}
}
