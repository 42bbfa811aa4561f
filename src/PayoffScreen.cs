/*
 * Lists finishing places from the "ResultN" keys saved by CheckResult.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PayoffScreen : MonoBehaviour {
    public List<Text> places;
    // Use this for initialization
    void Start () {
        for (var i = 0; i < places.Count; i++)
        {
            // The stored racer indices are zero-based, so 1 is added. Racer 0 in first place shows
            // "1. 1".
            places[i].text = (i + 1) + ". " + (PlayerPrefs.GetInt("Result" + (i + 1)) + 1);
        }
    }

    public void NextRaceButtonPress()
    {
        Application.LoadLevel("RacerSelect");
    }
}
