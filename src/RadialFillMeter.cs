/*
 * Holds a 0..1 meter that whip and quick-stop actions drain and that refills each frame while its
 * image is active. Other scripts reach it through the static instance, which is set in Start. The
 * drawing coroutine starts in Awake.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RadialFillMeter : MonoBehaviour
{	
	public Image radialFill;
	public static RadialFillMeter instance;
    public float whipCost, quickStopCost, refillRate;

	public float fillAmount = 1;

    private void Start()
    {
        instance = this;
    }

    private void Awake ()
	{
		radialFill.fillAmount = 0;
		StartCoroutine (UpdateRadial ());
	}

	public void WhipRadial ()
    {
        // Subtracts the action cost and clamps at 0, so a cost larger than the meter just empties
        // it.
        fillAmount -= whipCost;
		fillAmount = Mathf.Max (0, fillAmount);
	}
    public void QuickStopRadial ()
    {
        fillAmount -= quickStopCost;
        fillAmount = Mathf.Max (0, fillAmount);
	}

	IEnumerator UpdateRadial ()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		while(true)
		{
			if(!radialFill.gameObject.active)
			{
				yield return wait;
				continue;
			}
			// The refill is per frame, not per second. A refillRate of 0.01 fills the meter from
			// empty in 100 active frames.
			fillAmount += refillRate;
			fillAmount = Mathf.Max (0, fillAmount);
			fillAmount = Mathf.Min (1, fillAmount);
			radialFill.fillAmount = fillAmount;
			yield return wait;
		}
	}
}
