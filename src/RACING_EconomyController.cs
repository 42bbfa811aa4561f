/*
 * Keeps the carrot currency and a three-hour free-carrot timer in PlayerPrefs. Awake keeps the
 * first instance, restores the timer from "LastCarrotTime" or starts it now, and on first run
 * seeds "Carrots" with startingAmount. Spending and gaining write currentCarrots straight back to
 * "Carrots" and ask RACING_CarrotTimer to refresh its labels. The bonus button grants bonusAmount,
 * restarts the timer, hides the button, sends a notification and logs an analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class RACING_EconomyController : MonoBehaviour {
	private static RACING_EconomyController _instance;
    private DateTime lastCarrot;
    private DateTime nextCarrot;
    public int currentCarrots;
    public int bonusAmount = 25;
    public int startingAmount = 25;
    public ParticleSystem bonusParticles;
    public ELANNotification carrotBonusNotification;

    public GameObject storePanel;
    public GameObject confirmationPanel;
    public Text confirmAmountText;

    public static RACING_EconomyController instance {
        get {return _instance;}
        set {_instance = value;}
    }

    void Awake() {
        // Later copies return here and leave the first as the shared instance.
        if (instance != null) {
            return;
        }
        instance = this;
        Debug.Log("Awake");
        if (!PlayerPrefs.HasKey("LastCarrotTime")) {
            Debug.Log("Keyless");
            lastCarrot = System.DateTime.UtcNow;
            nextCarrot = lastCarrot.AddHours(3);
            // Stored as the DateTime.ToBinary long in string form and read back with FromBinary
            // below.
            PlayerPrefs.SetString("LastCarrotTime", lastCarrot.ToBinary().ToString());
        }
        else {
            lastCarrot = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("LastCarrotTime")));
            nextCarrot = lastCarrot.AddHours(3);
        }
        // A missing "FirstCarrots" key alone also resets the balance to startingAmount.
        if (!PlayerPrefs.HasKey("Carrots") || !PlayerPrefs.HasKey("FirstCarrots")) {
            Debug.Log("Hard Setting Carrots");
            PlayerPrefs.SetInt("FirstCarrots", 0);
            PlayerPrefs.SetInt("Carrots", startingAmount);
        }
        currentCarrots = PlayerPrefs.GetInt("Carrots");
    }

    void Start() { 
        if (RACING_CarrotTimer.instance) {
            // Pushes the loaded total into the label without animation.
            RACING_CarrotTimer.instance.UpdateCarrotAmountText(currentCarrots);
        }
    }

    public void RegisterIOSNotifications() {
        
    }

    public string CarrotGetSecondsLeft() {
        TimeSpan temp = nextCarrot.Subtract(System.DateTime.UtcNow);
        // Once the due time has passed, nextCarrot moves to now and the recomputed span is a tiny
        // negative amount whose parts are all 0, giving "00:00". Later calls go negative again, so
        // "00:00" keeps returning until ResetCarrotTimer.
        if (temp.Hours < 0 || temp.Seconds < 0 || temp.Minutes < 0) {
            nextCarrot = System.DateTime.UtcNow;
            nextCarrot.AddHours(3);
            temp = nextCarrot.Subtract(System.DateTime.UtcNow);
        }
        string hours, sec, min;
        if (temp.Hours < 10) {
            hours = "0" + temp.Hours.ToString();
        } else {
            hours = temp.Hours.ToString();
        }
        if (temp.Minutes < 10) {
            min = "0" + temp.Minutes.ToString();
        } else {
            min = temp.Minutes.ToString();
        }
        if (temp.Seconds < 10) {
            sec = "0" + temp.Seconds.ToString();
        } else {
            sec = temp.Seconds.ToString();
        }
        // Under an hour the result is mm:ss, otherwise hh:mm:ss; 1 h 5 min 3 s gives "01:05:03"
        // and 4 min 9 s gives "04:09".
        if (temp.Hours > 0) {
            return hours + ":" + min + ":" + sec;
        }
        else {
            return min + ":" + sec;
        }
    }

    public bool SpendCarrots(int amount) {
        // An insufficient balance deducts nothing and opens the store panel if a
        // RACING_StoreController sits on this object.
        if (amount > currentCarrots) {
            if (gameObject.GetComponent<RACING_StoreController>() != null) {
                gameObject.GetComponent<RACING_StoreController>().storePanel.SetActive(true);
            }
            return false;
            
        }
        currentCarrots = Mathf.Max(0, currentCarrots - amount);
        Debug.Log("Pre Expenditure Carrots: " + PlayerPrefs.GetInt("Carrots"));
        PlayerPrefs.SetInt("Carrots", currentCarrots);
        Debug.Log("Post Expenditure Carrots: " + PlayerPrefs.GetInt("Carrots"));
        RACING_CarrotTimer.instance.UpdateCarrotAmountText();
        return true;
    }

    public void GainCarrots(int amount) {
        currentCarrots += amount;
        PlayerPrefs.SetInt("Carrots", currentCarrots);
        // In the "RacerSelect" scene the total counts up; elsewhere the main label jumps to the
        // new value.
        if (Application.loadedLevelName == "RacerSelect") {
            RACING_CarrotTimer.instance.UpdateCarrotAmountText();
        }
        else {
            RACING_CarrotTimer.instance.UpdateCarrotAmountText(PlayerPrefs.GetInt("Carrots"));
        }
    }

    public void ResetCarrotTimer() {
        lastCarrot = System.DateTime.UtcNow;
        nextCarrot = lastCarrot.AddHours(3);
        // Saved at once so the countdown survives a restart.
        PlayerPrefs.SetString("LastCarrotTime", lastCarrot.ToBinary().ToString());
    }

    public void BonusCarrotButton() {
        GainCarrots(bonusAmount);
        ResetCarrotTimer();
        RACING_CarrotTimer.instance.carrotButton.SetActive(false);
        carrotBonusNotification = new ELANNotification();
        carrotBonusNotification.message = "Free Carrots";
        carrotBonusNotification.title = "Free Carrots";
        carrotBonusNotification.repetition = 0;
        carrotBonusNotification.delay = 3;
        carrotBonusNotification.delayTypeTime = EnumTimeType.addMinute;
        carrotBonusNotification.useSound = true;
        carrotBonusNotification.useVibration = true;
        carrotBonusNotification.send();
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // The analytics event carries the granted amount.
        dict.Add("Amount", bonusAmount);
        
        RACING_AnalyticsController.LogAnalyticsEvent("Bonus Carrots", dict);
    }

    /// <summary>
    /// Swaps the store panel for the confirmation panel and shows the amount being confirmed.
    /// </summary>
    public void ShowConfirmationPanel(int amount) {
        storePanel.SetActive(false);
        confirmationPanel.SetActive(true);
        confirmAmountText.text = amount.ToString();
    }
}
