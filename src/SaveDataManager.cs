/*
 * Keeps per-horse save data in PlayerPrefs, exposed through a singleton that survives scene loads.
 * Awake rewrites the horse name list, seeds a default carrot count once and builds racerSaveData.
 * It creates one RacerDataObject per name, and each of these loads its own keys. SaveHorses writes
 * the objects back. SaveTrackTime keeps the best time for each track index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SaveDataManager : MonoBehaviour
{
    private static SaveDataManager _instance;
    public static SaveDataManager instance
    {
        get
        {
            // If no instance exists yet, it builds a new GameObject with the component. Awake runs
            // inside AddComponent, so the new object also sets itself as the instance and persists
            // across scenes.
            if(_instance == null)
            {
                GameObject g = new GameObject();
                g.name = "Save Data Manager";
                g.AddComponent<SaveDataManager>();
                _instance = g.GetComponent<SaveDataManager>();
            }
            return _instance;
        }

        set { _instance = value; }
    }

    public string currentHorseName { get; private set; }
    string[] horseNames;
    public Dictionary<string, RacerDataObject> racerSaveData;

    void Awake()
    {
        instance = this;
        currentHorseName = "SNICKERDOODLE";
        // The name list is rewritten on every launch, so the stored list always matches this
        // string.
        PlayerPrefs.SetString("HorseNames", "SNICKERDOODLE,GOLDENFOOT,LIGHTNING,ROSIE,BOTTLE ROCKET,RICHARD MUFFIN,TEXAS RANGER,TROTTY SPOT");
        if(!PlayerPrefs.HasKey("Carrots"))
        {
            PlayerPrefs.SetInt("Carrots", 50);
        }
        DontDestroyOnLoad(gameObject);
        LoadHorses();
    }

    public void SetHorseName(string name)
    {
        currentHorseName = name;
    }

    void LoadHorses()
    {
        // Splitting on commas gives one racer key per name.
        horseNames = PlayerPrefs.GetString("HorseNames").Split(new char[] { ',' });
        racerSaveData = new Dictionary<string, RacerDataObject>();
        for (int i = 0; i < horseNames.Length; i++)
        {
            // Duplicate names are skipped because the dictionary allows only one entry per key.
            if (racerSaveData.ContainsKey(horseNames[i]))
                continue;
            RacerDataObject r = new RacerDataObject();
            r.LoadRacerData(horseNames[i]);
            racerSaveData.Add(horseNames[i], r);
        }
    }

    /// <summary>
    /// Walks horseNames by position up to the dictionary's count and saves each racer under its
    /// name.
    /// </summary>
    public void SaveHorses()
    {
        for(int i = 0; i < racerSaveData.Count; i++)
        {
            racerSaveData[horseNames[i]].SaveRacerData();
        }
    }

    public void SaveTrackTime(int trackIndex, float time)
    {
        // Lower is better. Key "2BestTime" for track 2 holding 61.5 is replaced by 60.2 but not by
        // 63.0. A track with no stored time always saves.
        if(!PlayerPrefs.HasKey(trackIndex + "BestTime") || time < PlayerPrefs.GetFloat(trackIndex + "BestTime"))
        {
            PlayerPrefs.SetFloat(trackIndex + "BestTime", time);
        }
    }
}

/// <summary>
/// One racer's stats and record, stored in PlayerPrefs under keys made from the racer's name plus a
/// field suffix.
/// </summary>
public class RacerDataObject
{
    public float baseSpeed, maxSpeed, falloff, goodRoll, badRoll;
    public int age, totalEarnings, wins, places, shows, skin;
    public string name;

    public void LoadRacerData (string racerName)
    {
        name = racerName;
        // A key equal to the bare name means the data has been saved before. SaveRacerData writes
        // that key.
        if(!PlayerPrefs.HasKey(name))
        {
            // First-time racers get zero counts and the default speed and roll values.
            age = 0; wins = 0; places = 0; shows = 0; skin = 0; totalEarnings = 0;
            baseSpeed = 26f; maxSpeed = 28f; falloff = 0.001f; goodRoll = 0.7f; badRoll = 0.4f;
        }
        else
        {
            age = PlayerPrefs.GetInt(racerName + "Age");
            totalEarnings = PlayerPrefs.GetInt(racerName + "TotalEarnings");
            wins = PlayerPrefs.GetInt(racerName + "Wins");
            places = PlayerPrefs.GetInt(racerName + "Places");
            shows = PlayerPrefs.GetInt(racerName + "Shows");
            skin = PlayerPrefs.GetInt(racerName + "Skin");
            baseSpeed = PlayerPrefs.GetFloat(racerName + "BaseSpeed");
            maxSpeed = PlayerPrefs.GetFloat(racerName + "MaxSpeed");
            falloff = PlayerPrefs.GetFloat(racerName + "Falloff");
            goodRoll = PlayerPrefs.GetFloat(racerName + "GoodRoll");
            badRoll = PlayerPrefs.GetFloat(racerName + "BadRoll");
        }
    }

    public void SaveRacerData()
    {
        PlayerPrefs.SetString(name, name);
        PlayerPrefs.SetInt(name + "Age", age);
        PlayerPrefs.SetInt(name + "TotalEarnings", totalEarnings);
        PlayerPrefs.SetInt(name + "Wins", wins);
        PlayerPrefs.SetInt(name + "Places", places);
        PlayerPrefs.SetInt(name + "Shows", shows);
        PlayerPrefs.SetInt(name + "Skin", skin);
        PlayerPrefs.SetFloat(name + "BaseSpeed", baseSpeed);
        PlayerPrefs.SetFloat(name + "MaxSpeed", maxSpeed);
        PlayerPrefs.SetFloat(name + "Falloff", falloff);
        PlayerPrefs.SetFloat(name + "GoodRoll", goodRoll);
        PlayerPrefs.SetFloat(name + "BadRoll", badRoll);
    }
}
