/*
 * Handles the racer pick, the whip boost and the end-of-race payout in a race scene. Start
 * restores bank and pot from PlayerPrefs, grants one boost and selects racer 0. During the race
 * BoostButton speeds up the camera's racer. CheckResult needs results filled in place order. It
 * saves them, pays out, then ChangeSceneAfterDelay resets shared race state and shows the score
 * view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class RACING_BettingLogic : MonoBehaviour {

	public RACING_GUIController guiController;
// THESE BONUSPOOLS ARE DIFFERENT, ONE IS FOR BONUSES TO BETTING (NEW CASH) OTHER IS BONUS WHIP TO EXTEND CASH METER
    public int bonusPool = 0;

    /// <summary>
    /// This keeps repeated CheckResult calls from starting the wind-down more than once.
    /// </summary>
    private bool alreadyChangingScene = false;

	private int _boostPool = 0;
	public int boostPool {
		get { return _boostPool; }
		set { 
			// Negative values are stored as 0; setting -3 stores and shows "0". bonusPoolText must
			// be assigned before the first set.
			_boostPool = Mathf.Max(value,0); 
			bonusPoolText.text = _boostPool.ToString();
		}
	}
	public Text bonusPoolText;

	private int _racerBetOn = 0;
	public int racerBetOn {
		get { return _racerBetOn; }
		set { _racerBetOn = value; }
	}

	public int payoffAmount = 0;

    /// <summary>
    /// Holds racer indices by finishing place. Index 0 is first place.
    /// </summary>
    public List<int> results;



    public GameObject rootButton;
    public GameObject rootEndOfRace;
    public GameObject rootEndOfRaceSlot;


    /// <summary>
    /// Indexed by finishing place, so this needs an entry for every place in results.
    /// </summary>
    public float[] payoutRatios;



	public GameObject[] racerButtons;
	public GameObject rootWhip;

	/// <summary>
	/// SpawnPayoffAfterDelay clamps its index to 0 to 4, so five prefabs are expected.
	/// </summary>
	public GameObject[] payoffValues;

    private GameObject reelRoot;

	public static RACING_BettingLogic instance;

	public GameObject boostFX;
	public GameObject boostIconFX;
	public GameObject thisBoostFX;

	public Transform boostFXtransform;

	public AudioSource boostSFX;

	public int defaultPayoffAmount = 0;
	public int boostsUsed = 0;
    private bool resultsChecked = false;
	void Start () {
		instance = this;
        // Each lookup uses the one before it, so a missing Canvas, Root Whip or ReelRoot throws
        // here.
        reelRoot = GameObject.Find("Canvas").transform.FindChild("Root Whip").transform.FindChild("ReelRoot").gameObject;


        RACING_CameraSelector.instance.SetActiveCamera(RACING_CameraSelector.instance.racerIndex);

		// GetInt returns 0 when BankAmount was never saved.
		RACING_GUIController.instance.HardSetBank(PlayerPrefs.GetInt("BankAmount"));
        boostPool = 1;		

		// A new player gets a pot of 50000.
		if(!PlayerPrefs.HasKey("TrackPot"))
		{
			SetPotGUI(50000);
		}
		else
		{
			SetPotGUI(PlayerPrefs.GetInt("TrackPot"));
		}


		results = new List<int>();


		SetHorse (0);
	}

    public void SetBankGUI (int amount, int targetAmount) {
			
		guiController.SetBank (amount, targetAmount);
	}

	public void SetPotGUI (int amount) {
		payoffAmount = amount;
		guiController.SetPot (amount);
	}

	public void SetWhipGUI (int amount) {
		guiController.SetWhipCount (amount);
	}

	/// <summary>
	/// Only the camera moves here; racerBetOn stays the same. From racerBetOn 0 the camera stays on
	/// 0.
	/// </summary>
	public void DecrementHorse () {

		RACING_CameraSelector.instance.SetActiveCamera( Mathf.Max(racerBetOn - 1,0));


	}

	public void IncrementHorse(){

		// The cap of 7 allows racer indices 0 to 7.
		RACING_CameraSelector.instance.SetActiveCamera( Mathf.Min(racerBetOn + 1,7));

	}

	/// <summary>
	/// Each button needs at least four children. Children 1 to 3 show only on the chosen racer.
	/// </summary>
	public void SetHorse (int index) {

		racerBetOn = index;
		for (int i=0; i < racerButtons.Length; i++) {

			if(i != racerBetOn){
				racerButtons[i].transform.GetChild(1).gameObject.SetActive(false);
				racerButtons[i].transform.GetChild(2).gameObject.SetActive(false);
				racerButtons[i].transform.GetChild(3).gameObject.SetActive(false);
			}else{
				racerButtons[i].transform.GetChild(1).gameObject.SetActive(true);
				racerButtons[i].transform.GetChild(2).gameObject.SetActive(true);
				racerButtons[i].transform.GetChild(3).gameObject.SetActive(true);
			}
		}
	}



	public void BoostButton () {
        // Nothing is spent while canWhip is false.
        if (!RACING_CameraSelector.instance.canWhip)
        {
            return;
        }

		boostsUsed++;
		boostSFX.Play();
		// With runSpeed 12 and baseSpeed 10, the new speed is 17.
		RACING_CameraSelector.instance.Racer [RACING_CameraSelector.instance.racerIndex].SetNewSpeed(Mathf.Max(RACING_CameraSelector.instance.Racer [RACING_CameraSelector.instance.racerIndex].runSpeed,RACING_CameraSelector.instance.Racer [RACING_CameraSelector.instance.racerIndex].baseSpeed) + 5.0f);
		RACING_CameraSelector.instance.Racer [RACING_CameraSelector.instance.racerIndex].DoBonusFX ();
		boostPool = Mathf.Max(boostPool - 1,0);

		// The icon hides once the last boost is used.
		if(boostPool == 0){
			RACING_CameraSelector.instance.boostIcon.SetActive (false);
		}

		RACING_CameraSelector.instance.EnterBonusCamera ();

		thisBoostFX = Instantiate(boostIconFX, boostFXtransform.position, Quaternion.identity) as GameObject;
		thisBoostFX.transform.parent = boostFXtransform;


	}

	public void CheckResult () {

		for (int i=0; i < results.Count; i++) {

			// These keys feed PayoffScreen.
			PlayerPrefs.SetInt("Result" + (i+1),results[i]);
			// Matched against the camera's racer index, not racerBetOn.
			if(results[i] == RACING_CameraSelector.instance.racerIndex)
			{
                // Earnings, the win, place and show tallies, the save and the bank payout are
                // counted once per race, however often CheckResult runs.
                if (!resultsChecked)
                {
				// The cast truncates; a 50000 pot at ratio 0.35 adds 17500.
				SaveDataManager.instance.racerSaveData[SaveDataManager.instance.currentHorseName].totalEarnings += (int)(payoffAmount* payoutRatios[i]);
				if(i == 0){
					SaveDataManager.instance.racerSaveData[SaveDataManager.instance.currentHorseName].wins++;
				}else if(i == 1){
					SaveDataManager.instance.racerSaveData[SaveDataManager.instance.currentHorseName].places++;
				}else if(i == 2){
					SaveDataManager.instance.racerSaveData[SaveDataManager.instance.currentHorseName].shows++;
				}

                    SaveDataManager.instance.SaveHorses();
                    // The bank animates from the old total to the new one. Both reads happen
                    // before SetInt, so they see the pre-payout amount.
                    SetBankGUI(PlayerPrefs.GetInt("BankAmount"), (int)(PlayerPrefs.GetInt("BankAmount") + payoffAmount * payoutRatios[i]));
                    PlayerPrefs.SetInt("BankAmount", (int)(PlayerPrefs.GetInt("BankAmount") + payoffAmount * payoutRatios[i]));
                    resultsChecked = true;
                }

			}

		}




		StartCoroutine (ChangeSceneAfterDelay ());
	}


	IEnumerator ChangeSceneAfterDelay () {

        if (alreadyChangingScene)
        {
            yield break;
        }
        alreadyChangingScene = true;

        // WaitForSeconds uses scaled time, so the race's timeScale still applies here. It is reset
        // to 1 only afterwards.
        yield return new WaitForSeconds(RACING_CameraSelector.instance.finishDuration);



		Time.timeScale = 1.0f;
		// These statics outlive the scene, so they are cleared for the next race.
		RACING_Racer.crashUsed = false;
		RACING_Racer.bonusPool = 0;
		

		RACING_GUIController.instance.HideHUDMarkers ();

		RACING_CameraSelector.instance.offsetIndex = 0;
		RACING_CameraSelector.instance.ExitTurnCamera (0);
		RACING_CameraSelector.instance.cameraFollow = false;
		RACING_CameraSelector.instance.mainCamera.transform.localRotation = Quaternion.Euler (new Vector3 (13.0f, 0f, 0f));
		yield return new WaitForSeconds (5.0f);

		Debug.Log ("Hiting Line Before SetResults at timestamp " + Time.time);
		Debug.Log ("Timescale " + Time.timeScale + " at Timestamp " + Time.time);
		RACING_GUIController.instance.SetResults ();
		RACING_CameraSelector.instance.SetScoreCamera ();
		Debug.Log ("Hiting Line After SetResults at timestamp " + Time.time);

		RACING_EventController.instance.inScore = true;

		// The watched racer is hidden from the score view.
		RACING_CameraSelector.instance.racers[RACING_CameraSelector.instance.racerIndex].SetActive(false);
		yield return null;
	}


	public void EndOfRaceBetting () {
		rootEndOfRace.SetActive (true);

		// After 3 s, PausePath is sent to this object and its children.
		StartCoroutine (HorseStopAfterDelay ());
	}


    /// <summary>
    /// Clears the same statics as the wind-down, then reloads the current scene.
    /// </summary>
    public void ResetGame()
    {
        Time.timeScale = 1.0f;
        RACING_Racer.crashUsed = false;
        RACING_Racer.bonusPool = 0;

        Application.LoadLevel(Application.loadedLevelName);

    }




	public IEnumerator SpawnPayoffAfterDelay (int payoff) {
		payoff = Mathf.Min (4,Mathf.Max (0, payoff));

		Transform payoffRoot = GameObject.FindObjectOfType<Canvas> ().gameObject.transform.FindChild("PayoffRoot");
		// The payoff waits until the roller on the fifth reel stops.
		RACING_RollReel finalReel = reelRoot.transform.GetChild(4).GetChild (0).GetComponent<RACING_RollReel>();
		WaitForEndOfFrame wait = new WaitForEndOfFrame();

		while (finalReel.inRoll) {
			yield return wait;
		}


		// RACING_CameraSelector must be on this same object. The payoff is attached to the bet-on
		// racer, not the camera's racer.
		GameObject payOffObjectLocation = gameObject.GetComponent<RACING_CameraSelector> ().racers [racerBetOn];
		
		GameObject newPayoff = Instantiate (payoffValues [payoff],payOffObjectLocation.transform.position,Quaternion.identity) as GameObject;
		
		newPayoff.name = "Payoff";
		newPayoff.transform.parent = payOffObjectLocation.transform;

		yield return null;
	}

	IEnumerator HorseStopAfterDelay () {
		yield return new WaitForSeconds (3.0f);
		BroadcastMessage ("PausePath");
	}

}
