/*
 * Keeps an energy bank between 0 and 1 that whips and quick stops draw down and that refills by
 * refillRate every frame. A coroutine started in Awake turns a dial and sets an engine sound's
 * pitch from the bank. Start publishes the component as a static instance for other code.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialFillMeter : MonoBehaviour
{
    public static DialFillMeter instance;

    public Transform dialRotate;

    public float bankAmount = 1;
    public float whipCost;
    public float quickStopCost;
    public float refillRate;
    public Vector3 baseRotation;
    public AudioSource enginePlayer;

    void Start()
    {
        instance = this;
    }
    private void Awake()
    {
        StartCoroutine(UpdateRadial());
    }

    public void WhipRadial()
    {
        Debug.Log("Whipping");
        // The cost is not checked against the balance; the bank just floors at 0.
        bankAmount -= whipCost;
        bankAmount = Mathf.Max(0, bankAmount);
    }
    public void QuickStopRadial()
    {
        bankAmount -= quickStopCost;
        bankAmount = Mathf.Max(0, bankAmount);

    }

    IEnumerator UpdateRadial()
    {
        while (true)
        {
            if(!gameObject.active)
            {
                yield return new WaitForEndOfFrame();
            }
            // A full bank points the dial at -90 degrees on z, and an empty one at 90.
            dialRotate.rotation = Quaternion.Euler(0, 0, -90 + 180 * (1 - bankAmount) );
            bankAmount += refillRate;
            // Pitch is set before the clamp, so it can briefly reach (1 + refillRate) * 1.5.
            enginePlayer.pitch = bankAmount  * 1.5f;
            bankAmount = Mathf.Min(1f, bankAmount);
            
            yield return new WaitForEndOfFrame();
        }
    }
}
