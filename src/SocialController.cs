/*
 * Signs the local user in to the platform's social service in Awake. On success it loads the
 * achievement list, logs how many were found, then reports the ID "Achievement01" at 100 percent
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class SocialController : MonoBehaviour
{

    private static SocialController _instance;
    public static SocialController instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    // Use this for initialization
    void Awake()
    {
        // No lazy creation here: instance stays null until this object's Awake runs.
        instance = this;
        Social.localUser.Authenticate(ProcessAuthentication);
    }

    void ProcessAuthentication(bool success)
    {
        if (success)
        {
            Debug.Log("Authenticated, checking achievements");
            // Request loaded achievements, and register a callback for processing them
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
            Debug.Log("Failed to authenticate");
    }

    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        if (achievements.Length == 0)
            Debug.Log("Error: no achievements found");
        else
            Debug.Log("Got " + achievements.Length + " achievements");

        // Progress is reported whatever the loaded count was, even zero. The callback only logs
        // the result.
        Social.ReportProgress("Achievement01", 100.0, result => {
            if (result)
                Debug.Log("Successfully reported achievement progress");
            else
                Debug.Log("Failed to report achievement");
        });

    }


}
