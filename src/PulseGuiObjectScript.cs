/*
 * Makes this object pulse in scale forever, starting when the scene loads.
 */
using UnityEngine;
using System.Collections;

public class PulseGuiObjectScript : MonoBehaviour {

	// Use this for initialization
    void Start()
    {
        
        StartCoroutine("PulseGUIObject");
    }

    private IEnumerator PulseGUIObject()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        float startTime = Time.time;

        while (true)
        {
            // The scale swings between 0.27 and 0.39 about its mean of 0.33. One cycle takes 2π/3,
            // about 2.09 seconds.
            transform.localScale = Vector3.one * 0.3f * (1.1f + 0.2f * Mathf.Sin((Time.time - startTime) * 3));
            yield return wait;
        }
    }
}
