/*
 * Shows the carrot countdown and the carrot total. Start takes over the shared instance, stopping
 * the previous instance's count animation, and makes sure an economy controller exists. It then
 * polls that controller's countdown once a second, showing the claim button at "00:00", and
 * animates the total one carrot at a time toward the saved "Carrots" value.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class RACING_CarrotTimer : MonoBehaviour {
    public Text carrotTime;
    public Text carrotAmount;
    public Text secondaryCarrotAmount;
    public GameObject carrotButton;

    private static RACING_CarrotTimer _instance;

    public static RACING_CarrotTimer instance {
        get { return _instance; }
        set { _instance = value; }
    }

    private void Start () {
        if (instance != null) {
            instance.StopCoroutine("LerpUpdateCarrotAmountText");
        }
        instance = this;
        // AddComponent runs the new controller's Awake immediately, so its instance is ready for
        // the call below.
        if (RACING_EconomyController.instance == null) {
            gameObject.AddComponent<RACING_EconomyController>();
        }
        carrotTime.text = RACING_EconomyController.instance.CarrotGetSecondsLeft();
        if (carrotTime.text == "00:00") {
            carrotButton.SetActive(true);  
        }
        StartCoroutine(EvaluateTimer());
        // Unlike the check above, this also hides the button when time remains; the polling loop
        // only ever shows it.
        carrotButton.SetActive(carrotTime.text == "00:00");
        // Seeding the labels with the saved total makes the following count animation start and end
        // on the same value.
        carrotAmount.text = PlayerPrefs.GetInt("Carrots").ToString();
        secondaryCarrotAmount.text = carrotAmount.text;
        UpdateCarrotAmountText();
    }

    private IEnumerator EvaluateTimer() {
        WaitForSeconds wait = new WaitForSeconds(1);
        while (true) {
            carrotTime.text = RACING_EconomyController.instance.CarrotGetSecondsLeft();
            if (carrotTime.text == "00:00") {
                carrotButton.SetActive(true);
            }
            yield return wait;
        }
    }

    /// <summary>
    /// Sets only the main label, in one step and without animation.
    /// </summary>
    public void UpdateCarrotAmountText(int amount) {
        carrotAmount.text = amount.ToString();
    }
    public void UpdateCarrotAmountText() {
        // Restarting by name keeps only one count animation running.
        StopCoroutine("LerpUpdateCarrotAmountText");
        StartCoroutine("LerpUpdateCarrotAmountText");
    }

    public IEnumerator LerpUpdateCarrotAmountText() {
        // Convert.ToInt32 throws if the label does not hold a plain integer.
        int startingCarrotAmount = System.Convert.ToInt32(carrotAmount.text);
        int targetAmount = PlayerPrefs.GetInt("Carrots");
        // One carrot per step, so going from 25 to 50 takes 25 steps of at least 0.01 s each.
        WaitForSeconds wait = new WaitForSeconds(.01f);
        if (startingCarrotAmount > targetAmount) {
            while (startingCarrotAmount > targetAmount) {
                startingCarrotAmount--;
                carrotAmount.text = startingCarrotAmount.ToString();
                secondaryCarrotAmount.text = startingCarrotAmount.ToString();
                yield return wait;
            }
        }
        else if (startingCarrotAmount < targetAmount) {
            while (startingCarrotAmount < targetAmount) {
                startingCarrotAmount++;
                carrotAmount.text = startingCarrotAmount.ToString();
                secondaryCarrotAmount.text = startingCarrotAmount.ToString();
                yield return wait;
            }
        }
        yield return null;
    }

}
