/*
 * Drives one camera through a horse race. It starts aimed at the first racer, and after the intro
 * it tracks a chosen racer from a spot derived from that racer's position, bobbing up and down.
 * Update runs HandleNewLead, CameraFollow and HandleRemainingCases in that order. They share
 * racerIndex, lastIndex and the flags inTransition, inLerp, cameraStart and isInTurn, which decide
 * who may move or aim the camera in a frame. In simulation mode the leader is picked by track
 * progress and the view eases over to it; otherwise the player steps between racers with a one
 * second glide. Turn and end events take the camera off the racer and put it at fixed spots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraSelector : MonoBehaviour
{
    /// <summary>
    /// Local position the camera takes under the racer when ExitTurnCamera ends a turn.
    /// </summary>
    public Vector3 cameraOffset = new Vector3(11, 5, 14);

    public Vector3 cameraLookOffset = Vector3.up;
    public Vector3 cameraLookOffsetPosition = Vector3.zero;
    public RACING_MainGame mainGame;
    public RACING_BettingLogic bettingLogic;
    public RACING_GUIController guiController;

    public Camera mainCamera;
    public GameObject[] racers;
    public RACING_Racer[] racer;

    public float cameraScalar = 3;
    /// <summary>
    /// Period scale of the bob: the height is abs(sin(elapsed / timeScalar)) / 2, so it stays in
    /// 0..0.5, and a larger value slows the bob.
    /// </summary>
    public float timeScalar = 1;
    public AudioSource whipSFX;

    /// <summary>
    /// World positions the camera snaps to for the first turn, the other turns and the finish.
    /// </summary>
    public Vector3 turnPos1;
    public Vector3 turnPos2;
    public Vector3 endPos;
    Vector3 startCameraLerp;
    Vector3 endCameraLerp;

    Vector2 firstPressPos;
    Vector2 secondPressPos;
    Vector2 currentSwipe;
    /// <summary>
    /// Index of the shown racer; racers and racer are both read at this index, so they must list
    /// racers in the same order.
    /// </summary>
    public int racerIndex = 0;


    public bool isInTurn = false;
    public bool cameraFollow = false;

    /// <summary>
    /// True during the intro, when Update only aims at racers[0] and skips the follow steps;
    /// LerpToStartingPosition and SetActiveCamera clear it.
    /// </summary>
    public bool cameraStart = true;
    public bool cameraBobActive = false;
    public float lastTime = 0;

    public bool isSimulation = false;
    /// <summary>
    /// Racer the simulation view is easing away from while inTransition is set.
    /// </summary>
    int lastIndex = 0;
    public bool inTransition = false;
    float transitionProgress = 0;
    /// <summary>
    /// Holds the Time.time of the last lead switch; the transition progress is the seconds since
    /// then.
    /// </summary>
    float timeSinceLastSwitch = 0;
    /// <summary>
    /// Set while an intro or racer-change glide owns the camera, so the per-frame follow steps stop
    /// moving or aiming it.
    /// </summary>
    public bool inLerp = false;

    public bool canWhip = false;
    /// <summary>
    /// Puts the camera at the follow spot of racers[0] at height zero and parents it to that racer,
    /// so it rides along until a later switch reparents it.
    /// </summary>
    private void Start()
    {
        mainCamera.transform.parent = racers[0].transform;
        mainCamera.transform.position = new Vector3(racers[0].transform.position.x * 0.95f, 0, racers[0].transform.position.z * 0.95f + 5);
        mainCamera.transform.LookAt(racers[0].transform.position + Vector3.up * 3);
        StartCoroutine(CameraLookOffset());
    }

    public void Update()
    {

        if (cameraStart)
        {
            // When a lerp is running it does its own aiming, so the intro aim is skipped.
            if(!inLerp)
                mainCamera.transform.LookAt(racers[0].transform.position + Vector3.up * 3);
            return;
        }
        HandleNewLead();
        CameraFollow();
        HandleRemainingCases();
    }
    public void SetSimulation(bool isSim)
    {
        isSimulation = isSim;
        if (isSimulation)
        {
            GameObject.Find("Canvas").transform.FindChild("Root Whip").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Simulation only: ranks racers by their AirplanePath Index first and time second, and starts
    /// an eased switch to a racer found ahead. Example: the shown racer at Index 3, time 0.2 and
    /// another at Index 3, time 0.6 gives a switch to the other. No new leader is taken while a
    /// turn or a switch is running.
    /// </summary>
    public void HandleNewLead()
    {
        if (isSimulation && !isInTurn && !inTransition)
        {
            for (int i = 0; i < racers.Length; i++)
            {
                // The loop does not stop after a switch, so later racers are compared against the
                // new pick; the transition starts from the racer shown before the first switch.
                if (racerIndex != i)
                {
                    if (racers[racerIndex].GetComponentInParent<AirplanePath>().Index < racers[i].GetComponentInParent<AirplanePath>().Index ||
                        (racers[racerIndex].GetComponentInParent<AirplanePath>().Index == racers[i].GetComponentInParent<AirplanePath>().Index && racers[racerIndex].GetComponentInParent<AirplanePath>().time < racers[i].GetComponentInParent<AirplanePath>().time))
                    {
                        if (!inTransition) lastIndex = racerIndex;
                        racerIndex = i;
                        inTransition = true;
                        transitionProgress = 0;
                        timeSinceLastSwitch = Time.time;
                    }
                }
            }
        }
    }
    public void CameraFollow()
    {
        if (cameraFollow)
        {
            // Eases the aim over one second from the old racer to the new with squared progress,
            // so at 0.5 s the aim is 25% of the way. CameraFollow runs before
            // HandleRemainingCases, so when it clears the flag the position step that same frame
            // already uses the plain follow spot.
            if (isSimulation && inTransition)
            {
                transitionProgress = Time.time - timeSinceLastSwitch;
                mainCamera.transform.LookAt(Vector3.Lerp(racers[lastIndex].transform.position, racers[racerIndex].transform.position, transitionProgress * transitionProgress) + Vector3.up * 3);
                if (transitionProgress >= 1)
                    inTransition = false;
            }
            else
            {
                // The aim is held back during a glide, except in a turn.
                if (!inLerp || cameraStart || isInTurn)
                mainCamera.transform.LookAt(racers[racerIndex].transform.position + Vector3.up * 3);
            }
        }
    }

    /// <summary>
    /// Sets the camera's world position each frame unless a turn or a glide holds it.
    /// </summary>
    public void HandleRemainingCases()
    {
        if (!isInTurn)
        {
            if (!inLerp || cameraStart)
            {
                // Once the phase passes π, one full hump of abs(sin) has played, so a new bob
                // period is drawn and the clock resets. Each hump therefore goes from 0 up to 0.5
                // and back; with timeScalar 2 a hump lasts about 6.3 s.
                if ((Time.time - lastTime) / timeScalar > Mathf.PI)
                {
                    timeScalar = UnityEngine.Random.Range(1f, 3f);
                    cameraScalar = UnityEngine.Random.Range(2f, 5f);
                    lastTime = Time.time;
                }

                if (isSimulation && inTransition)
                {
                    transitionProgress = Time.time - timeSinceLastSwitch;
                    // x and z blend with the squared progress, as the aim does.
                    mainCamera.transform.position =
                        new Vector3(Mathf.Lerp(racers[lastIndex].transform.position.x * 0.95f, racers[racerIndex].transform.position.x * .95f, transitionProgress * transitionProgress),
                        Mathf.Abs(Mathf.Sin((Time.time - lastTime) / timeScalar) / 2),
                        Mathf.Lerp(racers[lastIndex].transform.position.z * .95f + 5, racers[racerIndex].transform.position.z * .95f + 5, transitionProgress * transitionProgress));
                    if (transitionProgress >= 1)
                        inTransition = false;
                }
                else
                {
                    // Follow spot: the racer's x and z scaled by 0.95, with z pushed 5 units
                    // further and the bob as height, in world space.
                    mainCamera.transform.position = new Vector3(racers[racerIndex].transform.position.x * 0.95f, Mathf.Abs(Mathf.Sin((Time.time - lastTime) / timeScalar) / 2), racers[racerIndex].transform.position.z * 0.95f + 5);
                }
            }

        }
    }


    public void SetCameraStart()
    {
        StartCoroutine(LerpToStartingPosition());
    }
    /// <summary>
    /// Glides the camera over 3 seconds from where it is to the shown racer's follow spot at height
    /// zero, aiming at the racer each frame; at 1.5 s it is halfway. cameraStart and inLerp keep
    /// Update off the camera meanwhile, and clearing both at the end hands control to the follow
    /// steps.
    /// </summary>
    public IEnumerator LerpToStartingPosition()
    {
        var t = Time.time;
        Vector3 startPos = mainCamera.transform.position;
        inLerp = true;
        cameraStart = true;
        while (Time.time - t < 3)
        {
            mainCamera.transform.position = Vector3.Lerp(startPos, new Vector3(racers[racerIndex].transform.position.x * 0.95f, 0, racers[racerIndex].transform.position.z * 0.95f + 5), (Time.time - t) / 3);
            mainCamera.transform.LookAt(racers[racerIndex].transform.position + Vector3.up * 3);
            yield return new WaitForEndOfFrame();
        }
        cameraStart = false;
        inLerp = false;
        yield return null;
    }

    /// <summary>
    /// Ignored unless the event is for the shown racer. Parenting to this object stops the camera
    /// riding with the racer, and isInTurn halts lead changes, racer switching and the follow
    /// position until ExitTurnCamera.
    /// </summary>
    public void SetTurnCamera(bool isFirstTurn, int index)
    {
        if (racerIndex != index)
            return;

        mainCamera.transform.SetParent(transform);
        isInTurn = true;
        if (isFirstTurn)
        {
            StartCoroutine(LerpToNewCameraPosition(turnPos1, 2));
        }
        else
        {
            StartCoroutine(LerpToNewCameraPosition(turnPos2, 2));
        }
    }
    /// <summary>
    /// Reattaches the camera to the shown racer at cameraOffset; the local move also clears
    /// isInTurn.
    /// </summary>
    public void ExitTurnCamera(int index)
    {
        if (racerIndex != index)
            return;
        mainCamera.transform.parent = racers[racerIndex].transform;
        StartCoroutine(LerpToNewLocalCameraPosition(cameraOffset, 2));
    }
    /// <summary>
    /// Ends the race, stops the follow aim and halves the time scale, which also slows every
    /// Time.time timer and WaitForSeconds here, then faces the camera at yaw 270 from endPos.
    /// </summary>
    public void SetFinishCamera()
    {
        
         mainGame.FinishRace();
        cameraFollow = false;
        Time.timeScale = 0.5f;
        mainCamera.transform.position = endPos;
        mainCamera.transform.eulerAngles = new Vector3(0, 270, 0);

    }
    public void SetEndCamera()
    {
        // Held like a turn camera, so the follow spot does not overwrite the end view.
        isInTurn = true;
        StartCoroutine(LerpToNewCameraPosition(endPos, 2));
    }
    /// <summary>
    /// Steps are clamped to 0..7 first, and SetActiveCamera then drops any index past the last
    /// racer or equal to the current one, so at 7 an increment does nothing.
    /// </summary>
    public void IncrementActiveCamera()
    {
        SetActiveCamera(Mathf.Min(7, racerIndex + 1));
    }
    public void DecrementActiveCamera()
    {
        SetActiveCamera(Mathf.Max(0, racerIndex - 1));
    }
    /// <summary>
    /// Rejected while a switch or a turn is running. Outside simulation the camera glides to the
    /// new racer; in simulation only racerIndex changes, and the next Update snaps the camera
    /// there.
    /// </summary>
    public void SetActiveCamera(int index)
    {
        if (index < 0 || index >= racers.Length || racerIndex == index || inTransition || isInTurn)
            return;

        if (!isSimulation)
        {
            // This also ends CameraLookOffset, which Start launched, and any intro lerp, whose
            // end is marked here.
            StopAllCoroutines();
            cameraStart = false;
            // The old index is passed before racerIndex is overwritten below, so the glide knows
            // which racer it starts from.
            StartCoroutine(LerpToHorseStart(racerIndex, index));

        }
        mainGame.ClickSFX();
        racerIndex = index;
        bettingLogic.SetHorse(0);
        guiController.SetCurrentHorseNumber(index);
    }
    /// <summary>
    /// Reparents the camera to the target racer first, so the glide is measured in that racer's
    /// space and moves with it. The end point is that racer's follow spot at the moment the glide
    /// starts, turned into local space. Raw seconds serve as the blend weight, so the glide lasts
    /// one second, and the bob is added on top.
    /// </summary>
    IEnumerator LerpToHorseStart(int start, int end)
    {
        var t = Time.time;
        inLerp = true;
        mainCamera.transform.parent = racers[end].transform;
        var startLocal = mainCamera.transform.localPosition;
        var endLocal = racers[end].transform.InverseTransformPoint(new Vector3(racers[end].transform.position.x * 0.95f, 0, racers[end].transform.position.z * 0.95f + 5));
        while (Time.time - t < 1)
        {
            mainCamera.transform.localPosition = Vector3.Lerp(startLocal, endLocal, (Time.time - t)) + Vector3.up * Mathf.Abs(Mathf.Sin((Time.time - lastTime) / timeScalar) / 2);
            mainCamera.transform.LookAt(Vector3.Lerp(racers[start].transform.position, racers[end].transform.position, (Time.time - t)) + Vector3.up * 3);
            yield return new WaitForEndOfFrame();

        }
        inLerp = false;
        yield return null;
    }

    public void WhipHorse()
    {
        // Has effect only when canWhip is set.
        if (canWhip)
        {
            racer[racerIndex].WhipRacer();
            whipSFX.Play();
        }
    }

    /// <summary>
    /// After a random 0.7 to 1.7 s wait, turns on the children of the named root one at a time,
    /// 0.07 s apart, so ten children take about 0.7 s. With even odds it first starts another run
    /// on SplatterRoot2, which can chain again. GameObject.Find only finds active objects, so the
    /// root must be active.
    /// </summary>
    public IEnumerator StaggeredSplatter(string rootName)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.7f, 1.7f));
        if(UnityEngine.Random.Range(0f,1f) > 0.5f)
        {
            StartCoroutine(StaggeredSplatter("SplatterRoot2"));
        }
        var splatterRoot = GameObject.Find(rootName);
        for(int i = 0; i < splatterRoot.transform.childCount; i++)
        {
            splatterRoot.transform.GetChild(i).gameObject.SetActive(true);
            yield return new WaitForSeconds(0.07f);
        }

        

        yield return null;

    }

    /// <summary>
    /// Wanders cameraLookOffsetPosition forever: it blends toward a random target over a random
    /// duration, then snaps to it and draws a new target with x and z in 0..1, y in 1..2, and a
    /// duration of 0.5 to 1.5 s. The local lastTime hides the field, so the bob clock is not
    /// touched. StopAllCoroutines in SetActiveCamera ends it.
    /// </summary>
    public IEnumerator CameraLookOffset()
    {
        cameraBobActive = false;
        var lastTime = Time.time;
        var duration = UnityEngine.Random.Range(1, 1.5f);
        var cameraLookStartPosition = cameraLookOffsetPosition;
        while (true)
        {
            cameraLookOffsetPosition = Vector3.Lerp(cameraLookStartPosition, cameraLookOffset, (Time.time - lastTime) / duration);

            if(Time.time - lastTime > duration)
            {
                cameraLookOffsetPosition = cameraLookOffset;
                cameraLookStartPosition = cameraLookOffsetPosition;
                cameraLookOffset = new Vector3(UnityEngine.Random.Range(0f,1f), UnityEngine.Random.Range(0f,1f) + 1, UnityEngine.Random.Range(0f,1f));
                duration = UnityEngine.Random.Range(0.5f, 1.5f);
                lastTime = Time.time;
                
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Places the camera in one step and clears isInTurn, which lets the follow steps resume.
    /// </summary>
    public IEnumerator LerpToNewLocalCameraPosition(Vector3 endPosition, float time)
    {
        // Stopping by name only affects a CameraTurnAround that was started with its name as a
        // string.
        StopCoroutine("CameraTurnAround");
        mainCamera.transform.localPosition = endPosition;
        isInTurn = false;
        yield return null;
    }
    /// <summary>
    /// Snaps to a world position facing yaw 270; isInTurn stays as the caller set it.
    /// </summary>
    public IEnumerator LerpToNewCameraPosition(Vector3 endPosition, float time)
    {
        
        StopCoroutine("CameraTurnAround");
        mainCamera.transform.rotation = Quaternion.Euler(0, 270, 0);
        mainCamera.transform.position = endPosition;
        yield return null;
    }

    /// <summary>
    /// Moves the camera from its present offset to the given offset from the shown racer over
    /// duration seconds, adding the racer's current position each frame so the camera keeps pace as
    /// it moves.
    /// </summary>
    IEnumerator CameraTurnAround(Vector3 end, float duration)
    {
        startCameraLerp = mainCamera.transform.position - racers[racerIndex].transform.position;
        endCameraLerp = end;
        float startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            if (!cameraFollow)
            {
                yield return null;
            }

            mainCamera.transform.position = Vector3.Lerp(racers[racerIndex].transform.position + startCameraLerp, racers[racerIndex].transform.position + endCameraLerp, (Time.time - startTime) / duration);


            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }
}
