/*
 * Runs one race scene from countdown to restart. Start registers the static instance, finds the
 * starting gate and calls StartRace, which stores startTime and runs the HideGate coroutine: a
 * five-second countdown, then gate opening, the starter pistol and a "Go" broadcast to everything
 * under the racers object. FinishRace saves the time elapsed since startTime. RestartGame checks
 * the carrot balance against the track's cost and either opens the buy panel or shows the cost and
 * plays a clip. It then runs CarrotExpendatureLerp, which counts the carrot display down, stores
 * the new balance and reloads the RaceTrack scene.
 */
using UnityEngine;
using System.Collections;

public class RACING_MainGame : MonoBehaviour
{
    public enum gameState {
         Idling,
         Running,
         Finish,
         Outcome
     };

    public GameObject racers;

    public GameObject startGate;

    public LerpAndFade concedeFade;

    public LerpAndFade restartFade;

    public AudioSource adSRC;

    public AudioSource buttonSFX;

    public AudioSource gunShotSFX;

    public AudioSource beepSFX; 

    public AudioSource clickSFX;

    public AudioClip successfulClip;

    public AudioClip failureClip;


    public RACING_GUIController guiController;

    public VocalController vocalController;
    
    public string [] horseNames;

    private float startTime;

    public GameObject carrotLerp;

    /// <summary>
    /// Assigned in Start, so instance is null for any caller that runs before this component's
    /// Start.
    /// </summary>
    private static RACING_MainGame _instance;

    public static RACING_MainGame instance { get { return _instance; } set { _instance = value; } }

    /// <summary>
    /// Cleared after the first accepted restart, so later calls cannot start a second carrot
    /// deduction while the scene reload is still pending.
    /// </summary>
    private bool canRestart = true;
	
	void Start () 
    {
        _instance = this;
        // Replaces any inspector value with a lookup by name; the result can be null, which is why
        // HideGate checks startGate before each use.
        startGate = GameObject.Find("StartingGate");

        if (PlayerPrefs.HasKey("CurrentHorseName"))
        {
            // Overwrites the chosen racer's name slot, so horseNames must be at least as long as
            // the largest racerIndex.
            horseNames[RACING_CameraSelector.instance.racerIndex] = PlayerPrefs.GetString("CurrentHorseName");
        }

        // StartRace enables adSRC, so it has to be assigned here before StartRace is called.
        adSRC = gameObject.GetComponent<AudioSource>();

        StartRace();
	}

    public void BuildTrack()
    {
        
    }

    public void StartRace()
    {
        adSRC.enabled = true;

        startTime = Time.time;

        StartCoroutine(HideGate());
    }

    public IEnumerator HideGate()
    {
        yield return new WaitForEndOfFrame();

        for(int i = 0; i < RACING_CameraSelector.instance.Racer.Length; i++)
            RACING_CameraSelector.instance.Racer[i].gameObject.GetComponent<AirplanePath>().time = 0;
        

        // The loop shows 5, 4, 3, 2 and 1 as "00:05" to "00:01" for one second each, hides the
        // side panel at 3 and beeps on 4, 3, 2 and 1.
        int countDownTimer = 5;

        while(countDownTimer > 0)
        {

            if(countDownTimer == 10)
            {
                guiController.countDownText.text = "00:" + countDownTimer;
            }
            else
                guiController.countDownText.text = "00:0" + countDownTimer;

            if(countDownTimer == 3)
            {
                guiController.preRaceSidePanel.SetActive(false);
            }

            if(countDownTimer == 4)
                beepSFX.Play();

            if(countDownTimer == 3)
                beepSFX.Play();

            if(countDownTimer == 2)
                beepSFX.Play();

            if(countDownTimer == 1)
                beepSFX.Play();
            
            countDownTimer --;

            yield return new WaitForSeconds(1f);
        }

        guiController.HideRaceSelect();

        if(startGate)
            startGate.GetComponent<GateController>().OpenGate();

        // StarterPistol enables whipping and the HUD markers 0.2 seconds before the racers receive
        // Go; BroadcastMessage calls Go on the racers object and its children.
        StarterPistol();

        yield return new WaitForSeconds(0.2f);

        racers.BroadcastMessage("Go");

        racers.GetComponent<AudioSource>().enabled = true;
        guiController.rootWhipPanel.SetActive(true);

        yield return new WaitForSeconds(0.1f);

        // The gate closes 5.1 seconds after Go and is deactivated 3 seconds after that.
        yield return new WaitForSeconds(5f);

        if (startGate)
            startGate.GetComponent<GateController>().CloseGate();

        yield return new WaitForSeconds(3f);

        if (startGate)
            startGate.SetActive(false);

        yield break;
    }

