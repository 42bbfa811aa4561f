/*
 * In Start, chooses and shows one race track. It reads the horse and track indexes from
 * PlayerPrefs, and missing keys read as 0. Horse indexes 0 to 3 pick a per-horse table, which maps
 * the track index to a slot in allTracks, scoreBoards and preRaceTitles.
 */
using UnityEngine;
using UnityEngine.UI; 

public class TrackMaker : MonoBehaviour
{
    public GameObject[] scoreBoards;
    public GameObject[] allTracks;
    public int[] horse1RaceTracks, horse2RaceTracks, horse3RaceTracks, horse4RaceTracks;
    public int whichTrack;
    public int whichRace;
    public int horseIndex, trackIndex;
    public RACING_GUIController guiController;

    public void Start()
    {
        horseIndex = PlayerPrefs.GetInt("HorseIndex");
        trackIndex = PlayerPrefs.GetInt("TrackIndex");
        if (horseIndex == 0)
        {
            // For example, horseIndex 1 with trackIndex 2 uses horse2RaceTracks[2]. Any horse
            // index outside 0 to 3 leaves whichTrack at its inspector value.
            whichTrack = horse1RaceTracks[trackIndex];
        }
        if (horseIndex == 1)
        {
            whichTrack = horse2RaceTracks[trackIndex];
        }
        if (horseIndex == 2)
        {
            whichTrack = horse3RaceTracks[trackIndex];
        }
        if (horseIndex == 3)
        {
            whichTrack = horse4RaceTracks[trackIndex];
        }
        Debug.Log("which track " + whichTrack);
        SetTrack();
    }

    /// <summary>
    /// Activates the track and scoreboard for whichTrack and shows its pre-race title.
    /// </summary>
    public void SetTrack()
    {
        allTracks[whichTrack].SetActive(true);
        scoreBoards[whichTrack].SetActive(true);
        guiController.raceHeader.sprite = guiController.preRaceTitles[whichTrack];
	}
}
