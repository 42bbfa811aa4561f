/*
 * Runs the horse-selection scene. Ownership, per-horse cost defaults and the bank balance live in
 * PlayerPrefs and are seeded in Start. Clicking a horse calls LookAtHorse. An owned horse goes
 * straight to the track panel. An unowned one raises the selector panel and flies the camera to it
 * with LerpToHorse, which then shows its stats from SaveDataManager. BuyHorse and SelectRacer act
 * on horseSelected. ResetCamera flies back with LerpToBase, which clears horseSelected to -1 at
 * the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class RacerSelectScreen : MonoBehaviour
{	
	public RACING_TrackSelect trackSelect;
    /// <summary>
    /// -1 means no horse is selected. SelectRacer does nothing while it stays negative.
    /// </summary>
    public int horseSelected = -1;	
	/// <summary>
	/// The camera's resting position, captured in Start. Both camera lerps measure from it.
	/// </summary>
	Vector3 startPos;
	public Transform[] horsePos;
	public GameObject[] buttons, goldButtons, topPrizeIcons;
	public Image[] buttonHeader;
    public GameObject statBoard, startRaceButton, buyHorseButton;
    public Sprite horseOwned, horseLocked, emptySprite;
    public string[] names;
    public int[] skinIndex;
    public Text nameHeader, bankAmountText, horseCostText, winCountText, placeCountText, showCountText, prizeText;
    public Animation selectorPanelAnim;
    public int[] horseCosts;
    public GameObject[] buyIcons, cashIcons, ownIcons;
    public LerpAndFade cashLerp;
    public AudioSource source;
    public AudioClip successClip, failureClip;

	// Use this to initialize
	void Start ()
	{
		startPos = Camera.main.transform.position;
        if (!PlayerPrefs.HasKey("BankAmount"))
        {
            PlayerPrefs.SetInt("BankAmount", 0);
        }
        // "C0" formats the balance as currency with no decimals, in the current culture.
        bankAmountText.text = PlayerPrefs.GetInt("BankAmount").ToString("C0");

        // buttons.Length sets the horse count. buttonHeader, goldButtons, buyIcons and horseCosts
        // are indexed in parallel and must be at least that long.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (!PlayerPrefs.HasKey("HorseCost" + i))
            {
                PlayerPrefs.SetInt("HorseCost" + i, horseCosts[i]);
            }
            if (!PlayerPrefs.HasKey("OwnHorse" + i))
            {
                PlayerPrefs.SetInt("OwnHorse" + i, 0);
            }
            if (PlayerPrefs.GetInt("OwnHorse" + i) == 0)
            {
                buttonHeader[i].sprite = horseLocked; goldButtons[i].SetActive(true);
                // Horse 2 shows emptySprite instead of the locked sprite while it is unowned.
                if (i == 2) buttonHeader[i].sprite = emptySprite;
                // Entries in buyIcons may be empty, so each one is tested before use.
                if (buyIcons[i]) buyIcons[i].SetActive(true);
            }
            else
            {
                buttonHeader[i].sprite = horseOwned; goldButtons[i].SetActive(false);
                if (buyIcons[i]) buyIcons[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Needs a valid horseSelected, set by LookAtHorse. If funds are short, only the failure clip
    /// plays and nothing is saved or changed.
    /// </summary>
    public void BuyHorse()
    {
        if (PlayerPrefs.GetInt("BankAmount") < horseCosts[horseSelected])
        {
            Debug.Log("Attempting to play failure clip");
            source.PlayOneShot(failureClip);
            return;
        }
        source.PlayOneShot(successClip);
        // Deducts the cost. A balance of 500 and a cost of 300 leaves 200.
        PlayerPrefs.SetInt("BankAmount", PlayerPrefs.GetInt("BankAmount") - horseCosts[horseSelected]);       
        bankAmountText.text = PlayerPrefs.GetInt("BankAmount").ToString("C0");
        PlayerPrefs.SetInt("OwnHorse" + horseSelected, 1);
        startRaceButton.SetActive(true);
        buyHorseButton.SetActive(false);
        goldButtons[horseSelected].SetActive(false);
        buttonHeader[horseSelected].sprite = horseOwned;
        if (buyIcons[horseSelected]) buyIcons[horseSelected].SetActive(false);
        // Shows the spent amount as a negative currency popup that fades up.
        cashLerp.SetTargetText("-" + horseCosts[horseSelected].ToString("C0"));
        cashLerp.FadeUp();

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Horse ID", horseSelected);
        parameters.Add("Horse Cost", horseCosts[horseSelected]);
        RACING_AnalyticsController.LogAnalyticsEvent("Horse Purchased", parameters);
    }
    /// <summary>
    /// Forces horse 0 and stores it as the current horse even when the player can't afford it. If
    /// the balance covers the cost, it deducts it and marks the horse owned, updating only the bank
    /// label.
    /// </summary>
    public void FUERacer()
    {
        horseSelected = 0;
        PlayerPrefs.SetInt("HorseIndex", horseSelected);
        PlayerPrefs.SetString("CurrentHorseName", names[horseSelected]);

        if (PlayerPrefs.GetInt("BankAmount") < horseCosts[horseSelected])
        {
            return;
        }
        PlayerPrefs.SetInt("BankAmount", PlayerPrefs.GetInt("BankAmount") - horseCosts[horseSelected]);
        bankAmountText.text = PlayerPrefs.GetInt("BankAmount").ToString("C0");
        PlayerPrefs.SetInt("OwnHorse" + horseSelected, 1);

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Horse ID", horseSelected);
        parameters.Add("Horse Cost", horseCosts[horseSelected]);
        RACING_AnalyticsController.LogAnalyticsEvent("Horse Purchased", parameters);
    }

    /// <summary>
    /// Stores the choice in PlayerPrefs and SaveDataManager, copies this screen's skin index into
    /// that horse's save data, then loads RaceTrack. The names entry must already be a key in
    /// racerSaveData, or the dictionary indexer throws.
    /// </summary>
    public void SelectRacer () 
    {
        if (horseSelected < 0) return;
        Debug.Log("Attempting to pick horse " + horseSelected);
        PlayerPrefs.SetInt ("HorseIndex", horseSelected);
		PlayerPrefs.SetString ("CurrentHorseName", names [horseSelected]);
        SaveDataManager.instance.SetHorseName(names[horseSelected]);
        SaveDataManager.instance.racerSaveData[names[horseSelected]].skin = skinIndex[horseSelected];
		Application.LoadLevel ("RaceTrack");
	}

    /// <summary>
    /// Every click records the horse in horseSelected, even for owned horses that skip the camera
    /// move.
    /// </summary>
    public void LookAtHorse(int horse)
    {
        horseSelected = horse;
        if (PlayerPrefs.GetInt("OwnHorse" + horse) == 0)
        {
            horseCostText.text = horseCosts[horse].ToString("C0");
            selectorPanelAnim.Play("selector_up");
            StartCoroutine(LerpToHorse(horse));
        }
        else
        {
            trackSelect.OpenPanel();
        }
    }

    public void ResetCamera()
    {
        selectorPanelAnim.Play("selector_down");
        StartCoroutine(LerpToBase());
    }

	/// <summary>
	/// The move takes one second, with t equal to the elapsed seconds. Z is lerped linearly, but
	/// yaw uses sqrt(t), so the turn leads. At t = 0.25, z has covered 25% of the distance while
	/// yaw is already at 50%.
	/// </summary>
	IEnumerator LerpToHorse (int horse)
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		float startTime = Time.time;
		while(Time.time - startTime < 1)
		{
            // Horses 0 and 1 are viewed from +0.5 z at a yaw of -90. The others are viewed from
            // -0.5 z at a yaw of +90.
            if (horse < 2)
            {
                Camera.main.transform.position = new Vector3(startPos.x, startPos.y, Mathf.Lerp(startPos.z, horsePos[horse].position.z + 0.5f, (Time.time - startTime)));
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, Mathf.Lerp(0f, -90f, Mathf.Sqrt(Time.time-startTime)), 0f));
            }
            else
            {
                Camera.main.transform.position = new Vector3(startPos.x, startPos.y, Mathf.Lerp(startPos.z, horsePos[horse].position.z - 0.5f, (Time.time - startTime)));
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, Mathf.Lerp(0f, 90f, Mathf.Sqrt(Time.time - startTime)), 0f));
            }
            
			yield return wait;
		}

        // Snaps to the exact end pose, because the last frame of the loop stops short of t = 1.
        if (horse < 2)
        {
            Camera.main.transform.position = new Vector3(startPos.x, startPos.y, horsePos[horse].position.z + 0.5f);
            Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
        }
        else
        {
            Camera.main.transform.position = new Vector3(startPos.x, startPos.y, horsePos[horse].position.z - 0.5f);
            Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
        }
			statBoard.SetActive(true);
			if(PlayerPrefs.GetInt("OwnHorse" + horse) == 0)
			{
				startRaceButton.SetActive(false);
                buyHorseButton.SetActive(true);
			} else
			{
                startRaceButton.SetActive(true);
                buyHorseButton.SetActive(false);
			}

            winCountText.text = SaveDataManager.instance.racerSaveData[names[horse]].wins.ToString();
            placeCountText.text = SaveDataManager.instance.racerSaveData[names[horse]].places.ToString();
            showCountText.text = SaveDataManager.instance.racerSaveData[names[horse]].shows.ToString();
            
			// Hides every top-prize icon before showing only this horse's icon.
			for (int i = 0; i < buttons.Length; i++)
			{
				topPrizeIcons[i].SetActive(false);
			}
			topPrizeIcons[horse].SetActive(true);
		// horseSelected equals horse here because LookAtHorse set it before starting this
		// coroutine.
		nameHeader.text = names [horseSelected];
		
		yield return null;
	}

	/// <summary>
	/// Reverses LerpToHorse from the selected horse's pose. It reads horseSelected for the whole
	/// move, so the value is cleared only after the loop.
	/// </summary>
	IEnumerator LerpToBase ()
	{
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		float startTime = Time.time;
			statBoard.SetActive(false);
		while(Time.time - startTime < 1)
		{
            if(horseSelected < 2)
            {
                Camera.main.transform.position = new Vector3(startPos.x, startPos.y, Mathf.Lerp(horsePos[horseSelected].position.z + 0.5f, startPos.z, (Time.time - startTime)));
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, Mathf.Lerp(-90f, 0f, Mathf.Sqrt(Time.time - startTime)), 0f));
            }
            else
            {
                Camera.main.transform.position = new Vector3(startPos.x, startPos.y, Mathf.Lerp(horsePos[horseSelected].position.z - 0.5f, startPos.z, (Time.time - startTime)));
                Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, Mathf.Lerp(90f, 0f, Mathf.Sqrt(Time.time - startTime)), 0f));
            }
			yield return wait;
		}
        Camera.main.transform.position = startPos;
        Camera.main.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        // Re-enables every horse button and refreshes its header from the saved ownership flags.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(true);
            if (PlayerPrefs.GetInt("OwnHorse" + i) == 0)
            {
                buttonHeader[i].sprite = horseLocked;
                if (i == 2) buttonHeader[i].sprite = emptySprite;
            }
            else
            {
                buttonHeader[i].sprite = horseOwned;
            }
        }
        horseSelected = -1;
		yield return null;
	}
}
