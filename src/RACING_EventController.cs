/*
 * Drives the race's scripted moments as a scene-wide singleton. Trigger callbacks report turn
 * entries, turn exits and finish-line crossings. In response, this class switches cameras, plays
 * commentary, records the finishing order and runs the closing sequence. Turn state advances
 * through curTurnCase and finalStretch, so turn events only move forward. A crossing reported to
 * PhotoFinishEvent appends the racer to the shared results list, checks once for a close finish,
 * and starts FinishCameraAfterDelay, which waits on inPhotoFinish before repositioning the
 * finished path. The mud spatter coroutine is a separate screen overlay effect that restores its
 * UI children when it ends.
 */
using UnityEngine;
using System.Collections;

public class RACING_EventController : MonoBehaviour
{
    private static RACING_EventController _instance = new RACING_EventController();
    public static RACING_EventController instance { get { return _instance; } set { _instance = value; } }

    public GameObject spatterRoot;
    public bool raceDone;
    private bool inPhotoFinish;
    public bool inScore;
    public GameObject photoFinishTriggerbox;
    public bool scoreboardOn = true;
    public bool canPhotoFinish = true;
    public Vector3 finishLinePos;
    private Vector3 spatterRootPos;
    /// <summary>
    /// Starts at -1 so the first turn case, 0, passes the forward-only check in SetTurnEvent.
    /// </summary>
    private int curTurnCase = -1;
    private AirplanePath airPath;
    /// <summary>
    /// Keeps the final commentary from playing more than once when several finish calls arrive.
    /// </summary>
    private bool finalAudioTrigger;
    public bool finalStretch;

    private void Start()
    {
        instance = this;
        // Saved so MudSpatter can slide the overlay away from this resting position and put it
        // back afterwards.
        spatterRootPos = spatterRoot.transform.position;
    }

    public void MudSpatterEvent()
    {
        StartCoroutine(MudSpatter());
    }

    private IEnumerator MudSpatter()
    {
        yield return new WaitForSeconds(0.1f);

        if (!PlayerPrefs.HasKey("MudSpatterFUE"))
        {
            Debug.Log("Triggering Mud Spatter Event");
            FUE_Controller.instance.NextPanel(1);
        }

        // Each child becomes visible 0.2 seconds after the previous one, before the fade starts.
        for (int i = 0; i < spatterRoot.transform.childCount; i++)
        {
            spatterRoot.transform.GetChild(i).gameObject.active = true;
            yield return new WaitForSeconds(0.2f);
        }

        yield return new WaitForSeconds(0.5f);

        float startTime = Time.time;
        float duration = 1.5f;
        // The fade and slide read children 0, 1 and 2, so the spatter root needs at least three
        // children, each with a UI Image. The first child's color is the one restored to all of
        // them.
        Color startColor = spatterRoot.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        Vector3 firstChildStart = spatterRoot.transform.GetChild(1).localPosition;
        Vector3 secondChildStart = spatterRoot.transform.GetChild(2).localPosition;

        while (Time.time - startTime < duration)
        {
            // The three lerps use different divisors, so over the 1.5 second loop the root travels
            // only half its 500 unit drop (250 units). Child 1 moves a third of its 100 units left
            // (about 33), and child 2 completes its 60 unit move right.
            spatterRoot.transform.position = Vector3.Lerp(spatterRootPos, spatterRootPos + Vector3.up * -500, (Time.time - startTime) / (2 * duration));
            spatterRoot.transform.GetChild(1).localPosition = Vector3.Lerp(firstChildStart, firstChildStart + Vector3.left * 100f, (Time.time - startTime) / (3* duration));
            spatterRoot.transform.GetChild(2).localPosition = Vector3.Lerp(secondChildStart, secondChildStart + Vector3.right * 60f, (Time.time - startTime) / (1 * duration));

            for (int i = 0; i < spatterRoot.transform.childCount; i++)
            {
                // Alpha falls from 1 to 0.3 over the full duration, using the first child's RGB,
                // so every child ends up tinted alike.
                spatterRoot.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = new Color(startColor.r, startColor.g, startColor.b, Mathf.Lerp(1, 0.3f, (Time.time - startTime) / duration));
            }
            yield return wait;
        }

        // Resetting positions, hiding the children and restoring their color leaves the overlay
        // ready for the next MudSpatterEvent.
        spatterRoot.transform.position = spatterRootPos;
        spatterRoot.transform.GetChild(1).localPosition = firstChildStart;
        spatterRoot.transform.GetChild(2).localPosition = secondChildStart;
        for (int i = 0; i < spatterRoot.transform.childCount; i++)
        {
            spatterRoot.transform.GetChild(i).gameObject.active = false;
            spatterRoot.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().color = startColor;
        }
        yield return null;
    }

