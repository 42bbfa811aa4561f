/*
 * Runs the racing screens: mode panels, the top bar, bank and pot readouts, the pause-and-confirm
 * dialog and the post-race results. Start shows the GUI, goes straight to slot play mode and fills
 * in prize amounts from saved preferences. After a race, SetPostRace reads the shared finishing
 * order from the betting logic to set the player's place, prize, win streak and result panel.
 * SetResults fills the score board from the same list. Bank changes animate through LerpBank,
 * which counts the text towards the target while a coin loop sound plays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RACING_GUIController : MonoBehaviour
{
    private static RACING_GUIController _instance;
    public static RACING_GUIController instance { get { return _instance; } set { _instance = value; } }
    public GameObject ModeSelectorPanel;
    public RACING_MainGame mainGame;
    public GameObject SlotPlayPanel;
    public GameObject MultiBetPanel;
    public GameObject TopGUI;
    public GameObject concedeButton;

    public GameObject[] RacerNumbers;
    
    public Text bankText;
    public GameObject bankParticles;
    public Text potText;

    public Text whipCountText;
    /// <summary>
    /// The racer number badge now shown; kept so that switching horses hides the previous badge
    /// first.
    /// </summary>
    private GameObject currentHorseNumber;

    public GameObject arrowFollowers;
    public GameObject rootWhipPanel;
    public Image[] resultPlacards;
    public Text[] resultText;
    public Text playerPayoutText;
    public Sprite[] resultIcons;
    public GameObject postRaceRoot;
    public Sprite[] trophyImages;
    public Sprite[] textImages;
    public Text[] nameText;
    public GameObject reelRoot;
    public GameObject scoreboard;
    public GameObject scoreCanvas;
    public GameObject scoreWorldCanvas;
    public GameObject scoreHorse;
    public SkinnedMeshRenderer jockeyMesh;
    public Material[] jockeyMaterials;
    public SkinnedMeshRenderer horseMesh;
    public Material[] horseMaterials;
    public SkinnedMeshRenderer saddleMesh;
    public Material[] saddleMaterials;

    public Camera GameCamera;
    public Canvas fxCanvas;
    public Canvas guiCanvas;

    public GameObject raceSelect;
    public Text carrotAmount;
    public Text timeText;
    public Text weatherText;
    public Image weatherIcon;
    public Image trackThumb;
    public Animation raceSelectAnimation;

    public GameObject winPanel;
    public GameObject placePanel;
    public GameObject showPanel;
    public GameObject triplePanel;
    public GameObject loserPanel;

    public GameObject preRacePanel;
    public GameObject preRaceSidePanel;
    public GameObject carrotReplayObj;

    public GameObject buyPanel;
    public GameObject cashTable;
    public GameObject confirmEndPanel;
    public Text prizeText;

    public Text carrotReplayText;
    public Text carrotReplayText2;

    public Sprite[] preRaceTitles;
    public Sprite[] loserTrophies;
    public Sprite carrotRedeemGreen;
    public Image carrotRedeemImage;
    public Image loserTrophyImage;
    public Image raceHeader;
    public Text countDownText;
    public Text winText;
    public Text placeText;
    public Text showText;
    public AudioSource coinLoopSFX;
    /// <summary>
    /// One-based place of the player's racer, set by SetPostRace from the results list.
    /// </summary>
    public int finishingPlace;
    public bool inPause;

    private void Start()
    {
        instance = this;
        StartGUI();
        SelectSlotPlayMode();
        SetPrizeAmounts();
    }

    public void StartGUI()
    {
        // Aligns the effects canvas with the GUI canvas so effects line up with the interface.
        fxCanvas.transform.position = guiCanvas.transform.position;
        rootWhipPanel.SetActive(true);
        ModeSelectorPanel.SetActive(true);
        SlotPlayPanel.SetActive(false);
    }

    public void ShowTopGUI()
    {
        TopGUI.SetActive(true);
        if (RACING_CarrotTimer.instance != null)
        {
            RACING_CarrotTimer.instance.UpdateCarrotAmountText(PlayerPrefs.GetInt("Carrots"));
        }
    }

    public void HideTopGUI()
    {
        TopGUI.SetActive(false);
    }

    public void SetPrizeAmounts()
    {
        int prizeAmount = PlayerPrefs.GetInt("TrackPot");
        // "C0" formats as currency with no decimals in the current culture. Place pays half and
        // show a tenth of the saved pot, so a pot of 1000 shows 1,000, 500 and 100.
        winText.text = prizeAmount.ToString("C0");
        placeText.text = (prizeAmount * 0.5f).ToString("C0");
        showText.text = (prizeAmount * 0.1f).ToString("C0");
        carrotAmount.text = PlayerPrefs.GetInt("Carrots").ToString();
    }

    public void ShowBuyPanel()
    {
        buyPanel.SetActive(true);
    }

    public void CloseBuyPanel()
    {
        buyPanel.SetActive(false);
    }

    public void HideRaceSelect()
    {
        raceSelectAnimation.Play();
    }

    public void ShowEndRaceConfirm()
    {
        carrotReplayText2.text = "x " + PlayerPrefs.GetInt("TrackCarrot").ToString();
        confirmEndPanel.SetActive(true);
        inPause = true;
        // A time scale of 0 freezes time-driven gameplay while the dialog is open;
        // CloseEndRaceConfirm sets it back to 1.
        Time.timeScale = 0;
    }

    public void CloseEndRaceConfirm()
    {
        confirmEndPanel.SetActive(false);
        Time.timeScale = 1;
        inPause = false;
    }

    public void SelectSlotPlayMode()
    {
        ModeSelectorPanel.SetActive(false);
        SlotPlayPanel.SetActive(true);
    }

    public void SelectBettingMode()
    {
        ModeSelectorPanel.SetActive(false);
        MultiBetPanel.SetActive(true);
    }

    public void StartRaceGUI()
    {
        SlotPlayPanel.SetActive(false);
        MultiBetPanel.SetActive(false);
    }

    public void ShowHUDMarkers()
    {
        arrowFollowers.SetActive(true);
    }

    public void HideHUDMarkers()
    {
        arrowFollowers.SetActive(false);
    }

    public void SetCurrentHorseNumber(int whichHorse)
    {
        if (currentHorseNumber != null)
        {
            currentHorseNumber.SetActive(false);
        }
        // whichHorse indexes RacerNumbers directly and must be within its length.
        currentHorseNumber = RacerNumbers[whichHorse];
        currentHorseNumber.SetActive(true);
    }

    public void SetResults()
    {
        if (PlayerPrefs.GetInt("EstablishedUser") < 2)
        {
            FUE_Controller.instance.NextPanel(4);
        }
        Debug.Log("Results Count" + RACING_BettingLogic.instance.results.Count);
        // Each finisher's icon goes into the placard at its finishing position, so resultPlacards
        // needs at least as many entries as there are results. Names are filled only for the top
        // three.
        for (int i = 0; i < RACING_BettingLogic.instance.results.Count; i++)
        {
            Debug.Log(RACING_BettingLogic.instance.results[i]);
            resultPlacards[i].sprite = resultIcons[RACING_BettingLogic.instance.results[i]];
            if (i < 3)
            {
                nameText[i].text = RACING_MainGame.instance.horseNames[RACING_BettingLogic.instance.results[i]];
                // The score horse model is shown only when the player's racer finishes in the top
                // three. It is dressed with the saved horse and jockey choices, and the saddle
                // follows the jockey index.
                if (RACING_BettingLogic.instance.results[i] == RACING_CameraSelector.instance.racerIndex)
                {
                    scoreHorse.SetActive(true);
                    horseMesh.material = horseMaterials[PlayerPrefs.GetInt("HorseIndex")];
                    jockeyMesh.material = jockeyMaterials[PlayerPrefs.GetInt("JockeyIndex")];
                    saddleMesh.material = saddleMaterials[PlayerPrefs.GetInt("JockeyIndex")];
                }
            }
        }
        scoreWorldCanvas.SetActive(true);
        RACING_EventController.instance.photoFinishTriggerbox.SetActive(false);
    }

    public void SetPostRace()
    {
        prizeText.text = string.Empty;

        if (PlayerPrefs.GetInt("EstablishedUser") > 1)
        {
            scoreCanvas.SetActive(true);
        }
        concedeButton.SetActive(false);
        // Removes any fire effect clones left on the GUI canvas, looking each one up by name.
        if (guiCanvas.transform.Find("Fire(Clone)") != null)
        {
            Destroy(guiCanvas.transform.Find("Fire(Clone)").gameObject);
        }
        if (guiCanvas.transform.Find("Fire1(Clone)") != null)
        {
            Destroy(guiCanvas.transform.Find("Fire1(Clone)").gameObject);
        }
        if (guiCanvas.transform.Find("Fire2(Clone)") != null)
        {
            Destroy(guiCanvas.transform.Find("Fire2(Clone)").gameObject);
        }
        if (guiCanvas.transform.Find("Fire3(Clone)") != null)
        {
            Destroy(guiCanvas.transform.Find("Fire3(Clone)").gameObject);
        }
        if (guiCanvas.transform.Find("Fire4(Clone)") != null)
        {
            Destroy(guiCanvas.transform.Find("Fire4(Clone)").gameObject);
        }
        // Scans the finishing order for the player's racer. Its position gives the place, and the
        // matching payout ratio times the saved pot gives the prize: a ratio of 0.5 with a pot of
        // 1000 shows 500.
        for (int i = 0; i < RACING_BettingLogic.instance.results.Count; i++)
        {
            if (RACING_BettingLogic.instance.results[i] == RACING_CameraSelector.instance.racerIndex)
            {
                finishingPlace = i + 1;
                prizeText.text = (RACING_BettingLogic.instance.payoutRatios[i] * PlayerPrefs.GetInt("TrackPot")).ToString("C0");
                RACING_AnalyticsController.LogAnalyticsEvent("Race Complete", new Dictionary<string, object>
                {
                  {"Finishing Place", (i+1)},
                  {"Finishing Prize", (RACING_BettingLogic.instance.payoutRatios[i]* PlayerPrefs.GetInt("TrackPot"))},
                  { "Spin Count", RACING_ReelController.instance.spinCount},
                  { "Boosts Used", RACING_BettingLogic.instance.boostsUsed},
                  { "Track ID", PlayerPrefs.GetInt("TrackIndex")}
                });
            }
        }
        if(!PlayerPrefs.HasKey("Winstreak"))
        {
            PlayerPrefs.SetInt("Winstreak", 0);
        }
        // These branches read results[0] to results[2], so at least three racers must have
        // finished. A win with a stored streak of 2 is the third in a row; it shows the triple
        // panel and resets the streak to 0.
        if(PlayerPrefs.GetInt("Winstreak") == 2 && RACING_BettingLogic.instance.results[0] == RACING_CameraSelector.instance.racerIndex)
        {
            postRaceRoot.SetActive(true);
            triplePanel.SetActive(true);
            cashTable.SetActive(true);
            PlayerPrefs.SetInt("Winstreak", 0);
        }
        else if (RACING_BettingLogic.instance.results[0] == RACING_CameraSelector.instance.racerIndex && PlayerPrefs.GetInt("Winstreak") != 2)
        {
            Debug.Log(Time.time + " Win");
            postRaceRoot.SetActive(true);
            winPanel.SetActive(true);
            cashTable.SetActive(true);
            // An ordinary win raises the streak by one; place, show and loss all reset it.
            PlayerPrefs.SetInt("Winstreak", PlayerPrefs.GetInt("Winstreak")+1);
        }
        else if (RACING_BettingLogic.instance.results[1] == RACING_CameraSelector.instance.racerIndex)
        {
            Debug.Log(Time.time + " Place");
            postRaceRoot.SetActive(true);
            placePanel.SetActive(true);
            cashTable.SetActive(true);
            PlayerPrefs.SetInt("Winstreak", 0);
        }
        else if (RACING_BettingLogic.instance.results[2] == RACING_CameraSelector.instance.racerIndex)
        {
            Debug.Log(Time.time + " Show");
            postRaceRoot.SetActive(true);
            showPanel.SetActive(true);
            cashTable.SetActive(true);
            PlayerPrefs.SetInt("Winstreak", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Winstreak", 0);
            loserPanel.SetActive(true);
            Debug.Log("finishplace " + finishingPlace.ToString());
            // Losing trophies start at fourth place, so place 4 uses index 0 and place 5 uses
            // index 1.
            loserTrophyImage.sprite = loserTrophies[finishingPlace-4];
            prizeText.gameObject.SetActive(false);
        }
        carrotReplayObj.SetActive(true);
        carrotReplayText.text = "x " + PlayerPrefs.GetInt("TrackCarrot").ToString();
    }

    public void DeactivatePostRace()
    {
        postRaceRoot.SetActive(false);
    }

    public void SetPot(int amount)
    {
        potText.text = amount.ToString("C0");
    }

    public void HardSetBank(int amount)
    {
        bankText.text = amount.ToString("C0");
    }

    public void SetBank(int amount,int targetAmount)
    {
        if (targetAmount > amount)
        {
            // The coin loop plays only for increases; LerpBank stops it at the end either way.
            coinLoopSFX.Play();
        }
        StartCoroutine(LerpBank(amount, targetAmount));
    }

    public IEnumerator LerpBank(int startAmount, int finishAmount)
    {
        // The step is a ninetieth of the difference, at least 1, so the count takes about 90
        // frames; from 100 to 1000 the step is 10. The loops can step past the target, and the
        // line after them overwrites the text with the exact amount.
        int increment = Mathf.Max(1, Mathf.Abs(finishAmount - startAmount) / 90);
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        if (startAmount < finishAmount)
        {
            while (startAmount <= finishAmount)
            {
                startAmount += increment;
                bankText.text = startAmount.ToString("C0");
                yield return wait;
            }
        }
        else if (startAmount > finishAmount)
        {
            while (startAmount >= finishAmount)
            {
                startAmount -= increment;
                bankText.text = startAmount.ToString("C0");
                yield return wait;
            }
        }
        bankText.text = finishAmount.ToString("C0");
        // The coin sound stops half a second after the final value is shown.
        yield return new WaitForSeconds(0.5f);
        coinLoopSFX.Stop();
        yield return null;
    }
    public void SetWhipCount(int amount)
    {
        whipCountText.text = amount.ToString();
    }
}
