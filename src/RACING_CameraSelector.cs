/*
 * Runs the race camera around the selected racer. Awake restores the saved racer choice. Start
 * places the camera, parents it to that racer and starts both the drifting look-offset coroutine
 * and the three-second opening glide. Update only aims during the glide, then hands over to
 * CameraFollow each frame. Shared flags (cameraStart, isInTurn, inTransition, inBonus, inScore,
 * inCrash) decide which entry point or coroutine may move the camera, and the turn, bonus, finish
 * and score entry points reparent it between the racer, this object and its parent. racerIndex
 * tracks the selected or leading racer, while aiming and parenting use loadedIndex, which is set
 * here only in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
 
public class RACING_CameraSelector : AK_CameraManager {
	public RACING_MainGame mainGame;
	public RACING_BettingLogic bettingLogic;
    public Vector3 cameraLookOffset = Vector3.up;
    public Vector3 cameraLookOffsetPosition = Vector3.zero;
	public GameObject bonusButton;
	public Transform[] cameraPositions;
	public GameObject[] racers;

    /// <summary>
    /// Index into racers, Racer and the AirplanePath comparisons; the 1 is replaced in Awake by the
    /// saved choice.
    /// </summary>
    public int racerIndex = 1;
	public float cameraScalar = 3f;
	public float timeScalar = 1f;
	public bool isInTurn = false;
	public int verticalOffset = 5;
	public bool cameraFollow = false;
	public bool cameraBobActive = false;
	/// <summary>
	/// Base time for the height bob in HandleRemainingCases; CameraLookOffset declares its own
	/// local lastTime, so it does not update this field.
	/// </summary>
	public float lastTime;
	public bool cameraStart = true;

	public bool isSimulation = false;
	/// <summary>
	/// Racer the simulated lead transition blends away from; racerIndex is the one it blends
	/// toward.
	/// </summary>
	private int lastIndex;
	public bool inTransition = false;
	/// <summary>
	/// Seconds since the switch; the blends use its square and the transition ends once it reaches
	/// 1.
	/// </summary>
	private float transitionProgress = 0f;
	/// <summary>
	/// Holds the Time.time at the moment of the switch, not a duration.
	/// </summary>
	private float timeSinceLastSwitch = 0f;
	public bool inLerp = false;

	private static RACING_CameraSelector _instance;

	public static RACING_CameraSelector instance {
		get {return _instance;}
		set {_instance = value;}
	}
    public RACING_Racer[] Racer;
    public AudioSource whipSFX;
    public Transform[] turnPositions;
    public bool canWhip = false;

    public int speedCap = 1;

    public Transform turnPos1;
    public Transform turnPos2;

    public Transform endPos;

    public Transform startScorePos;
    public Transform endScorePos;

    /// <summary>
    /// Offsets in the racer's local space, since the camera is parented to the racer; offsetIndex
    /// picks one, and bonusCameraOffset is indexed by the same offsetIndex, so it needs at least as
    /// many entries.
    /// </summary>
    public Vector3[] cameraOffset;
    public Vector3[] bonusCameraOffset;

    public bool inCrash = false;

    private bool inScore = false;

    public int loadedIndex = 0;

    private bool firstTurnOccured = false;

    public float finishDuration = 3.0f;
    public float finishTimeScale = 1f;
    public float finishFOV = 30.0f;

    public Vector3 lookOffset;

    public GameObject boostIcon;

    public Transform[] startCameraPos;

    private bool inBonus = false;

    public bool finishCameraTurnBehavior;

    public float finishCameraTurnTime;

    public float transitionTime = 1.0f;
    /// <summary>
    /// Time.time of the last random offset change; CameraFollow re-rolls once more than
    /// transitionTime seconds have passed.
    /// </summary>
    private float lastTransition;

    public int offsetIndex;

	public void Awake() {
		_instance = this;
		// On first run the saved racer choice defaults to 0. racerIndex and loadedIndex
		// both come from this saved value.
		if (!PlayerPrefs.HasKey("JockeyIndex")) {
			PlayerPrefs.SetInt("JockeyIndex", 0);
		}
		racerIndex = PlayerPrefs.GetInt("JockeyIndex");
        // racerIndex already holds this value, so SetActiveCamera's racerIndex == index check
        // makes this call return at once.
        SetActiveCamera(PlayerPrefs.GetInt("JockeyIndex"));
		loadedIndex = (PlayerPrefs.GetInt("JockeyIndex"));
	}

    public override void Start() {
        base.Start();
        lastTransition = Time.time;
        // Random.Range with ints excludes the maximum, so any entry of cameraOffset can be chosen;
        // LerpToStartingPosition glides toward this offset.
        offsetIndex = Random.Range(0, cameraOffset.Length);
        if (startCameraPos.Length > 0) {
            // The randomly chosen start point becomes the origin of the opening glide started by
            // SetCameraStart below.
            mainCamera.transform.position = startCameraPos[Random.Range(0, startCameraPos.Length)].position;
        }
        RACING_GUIController.instance.SetCurrentHorseNumber(PlayerPrefs.GetInt("JockeyIndex"));
		bonusButton.GetComponent<Image>().color = new Color(1,1,1,0.7f);
        SetCameraTarget(racers[racerIndex].transform);
		currCamera = mainCamera = Camera.main;
		// From here cameraOffset values act as positions relative to the racer, so the camera
		// travels with it.
		mainCamera.transform.parent = racers[racerIndex].transform;
		mainCamera.transform.LookAt(racers[racerIndex].transform.position + Vector3.up * 3f);
		SetSimulation(false);
        StartCoroutine(CameraLookOffset());
		// Runs last so the glide starts from the position set above and cameraStart is true from
		// the first Update on.
		SetCameraStart();
    }

    public override void Update() {
    	// While cameraStart is true the glide coroutine owns the position, so only the aim is set
    	// here.
    	if (cameraStart) {
			if (isFollowing) {
				mainCamera.transform.LookAt(racers[loadedIndex].transform.position + cameraLookOffsetPosition);
			}
            if (finishCameraTurnBehavior) {
                Vector3 pos = racers[loadedIndex].transform.position;
                // The aim's z eases from 5 units behind the racer to level with it over one second
                // after finishCameraTurnTime and never exceeds -122; at 0.5 s with pos.z = -100 it
                // is min(-102.5, -122) = -122. This LookAt replaces the one above.
                mainCamera.transform.LookAt(new Vector3(pos.x, pos.y + 3f, Mathf.Min(pos.z - Mathf.Lerp(5.0f, 0f, Mathf.Min(1.0f, Time.time - finishCameraTurnTime)),-122.0f)));            
            }
			return;
		}
        CameraFollow();
    }

    public void SetFOV(float fov) {
        mainCamera.fov = fov;
    }

	public void SetSimulation(bool isSim) {
		isSimulation = isSim;
	}

	/// <summary>
	/// Each frame moves the camera to the cameraPositions node closest to cameraTarget and uses
	/// that distance as the FOV, so a node 12 units away gives FOV 12. The strict &lt; keeps the
	/// lower index on ties, and the loop runs until the coroutine is stopped.
	/// </summary>
	public IEnumerator EvaluateNodes() {
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		while (true) {
			int closestNode = 0;
			for (int a = 0; a < cameraPositions.Length; a++) {
				if (Vector3.Distance(cameraPositions[a].position, cameraTarget.position)
					< Vector3.Distance(cameraPositions[closestNode].position, cameraTarget.position)) {
					closestNode = a;
				}
			}
			SetCameraPosition(cameraPositions[closestNode].position);
			SetFOV(Vector3.Distance(cameraPositions[closestNode].position, cameraTarget.position));
			yield return wait;
		}

	}

	/// <summary>
	/// Only in simulation, outside turns and transitions. A racer leads with a higher
	/// AirplanePath.Index, or the same Index and a higher time. Later racers are compared against
	/// the updated index, so one pass ends on the furthest racer, and the transition starts from
	/// the racer shown before the first switch.
	/// </summary>
	public void HandleNewLead() {
		if (isSimulation && !isInTurn && !inTransition) {
			for (int a = 0; a < racers.Length; a++) {
				if (racerIndex != a) {
					if (racers[racerIndex].GetComponentInParent<AirplanePath>().Index
						< racers[a].GetComponentInParent<AirplanePath>().Index) {
						if (!inTransition) lastIndex = racerIndex;
						racerIndex = a;
						inTransition = true;
						transitionProgress = 0f;
						timeSinceLastSwitch = Time.time;
					}
					else if (racers[racerIndex].GetComponentInParent<AirplanePath>().Index
						== racers[a].GetComponentInParent<AirplanePath>().Index) {
						// Equal Index and equal time leave the current racer selected.
						if (racers[racerIndex].GetComponentInParent<AirplanePath>().time
							< racers[a].GetComponentInParent<AirplanePath>().time) {
							if (!inTransition) lastIndex = racerIndex;
							racerIndex = a;
							inTransition = true;
							transitionProgress = 0f;
							timeSinceLastSwitch = Time.time;
						}
					}
				}
			}
		}
	}

	public void CameraFollow() {
		if (cameraFollow) {
			// During a simulated lead change the aim blends from the old to the new racer with
			// squared progress, so at 0.5 s it sits a quarter of the way; Lerp clamps past 1 s.
			if (isSimulation && inTransition) {
				transitionProgress = Time.time - timeSinceLastSwitch;
                mainCamera.transform.LookAt(Vector3.Lerp(
                	racers[lastIndex].transform.position, 
                	racers[racerIndex].transform.position, 
                	(transitionProgress * transitionProgress)) +
                	Vector3.up * verticalOffset);
                // Picks a new framing offset every transitionTime seconds, but not in turns or
                // after the race ends.
                if (!isInTurn && !RACING_EventController.instance.raceDone && Time.time - lastTransition > transitionTime) {
                    offsetIndex = Random.Range(0, cameraOffset.Length);
                    mainCamera.transform.localPosition = cameraOffset[offsetIndex];
                    mainCamera.transform.LookAt(racers[loadedIndex].transform.position + Vector3.up * 3f);
                    lastTransition = Time.time;
                }
                // This and the finish LookAt below replace the blended aim above, so the blend is
                // what remains only while isInTurn is true and finishCameraTurnBehavior is false.
                if (!isInTurn) {
                    mainCamera.transform.LookAt(racers[loadedIndex].transform.position + cameraLookOffsetPosition);
                }
                if (finishCameraTurnBehavior) {
                    Vector3 pos = racers[loadedIndex].transform.position;
                    mainCamera.transform.LookAt(new Vector3(pos.x, pos.y + 3f, Mathf.Min(pos.z, -122.0f)));
                }
                // HandleRemainingCases clears the same flag, so whichever runs first after one
                // second ends the transition.
                if (transitionProgress >= 1f) {
					inTransition = false;
				}


			}
			else if (isFollowing || cameraStart || isInTurn) {
				mainCamera.transform.LookAt(racers[loadedIndex].transform.position + Vector3.up * 3f);
                if (!isInTurn && !RACING_EventController.instance.raceDone && Time.time - lastTransition > transitionTime) {
                    offsetIndex = Random.Range(0, cameraOffset.Length);
                    mainCamera.transform.localPosition = cameraOffset[offsetIndex];
                    lastTransition = Time.time;
                }
                if (!isInTurn) {
                    mainCamera.transform.LookAt(racers[loadedIndex].transform.position + cameraLookOffsetPosition);
                }
                if (finishCameraTurnBehavior) {
                    Vector3 pos = racers[loadedIndex].transform.position;
                    mainCamera.transform.LookAt(new Vector3(pos.x, pos.y + 3f, Mathf.Min(pos.z, -122.0f)));
                }
			}
		}
	}

	/// <summary>
	/// Blends x and z at 95% of the racers' positions, both with squared progress. Height
	/// bobs between 0 and 0.5 from |sin|/2.
	/// </summary>
	public void HandleRemainingCases() {
		if (!isInTurn) {
			if (isFollowing || cameraStart) {
				if (isSimulation && inTransition) {
					transitionProgress = Time.time - timeSinceLastSwitch;
					SetCameraPosition(new Vector3(Mathf.Lerp(
						racers[lastIndex].transform.position.x * .95f, 
						racers[racerIndex].transform.position.x * .95f, 
						(transitionProgress * transitionProgress)),
						Mathf.Abs(Mathf.Sin((Time.time-lastTime)/timeScalar)/2f),
						Mathf.Lerp(racers[lastIndex].transform.position.z * .95f + 5f,
						racers[racerIndex].transform.position.z * .95f + 5f,
						(transitionProgress * transitionProgress))
						));
					if (transitionProgress >= 1f) {
						inTransition = false;
					}


				}
			}
		}
	}

	public void SetCameraStart() {
		StartCoroutine(LerpToStartingPosition());
	}

	/// <summary>
	/// Glides over 3 seconds from the current camera position to the racer's world position plus
	/// the chosen offset, reading the racer's position each frame so a moving racer is tracked; 1.5
	/// s in, it is halfway.
	/// </summary>
	public IEnumerator LerpToStartingPosition() {
		float startTime = Time.time;
		Vector3 startPos = mainCamera.transform.position;
		SetFollowing(false);
		cameraStart = true;
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		while (Time.time - startTime < 3f) {
			SetCameraPosition(Vector3.Lerp(startPos, racers[racerIndex].transform.position + cameraOffset[offsetIndex], ((Time.time - startTime) / 3f)));
			mainCamera.transform.LookAt(racers[racerIndex].transform.position + Vector3.up * 3f);
			yield return wait;
		}
		// The camera is parented to the racer, so this snaps it exactly onto the local offset that
		// the glide was approaching; it also clears isInTurn.
		StartCoroutine(LerpToNewLocalCameraPosition(cameraOffset[offsetIndex],0));
		cameraStart = false;
		SetFollowing(true);
		yield return null;
	}

	/// <summary>
	/// Once in a turn, only turnIndex 1 or 3 moves the camera again and other calls are ignored. On
	/// the first entry any bonus move stops, the camera is detached to this object with its world
	/// position kept, and it jumps to the turn position.
	/// </summary>
	public void SetTurnCamera(int turnIndex, int index) {
        if (isInTurn) {
            if (turnIndex == 1 || turnIndex == 3) {
                StartCoroutine(LerpToNewCameraPosition(turnPositions[turnIndex].position, 0));
                return;
            }
        }
        if (isInTurn) {
            return;
        }
        
        // Stopping by name only affects coroutines started by name, which EnterBonusCamera does.
        StopCoroutine("JumpToBonusCamera");
        inBonus = false;
        mainCamera.transform.SetParent(this.transform, true);

        StopCoroutine("SetActiveCamera");
        
		isInTurn = true;

		SetFollowing(true);
        // With time 0, LerpToNewCameraPosition sets isFollowing and the 270° yaw and jumps to the
        // turn point.
        StartCoroutine(LerpToNewCameraPosition(turnPositions[turnIndex].position, 0));
	}

	/// <summary>
	/// Reattaches the camera to the loaded racer and snaps it back to the current offset; the snap
	/// also clears isInTurn.
	/// </summary>
	public void ExitTurnCamera(int index) {
        StopCoroutine("JumpToBonusCamera");
        inBonus = false;
        isInTurn = false;
        mainCamera.transform.parent = racers[loadedIndex].transform;
        StartCoroutine(LerpToNewLocalCameraPosition(cameraOffset[offsetIndex], 2f));
	}

    public void EnterBonusCamera() {
        // Ignored while a bonus move is running, in a turn or after the race ends.
        if (inBonus || isInTurn || RACING_EventController.instance.raceDone) {
            return;
        }
        StartCoroutine("JumpToBonusCamera");
    }

    /// <summary>
    /// Ends the race through mainGame, applies the finish FOV and time scale, and detaches the
    /// camera to this object's parent so it stops following, placing it at endPos facing 270°.
    /// </summary>
    public void SetFinishCamera() {
        Debug.Log("Finish Camera Event");
        mainGame.FinishRace();
        SetFOV(finishFOV);
        Time.timeScale = finishTimeScale;
        mainCamera.transform.parent = this.transform.parent;
        SetCameraPosition(endPos.position);
        SetCameraRotation(new Vector3(0,270,0));
    }

    public void SetScoreCamera() {
        // Time scale is reset before the inScore check, so repeat calls still restore normal speed
        // while the rest runs once.
        Time.timeScale = 1f;
        if (inScore) {
            return;
        }
        inScore = true;
        SetFOV(50f);
        isInTurn = false;
        // With cameraFollow false, CameraFollow stops aiming, so the score glide keeps the fixed
        // 270° view.
        cameraFollow = false;
        mainCamera.transform.parent = this.transform;
        SetCameraRotation(new Vector3(0,270,0));
        StartCoroutine(LerpToScoreCameraPosition(2f));
        RACING_GUIController.instance.DeactivatePostRace();
        racers[0].gameObject.SetActive(false);
    }

	public void IncrementActiveCamera() {
		// The bound 7 is fixed and is not taken from racers.Length.
		SetActiveCamera(Mathf.Min(7, racerIndex + 1));
	}

	public void DecrementActiveCamera() {
		// At 0 this yields 0, which equals racerIndex, so SetActiveCamera rejects it.
		SetActiveCamera(Mathf.Max(0, racerIndex - 1));
	}

	public void SetActiveCamera(int index) {
		// Rejects indices outside racers, the current racer, and any change during a lead
		// transition, a turn or a crash.
		if (index < 0 || index >= racers.Length 
			|| racerIndex == index || inTransition || isInTurn || inCrash) {
            return;
        }
		if (!isSimulation) {
            StartCoroutine(LerpToHorseStart(racerIndex, index));
        }

		// Only racerIndex changes; loadedIndex, which CameraFollow aims at, is left as it is.
		racerIndex = index;
		bettingLogic.SetHorse(0);
        RACING_GUIController.instance.SetCurrentHorseNumber(index);
	}

    private IEnumerator LerpToHorseStart(int start, int end) {
        SetFollowing(false);
        yield return null;
    }

	public void WhipHorse() {
        if (canWhip) {
			// Racer is indexed in step with racers, so the whip goes to the selected racer.
			Racer[racerIndex].WhipRacer();
        }
    }

    /// <summary>
    /// Random-walks the look offset: it eases to a target over the duration, then picks a new
    /// target with x and z in 0–1 and y in 1–2 and a new duration of 0.5–1.5 s. Lerp clamps, so the
    /// frame that runs past the duration does not overshoot.
    /// </summary>
    public IEnumerator CameraLookOffset() {
        cameraBobActive = false;
        float lastTime = Time.time;
        float duration = Random.Range(1f, 1.5f);
        Vector3 cameraLookStartPosition = cameraLookOffsetPosition;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        while (true) {
            cameraLookOffsetPosition = Vector3.Lerp(cameraLookStartPosition, cameraLookOffset, ((Time.time - lastTime)/(duration)));
            if (Time.time - lastTime > duration) {
                cameraLookOffsetPosition = cameraLookOffset;
                cameraLookStartPosition = cameraLookOffsetPosition;
                cameraLookOffset = new Vector3(Random.Range(0f, 1f), Random.Range(0f,1f) + 1f, Random.Range(0f, 1f));
                duration = Random.Range(.5f, 1.5f);
                lastTime = Time.time;
            }
            yield return wait;
        }
    }

    private IEnumerator JumpToBonusCamera() {
        inBonus = true;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        // No bonus move in a turn or while time is slowed, for example after SetFinishCamera with
        // a finishTimeScale below 1.
        if (isInTurn || Time.timeScale < 1f) {
            inBonus = false;
            yield break;
        }
        float startTime = Time.time;
        while (Time.time - startTime < 1f) {
            // Elapsed seconds serve directly as the blend factor, so each leg lasts one second;
            // inBonus stays true for the whole sequence and blocks new requests.
            mainCamera.transform.localPosition = Vector3.Lerp(cameraOffset[offsetIndex], bonusCameraOffset[offsetIndex], Time.time - startTime);
            yield return wait;
        }
        mainCamera.transform.localPosition = bonusCameraOffset[offsetIndex];
        
        yield return new WaitForSeconds(1.5f);
        // Turns or slow motion that begin during the 1.5 s hold cancel the return leg.
        if (this.isInTurn || Time.timeScale < 1f)
        {
            Debug.Log("Failed on Second Check: " + isInTurn + " " + Time.timeScale);
            inBonus = false;
            yield break;
        }
        startTime = Time.time;
        while (Time.time - startTime < 1f) {
            mainCamera.transform.localPosition = Vector3.Lerp(bonusCameraOffset[offsetIndex], cameraOffset[offsetIndex], Time.time - startTime);
            yield return wait;
        }
        mainCamera.transform.localPosition = cameraOffset[offsetIndex];
        inBonus = false;
        yield return null;
    }

    /// <summary>
    /// Sets endPosition in the parent's space in one step, stops CameraTurnAround by name and
    /// clears isInTurn.
    /// </summary>
    public IEnumerator LerpToNewLocalCameraPosition(Vector3 endPosition, float time) {
        StopCoroutine("CameraTurnAround");
        mainCamera.transform.localPosition = endPosition;
        isInTurn = false;
        yield return null;
    }

	public IEnumerator LerpToNewCameraPosition(Vector3 endPosition, float time) {
		// Every call in this file passes 0 and takes the jump branch; a positive time runs for one
		// second, moving x 5 units from its start and z to endPosition.z while keeping y.
		if (time > 0) {
			StopCoroutine("CameraTurnAround");
			float startTime = Time.time;
			float startXValue = mainCamera.transform.position.x;
			float startZValue = mainCamera.transform.position.z;
			while (Time.time - startTime < 1f) {
					SetCameraPosition(new Vector3(Mathf.Lerp(startXValue, startXValue + 5f, Time.time - startTime), mainCamera.transform.position.y, Mathf.Lerp(startZValue, endPosition.z, Time.time - startTime)));
				yield return null;
			}
			yield return null;
		} 
		else {
			isFollowing = true;
			SetCameraRotation(Vector3.up * 270f);
			SetCameraPosition(endPosition);
			yield return null;
		}
	}

	/// <summary>
	/// Divides elapsed time by time; with time 0 or less the loop never runs and the camera goes
	/// straight to endScorePos.
	/// </summary>
	public IEnumerator LerpToScoreCameraPosition(float time) {
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		float startTime = Time.time;
		SetCameraPosition(startScorePos.position);
		while (Time.time - startTime < time) {
			SetCameraPosition(Vector3.Lerp(startScorePos.position, endScorePos.position, (Time.time - startTime) / time));
			yield return wait;
		}
		SetCameraPosition(endScorePos.position);
		yield return null;
	}
}