    public void FinishEvent(AirplanePath path, int index)
    {
        // Because && binds tighter than ||, this runs when every racer already has a result, or
        // when the reporting path belongs to the player's racer and the race was not yet marked
        // done.
        if (RACING_BettingLogic.instance.results.Count == RACING_CameraSelector.instance.Racer.Length || path.racerIndex == RACING_CameraSelector.instance.racerIndex && !raceDone)
        {
            airPath = path;
            if(!finalAudioTrigger)
            {
                VocalController.instance.PlayVocals(5, index);
                finalAudioTrigger = true;
            }

            StartCoroutine(FinishCameraAfterDelay(0.5f));
        }
        // Only the first finish call switches to the finish camera and arms the photo finish
        // trigger; raceDone is set after it for every call.
        if (!raceDone)
        {
            RACING_CameraSelector.instance.finishCameraTurnBehavior = true;
            RACING_CameraSelector.instance.finishCameraTurnTime = Time.time;
            RACING_CameraSelector.instance.SetFinishCamera();
            photoFinishTriggerbox.SetActive(true);
        }
        raceDone = true;
    }

    private IEnumerator FinishCameraAfterDelay(float delay)
    {
        if (raceDone)
        {
            yield return null;
        }
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // The 1.5 second wait and the one second after CheckResult give the finish camera time to
        // play. The loop below then holds until any slow-motion photo finish has ended.
        yield return new WaitForSeconds(1.5f);
        RACING_BettingLogic.instance.CheckResult();
        yield return new WaitForSeconds(1);
        while(inPhotoFinish)
        {
            yield return wait;
        }

        if (airPath != null)
        {
            // Snaps the saved path's plane onto the cubic Bezier curve of its first segment at its
            // current time parameter.
            airPath.plane.position = AirplanePath.CalculateBezierPoint(airPath.time, airPath.nodes[0].Position, airPath.nodes[0].controlPoints[1], airPath.nodes[1].controlPoints[0], airPath.nodes[1].Position);
        }

        yield return null;
    }

    public void SetTurnEvent(int turnCase, int index)
    {
        if (index == RACING_CameraSelector.instance.racerIndex && !PlayerPrefs.HasKey("FirstTurn"))
        {
            PlayerPrefs.SetInt("FirstTurn", 1);
        }
        if (turnCase == 3)
        {
            Debug.Log("Final stretch " + finalStretch + " curTurnCase >= " + (curTurnCase >= turnCase));
        }
        // Drops repeats and earlier turns: once finalStretch is set, or when a turn case no higher
        // than the last handled one arrives, nothing changes. After case 2, for example, a second
        // case 2 or a case 1 is ignored, while case 3 goes through.
        if (finalStretch || curTurnCase >= turnCase)
        {
            return;
        }
        if (turnCase == 3)
        {
            Debug.Log("Turn Case 3 Event Occurring");
        }
        // Only the player's racer reaching turn 3 ends turn handling; other racers reaching it
        // still trigger the commentary and camera below.
        if(index == RACING_CameraSelector.instance.racerIndex && turnCase == 3)
        {
            finalStretch = true;
        }
        // Commentary clip numbers are the turn case plus one. The turn camera always targets the
        // player's racer, whichever racer sent the event.
        VocalController.instance.PlayVocals(turnCase+1, index);
        RACING_CameraSelector.instance.SetTurnCamera(turnCase, RACING_CameraSelector.instance.racerIndex);
        curTurnCase = turnCase;
    }

