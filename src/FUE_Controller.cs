/*
 * Drives a chain of first-use panels. Start shows panel 0 unless the EstablishedUser pref is
 * already 2 or more, and each NextPanel(n) call then hides panel n-1 and shows panel n. On the
 * RaceTrack scene it pauses and resumes play through Time.timeScale. Elsewhere, panel 1 also buys
 * horse 0 through racerSelect. Passing 99 hides the last panel and stores EstablishedUser as 2, so
 * Start skips the chain on later runs.
 */
using UnityEngine;

public class FUE_Controller : MonoBehaviour {
	public GameObject[] fuePanels;
	public int fueIndex;
	public AudioSource clickSFX;
	private static FUE_Controller _instance;
	public static FUE_Controller instance
	{
		get { return _instance; }
		set { _instance = value; }
	}

	public RacerSelectScreen racerSelect;
	public GameObject splashScreen;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	public void Start () {
		if(!PlayerPrefs.HasKey("EstablishedUser") || PlayerPrefs.GetInt("EstablishedUser") < 2)
		{
			NextPanel(0);
		}
	}

	public void NextPanel(int which)
	{
		PlayAudioSFX();
		// 99 is left out here because it names no panel; the end branch below hides the last one
		// instead.
		if(which > 0 && which != 99) fuePanels[which - 1].SetActive(false);
		if(which == 0 && Application.loadedLevelName == "RaceTrack") Time.timeScale = 0;
		if(which == 1)
		{
			if(Application.loadedLevelName != "RaceTrack")
			{
				SetTimeScale(1);
				AutoBuyHorse();
			}
			else
			{
				SetTimeScale(0);
				PlayerPrefs.SetInt("MudSpatterFUE", 1);
			}
		}
		// On RaceTrack, 3 hides panel 3 rather than showing it, and 4 re-shows panel 3 (hidden
		// just above) in place of panel 4.
		if(which == 3 && Application.loadedLevelName == "RaceTrack")
		{
			fuePanels[which].SetActive(false);
			SetTimeScale(1);
		}
		else if(which == 4 && Application.loadedLevelName == "RaceTrack")
		{
			fuePanels[3].SetActive(true);
			SetTimeScale(0);
		}
		else if(which == 99) //End
		{
			SetTimeScale(1);
			fuePanels[fuePanels.Length - 1].SetActive(false);
			PlayerPrefs.SetInt("EstablishedUser", 2);
		}
		else fuePanels[which].SetActive(true);
	}

	public void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public void AutoBuyHorse()
	{
		racerSelect.horseSelected = 0;
		racerSelect.BuyHorse();
	}

	public void PlayAudioSFX()
	{
		if(clickSFX)clickSFX.Play();
	}

	public void TimeOutSplash()
	{
		Invoke("DoSplash", 1f);
	}

	public void DoSplash()
	{
		splashScreen.SetActive(true);
	}
}
