/*
 * On each enable, raises an Image's alpha from 0 in steps of 0.3 every 0.05 seconds. The steps run
 * 0.3, 0.6, 0.9, then 1.2, at which point the coroutine stops itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeInSprite : MonoBehaviour {
	public Image image;
	Color spriteColor;
	float spriteAlpha;
	float startDelay;

	// Use this for initialization
	void OnEnable () {
		image.color = new Color(1, 1, 1, 0.2f);
		spriteAlpha = 0.2f;
		StartCoroutine("FadeIn");
	}
	
	IEnumerator FadeIn () {
			spriteAlpha = 0f;
			while(true)
			{
				spriteAlpha += 0.3f;
				image.color = new Color(1, 1, 1, spriteAlpha);
				if(spriteAlpha >= 1f)StopCoroutine("FadeIn");
				yield return new WaitForSeconds(0.05f);
			}
	}
}