    public void SetTurnExitEvent(int index)
    {
        // Skips after the race ends, when a turn 2 or 3 exit arrives while the camera is not in a
        // turn, and for turn 2 once the final stretch has begun.
        if (raceDone || (((curTurnCase == 3 || curTurnCase == 2) && !RACING_CameraSelector.instance.isInTurn) || (curTurnCase == 2 && finalStretch)))
        {
            return;
        }
        // The exit camera case is the current turn case plus two, so turn 0 maps to camera case 2
        // and turn 1 to case 3.
        RACING_CameraSelector.instance.SetTurnCamera(curTurnCase + 2, RACING_CameraSelector.instance.racerIndex);
        RACING_CameraSelector.instance.ExitTurnCamera(RACING_CameraSelector.instance.racerIndex);
        if(curTurnCase == 2)
        {
            photoFinishTriggerbox.SetActive(true);
        }
    }

    public void PhotoFinishEvent(int index)
    {
        // Results are appended in arrival order, so a racer's list index is its finishing
        // position, and later code reads places from it.
        RACING_BettingLogic.instance.results.Add(index);
  
        // When the player's racer crosses, whipping stops, reel coroutines and the five reel
        // particle slots are cleared, and the post-race GUI is shown.
        if (index == RACING_CameraSelector.instance.racerIndex)
        { 
            Debug.Log("Is This Event Happening?");
            RACING_CameraSelector.instance.canWhip = false;
            RACING_ReelController.instance.StopAllCoroutines();
            RACING_GUIController.instance.reelRoot.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                RACING_ReelController.instance.sequenceParticles[i].SetActive(false);
                if (RACING_ReelController.instance.particles[i] != null)
                {
                    Destroy(RACING_ReelController.instance.particles[i]);
                }
            }
            RACING_GUIController.instance.SetPostRace();
            RACING_GUIController.instance.ShowTopGUI();
        }
        if (!canPhotoFinish)
        {
            return;
        }
        // Only the first crossing runs the close-finish check.
        canPhotoFinish = false;
        int highestIndex = index;
        bool containsPlayer = false;
        if(index == RACING_CameraSelector.instance.racerIndex)
        {
            containsPlayer = true;
        }
        for (int i = 0; i < RACING_CameraSelector.instance.Racer.Length; i++)
        {
            // A racer counts as close when it is still on path segment 0 and its path time is less
            // than 0.05 behind the crosser's, or ahead of it. A crosser at 0.98 and another racer
            // at 0.95 differ by 0.03, so that racer counts.
            if (index != i && RACING_CameraSelector.instance.Racer[i].path.Index == 0 && RACING_CameraSelector.instance.Racer[index].path.time - RACING_CameraSelector.instance.Racer[i].path.time < 0.05f)
            {
                if (i > highestIndex)
                {
                    highestIndex = i;
                }
                if (i == RACING_CameraSelector.instance.racerIndex)
                {
                    containsPlayer = true;
                }
                Debug.Log("Horse " + i + " is close?");
            }
        }

        // The slow-motion camera runs only when another racer was close and the player's racer is
        // the crosser or one of the close ones.
        if (highestIndex != index && containsPlayer)
        {
            StartCoroutine(PhotoFinishCameraEvent(highestIndex));
        }
        StartCoroutine(FinishCameraAfterDelay(2.5f));
    }

    private IEnumerator PhotoFinishCameraEvent(int highestIndex)
    {
        inPhotoFinish = true;

        RACING_CameraSelector.instance.mainCamera.transform.parent = null;
        // The camera is shifted along x by the highest close racer index in world units; index 3
        // places it three units from the trigger box.
        RACING_CameraSelector.instance.mainCamera.transform.position = photoFinishTriggerbox.transform.position + new Vector3(highestIndex,0,0);
        RACING_CameraSelector.instance.cameraFollow = false;
        RACING_CameraSelector.instance.mainCamera.transform.LookAt(photoFinishTriggerbox.transform.position);

        // Play starts at one tenth speed and eases back to normal. Time.time is scaled, so the one
        // second loop lasts longer in real time while the scale is low.
        Time.timeScale = 0.10f;
        float startTime = Time.time;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (Time.time - startTime < 1)
        {
            Time.timeScale = Mathf.Lerp(0.1f, 1f, Time.time - startTime);
            yield return wait;
        }
        // Clearing the flag lets FinishCameraAfterDelay continue past its wait loop.
        inPhotoFinish = false;

        Time.timeScale = 1.0f;
        yield return null;
    }
}
