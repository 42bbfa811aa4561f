/*
 * Drives the race choice after a horse is picked. UpdateGUI saves the selected horse and fills the
 * three race slots with that horse's costs, prizes and sprites. A SelectTrack method spends the
 * carrot cost, saves the track choice to PlayerPrefs and opens the jockey number panel.
 * SetJockeyNumber then calls GoRace, which loads the RaceTrack scene after one second;
 * trackSelected and numberSelected make each step happen only once.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class RACING_TrackSelect : MonoBehaviour
{
    public RACING_StoreController storeController;
    public RacerSelectScreen racerSelected;

    /// <summary>
    /// Prize per race slot for each horse, so each array needs at least three entries.
    /// </summary>
    public int[] horse1RacePrize;
    public int[] horse2RacePrize;
    public int[] horse3RacePrize;
    public int[] horse4RacePrize;

    /// <summary>
    /// Per-slot indexes into raceHeaders and raceImages.
    /// </summary>
    public int[] horse1RaceNames;
    public int[] horse1RaceImage;
    public int[] horse2RaceNames;
    public int[] horse2RaceImage;
    public int[] horse3RaceNames;
    public int[] horse3RaceImage;
    public int[] horse4RaceNames;
    public int[] horse4RaceImage;

    public Image race1Header;
    public Image race1Image;
    public Image race2Header;
    public Image race2Image;
    public Image race3Header;
    public Image race3Image;

    public Sprite[] raceHeaders;
    public Sprite[] raceImages;


    public Text bankText;

    public int payoffAmountOne = 0;
    public int payoffAmountTwo = 0;
    public int payoffAmountThree = 0;
    
    public int race1Cost = 0;
    public int race2Cost = 0;
    public int race3Cost = 0;

    /// <summary>
    /// Once true, further track selections are ignored. A failed purchase leaves it false, so
    /// another track can be tried.
    /// </summary>
    public bool trackSelected = false;

    public GameObject selectorPanel;
    public GameObject jockeyNumberPanel;

    public Text race1Prize;
    public Text race2Prize;
    public Text race3Prize;
    public Text race1CostText;
    public Text race2CostText;
    public Text race3CostText;
    public Text carrotText;
    public Text carrotText2;

    public AudioSource selectFX;

    public AudioClip successClip;
    public AudioClip failureClip;

    bool readyToGo, numberSelected;

    public void UpdateGUI()
    {
        // Saves the choice to PlayerPrefs and the save manager each time the panel is refreshed.
        PlayerPrefs.SetInt("HorseIndex", racerSelected.horseSelected);
        PlayerPrefs.SetString("CurrentHorseName", racerSelected.names[racerSelected.horseSelected]);
        SaveDataManager.instance.SetHorseName(racerSelected.names[racerSelected.horseSelected]);
        Debug.Log("gui " + racerSelected.horseSelected);

        // 1x/2x/3x
        if (racerSelected.horseSelected == 0)
        {
			race1Cost = 1;
            race2Cost = 2;
            race3Cost = 3;

            payoffAmountOne = horse1RacePrize[0];
            payoffAmountTwo = horse1RacePrize[1];
            payoffAmountThree = horse1RacePrize[2];

            race1Header.sprite = raceHeaders[horse1RaceNames[0]];
            race1Image.sprite = raceImages[horse1RaceImage[0]];
            race2Header.sprite = raceHeaders[horse1RaceNames[1]];
            race2Image.sprite = raceImages[horse1RaceImage[1]];
            race3Header.sprite = raceHeaders[horse1RaceNames[2]];
            race3Image.sprite = raceImages[horse1RaceImage[2]];
        }

        // The four blocks are separate ifs, so a horseSelected outside 0 to 3 leaves the previous
        // costs, prizes and sprites in place.
        if (racerSelected.horseSelected == 1)
        {
			race1Cost = 2;
            race2Cost = 4;
            race3Cost = 6;

            payoffAmountOne = horse2RacePrize[0];
            payoffAmountTwo = horse2RacePrize[1];
            payoffAmountThree = horse2RacePrize[2];

            race1Header.sprite = raceHeaders[horse2RaceNames[0]];
            race1Image.sprite = raceImages[horse2RaceImage[0]];
            race2Header.sprite = raceHeaders[horse2RaceNames[1]];
            race2Image.sprite = raceImages[horse2RaceImage[1]];
            race3Header.sprite = raceHeaders[horse2RaceNames[2]];
            race3Image.sprite = raceImages[horse2RaceImage[2]];
        }

        // 4x/8x/12x
        if (racerSelected.horseSelected == 2)
        {
			race1Cost = 4;
            race2Cost = 8;
            race3Cost = 12;

            payoffAmountOne = horse3RacePrize[0];
            payoffAmountTwo = horse3RacePrize[1];
            payoffAmountThree = horse3RacePrize[2];

            race1Header.sprite = raceHeaders[horse3RaceNames[0]];
            race1Image.sprite = raceImages[horse3RaceImage[0]];
            race2Header.sprite = raceHeaders[horse3RaceNames[1]];
            race2Image.sprite = raceImages[horse3RaceImage[1]];
            race3Header.sprite = raceHeaders[horse3RaceNames[2]];
            race3Image.sprite = raceImages[horse3RaceImage[2]];
        }

        // 8x/16x/24x
        if (racerSelected.horseSelected == 3)
        {
			race1Cost = 8;
            race2Cost = 16;
            race3Cost = 24;

            payoffAmountOne = horse4RacePrize[0];
            payoffAmountTwo = horse4RacePrize[1];
            payoffAmountThree = horse4RacePrize[2];

            race1Header.sprite = raceHeaders[horse4RaceNames[0]];
            race1Image.sprite = raceImages[horse4RaceImage[0]];
            race2Header.sprite = raceHeaders[horse4RaceNames[1]];
            race2Image.sprite = raceImages[horse4RaceImage[1]];
            race3Header.sprite = raceHeaders[horse4RaceNames[2]];
            race3Image.sprite = raceImages[horse4RaceImage[2]];
        }

        // C0 formats the value as currency in the current culture, with no decimals.
        race1Prize.text = payoffAmountOne.ToString("C0");
        race2Prize.text = payoffAmountTwo.ToString("C0");
        race3Prize.text = payoffAmountThree.ToString("C0");

        race1CostText.text = "x" + race1Cost.ToString();
        race2CostText.text = "x" + race2Cost.ToString();
        race3CostText.text = "x" + race3Cost.ToString();

        // PlayerPrefs.GetInt returns 0 when Carrots has never been saved.
        carrotText.text = PlayerPrefs.GetInt("Carrots").ToString();
        carrotText2.text = PlayerPrefs.GetInt("Carrots").ToString();
    }

    public void OpenPanel()
    {
        UpdateGUI();

        selectorPanel.SetActive(true);
    }

    public void ClosePanel()
    {
        selectorPanel.SetActive(false);
    }

    public void UpdateCarrots()
    {
        carrotText.text = PlayerPrefs.GetInt("Carrots").ToString();
        carrotText2.text = PlayerPrefs.GetInt("Carrots").ToString();
    }

    public void SelectTrackA()
    {
         if (!trackSelected)
         {
             // SpendCarrots decides the purchase. On failure the track panel is closed through the
             // RacerSelectScreen on this same object, and trackSelected stays false.
             if (!RACING_EconomyController.instance.SpendCarrots(race1Cost))
             {
                gameObject.GetComponent<RacerSelectScreen>().trackSelect.ClosePanel();
                selectFX.PlayOneShot(failureClip);
                return;
            }
            else
            {
                selectFX.PlayOneShot(successClip);
            }

            trackSelected = true;

            jockeyNumberPanel.SetActive(true);

            // Set our track values here
            PlayerPrefs.SetInt("TrackIndex", 0);
            // Saves the slot's prize as TrackPot and the carrots paid as TrackCarrot, next to the
            // track index.
            PlayerPrefs.SetInt("TrackPot", payoffAmountOne);
            PlayerPrefs.SetInt("TrackCarrot", race1Cost);

            topGUI.SetActive(false);
        }
    }

    public void SelectTrackB()
    {
        if (!trackSelected)
        {
            // Same flow as SelectTrackA, using the second slot's cost, prize and index 1.
            if (!RACING_EconomyController.instance.SpendCarrots(race2Cost))
            {
                gameObject.GetComponent<RacerSelectScreen>().trackSelect.ClosePanel();
                selectFX.PlayOneShot(failureClip);
                return;
            }
            else
            {
                selectFX.PlayOneShot(successClip);
            }

            trackSelected = true;

            jockeyNumberPanel.SetActive(true);

            // Set our track values here
            PlayerPrefs.SetInt("TrackIndex", 1);
            PlayerPrefs.SetInt("TrackPot", payoffAmountTwo);
            PlayerPrefs.SetInt("TrackCarrot", race2Cost);

            topGUI.SetActive(false);
        }
    }

    public void SelectTrackC()
    {
        if (!trackSelected)
        {
            // Same flow as SelectTrackA, using the third slot's cost, prize and index 2.
            if (!RACING_EconomyController.instance.SpendCarrots(race3Cost))
            {
                gameObject.GetComponent<RacerSelectScreen>().trackSelect.ClosePanel();
                selectFX.PlayOneShot(failureClip);
                return;
            }
            else
            {
                selectFX.PlayOneShot(successClip);
            }

            trackSelected = true;

            jockeyNumberPanel.SetActive(true);

            // Set our track values here
            PlayerPrefs.SetInt("TrackIndex", 2);
            PlayerPrefs.SetInt("TrackPot", payoffAmountThree);
            PlayerPrefs.SetInt("TrackCarrot", race3Cost);

            topGUI.SetActive(false);
        }
    }

    public GameObject topGUI;


    /// <summary>
    /// Only the first number is stored and starts GoRace; later presses do nothing.
    /// </summary>
    public void SetJockeyNumber(int index)
    {
        if (!numberSelected)
        {
            PlayerPrefs.SetInt("JockeyIndex", index);
            numberSelected = true;
            GoRace();
        }

    }

    public void Buy()
    {
        storeController.OpenPanel();
    }

    public void GoRace()
    {
        selectFX.Play();
        // The string overload of StartCoroutine passes the one-second delay as the coroutine's
        // single argument.
        StartCoroutine("GoAfterDelay", 1f);
    }

    IEnumerator GoAfterDelay(float duration)
    {
        // WaitForSeconds runs on scaled time, so the time scale is reset to 1 first; at a scale of
        // 0 the wait would never end.
        Time.timeScale = 1;
        Debug.Log("Pre-Wait");
        yield return new WaitForSeconds(duration);
        Debug.Log("Post-wait");

        SceneManager.LoadScene("RaceTrack");
        yield return null;
    }
}