    public void StarterPistol()
    {
        gunShotSFX.Play();

        racers.GetComponent<RACING_CameraSelector>().canWhip = true;

        guiController.ShowHUDMarkers();
        vocalController.PlayVocals(0, 1);
    }

    public void ButtonFX()
    {
        buttonSFX.Play();
    }

    public void ClickSFX()
    {
        clickSFX.Play();
    }

    public void FinishRace()
    {
        // Stores the elapsed seconds since StartRace under track index 0.
        SaveDataManager.instance.SaveTrackTime(0, Time.time - startTime);
    }

    public void RestartGame(bool concede)
    { 
        // WaitForSeconds runs on scaled time, so the reset to 1 keeps the carrot countdown and
        // scene load from stalling if the game was paused.
        Time.timeScale = 1;


        //Check and see if the player has enough carrots to restart.
        if(PlayerPrefs.GetInt("Carrots") < PlayerPrefs.GetInt("TrackCarrot"))
        {
            clickSFX.PlayOneShot(failureClip);
            
            guiController.ShowBuyPanel();

            return;
        }

        // Runs only while canRestart is true; the carrot check above still runs on every call.
        if(canRestart)
        {
            //Fade target and play an audio clip
            if(concede)
                concedeFade.SetTargetText("-" + PlayerPrefs.GetInt("TrackCarrot"));
            else
                restartFade.SetTargetText("-" + PlayerPrefs.GetInt("TrackCarrot"));
            (concede ? concedeFade : restartFade).FadeUp();

            clickSFX.PlayOneShot(successfulClip);

            StartCoroutine(CarrotExpendatureLerp());

            // RACING_Racer.WhipRacer checks for this key and skips its scripted roll results once
            // it is present.
            PlayerPrefs.SetInt("JuicedRace", 1);

            Debug.Log("Setting Juiced Race Event");

            canRestart = false;
        }

    }

    public IEnumerator CarrotExpendatureLerp()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Example: Carrots 20 and TrackCarrot 5 give newCarrots 15, so the text shows 19 down to
        // 15 at 0.1-second steps (0.5 s). The value is saved, and the scene loads one second
        // later; a cost of 0 or less skips the loop.
        int newCarrots = PlayerPrefs.GetInt("Carrots") - PlayerPrefs.GetInt("TrackCarrot");

        int currCarrots = PlayerPrefs.GetInt("Carrots");

        while(currCarrots > newCarrots)
        {
            currCarrots --;
            RACING_GUIController.instance.carrotAmount.text = "" + currCarrots;

            yield return new WaitForSeconds(0.1f);
        }

        // The balance is written only after the visual count-down finishes.
        PlayerPrefs.SetInt("Carrots", newCarrots);

        yield return new WaitForSeconds(1f);

        // Reloading the scene creates a new instance, which starts again with canRestart true.
        Application.LoadLevel("RaceTrack");


        yield return null;
    }

    public void ExitGame()
    {
        // Time scale is reset here as well, for the same reason as in RestartGame.
        Time.timeScale = 1;

        Application.LoadLevel("RacerSelect");
    }
}
