/*
 * Moves a racer along its Bezier path by setting the path's speed. Go ramps the speed up in two
 * eased stages, and whipping is allowed only after both finish. Each whip picks a new speed and
 * spins five reels. ResetPath returns the racer to the start of its first segment and cancels its
 * coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Utilizes the Airplane path script to set a horse in proper position and orientation 
// based on bezier node path based on run speed. 
public class RACING_Horse : MonoBehaviour
{
    public float runSpeed;
    public float baseSpeed;
    private float racerScale = 1.4f;
    public AirplanePath path;
    public new Animation animation;
    public WhipFeedbackLerp whipFeedbackLerp;
    public bool isActiveHorse;
    public ParticleSystem dust;
    public Transform reelRoot;
    public float bottomDelta = -1.8f;
    public float topDelta = 1.8f;
    public float baseVariability = 0.8f;
    public int _whipCount;
    public UnityEngine.UI.Text whipText;
    private bool canWhip;
    public int whipCount;
    public GameObject hoofprintDecal;
    public UnityEngine.UI.Text whipButtonText;

    private void Start()
    {
        transform.FindChild("RootModel").FindChild("ArabianHorseJockey").localScale = Vector3.one * racerScale;
        dust = GetComponentInChildren<ParticleSystem>();
        dust.gameObject.SetActive(false);
        path.speed = 0;
        whipCount = 10;
        // Picks a speed within baseVariability of baseSpeed: base 10 with variability 0.8 gives
        // 9.2 to 10.8.
        runSpeed = baseSpeed + Random.Range(-baseVariability, baseVariability);
        whipButtonText.text = "WHIPS: " + whipCount;
    }

    public void SetActiveHorse(bool isActive)
    {
        isActiveHorse = isActive;
    }

    public void ResetPath()
    {
        canWhip = false;
        dust.gameObject.SetActive(false);
        path.speed = 0;
        path.Index = 0;
        path.time = 0;
        path.plane.position = AirplanePath.CalculateBezierPoint(0, path.p0, path.p1, path.p2, path.p3);
        StopCoroutine(PeriodicallySpawnHoofprints());
        // This also ends any acceleration in progress, so canWhip stays false until Go runs again.
        StopAllCoroutines();
        // After a reset the whip count is 5, while Start gives 10.
        whipCount = 5;
        whipButtonText.text = "WHIPS: " + whipCount;
    }

    public void PausePath()
    {
        path.speed = 0;
    }

    public void Go()
    {
        path.speed = runSpeed;
        StartCoroutine(AccelerateToMaxSpeed(runSpeed, 0.5f));
    }

    public void WhipHorse()
    {
        if(!canWhip)
        {
            return;
        }
        // A whip needs whips left and the reel under child 4 not already rolling. It sets the
        // speed to baseSpeed plus a random delta between bottomDelta and topDelta, rather than
        // adding to the current speed.
        if (whipCount > 0 && !reelRoot.GetChild(4).GetChild(0).GetComponent<RACING_RollReel>().inRoll)
        {
            whipCount--;
            float speedChange = Random.Range(bottomDelta, topDelta);
            SetNewSpeed(baseSpeed + speedChange);

            GameObject guiCanvas = FindObjectOfType<Canvas>().gameObject;

            for (int p = 0; p < 5; p++)
            {
                // The integer Random.Range excludes its upper bound, so each reel gets a value
                // from 0 to 7.
                reelRoot.GetChild(p).GetChild(0).GetComponent<RACING_RollReel>().StartRoll(Random.Range(0, 8));
            }
        }
        whipButtonText.text = "WHIPS: " + whipCount;
    }

    public void SetNewSpeed()
    {
        SetNewSpeed(baseSpeed + Random.Range(-baseVariability, baseVariability));
    }

    public void SetNewSpeed(float speed)
    {
        runSpeed = speed;
        path.speed = runSpeed;
    }


    // Hoofprints Stuff

    public void SpawnHoofPrints()
    {
    }

    private IEnumerator PeriodicallySpawnHoofprints()
    {
        while (true)
        {
            SpawnHoofPrints();
            // The interval shrinks as the racer speeds up; at runSpeed 6 it is 2 seconds.
            yield return new WaitForSeconds(12f / runSpeed);
        }
    }

    private IEnumerator AccelerateToMaxSpeed(float speed, float overTime)
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        float start = Time.time;
        while (Time.time - start < overTime)
        {
            // Both stages ease in with a squared time fraction. For a target of 10, speed climbs
            // from 3 to 7.7 over overTime seconds, then from 7 to 10 over half a second. Dust
            // starts between the stages and whipping after them.
            runSpeed = Mathf.Lerp(.30f * speed, 0.77f * speed, Mathf.Pow((Time.time - start) / (overTime), 2));
            path.speed = runSpeed;
            yield return wait;
        }
        dust.gameObject.SetActive(true);
        start = Time.time;
        while (Time.time - start < .5f)
        {
            runSpeed = Mathf.Lerp(.70f * speed, speed, Mathf.Pow((Time.time - start) / .5f, 2));
            path.speed = runSpeed;
            yield return wait;
        }
        canWhip = true;
        yield return null;
    }
}
