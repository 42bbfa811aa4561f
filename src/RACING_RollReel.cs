/*
 * Spins a single reel image on its own. StartRoll stores the outcome and starts RollingReel, which
 * drops the reel each frame and, on each wrap, puts random racer sprites on the two child images
 * until rollTime passes or ForceEnd is called. It then hands over to EndRoll, which wraps once
 * more onto the outcome sprite and snaps the reel to rest. For a bonus outcome, EndRoll also
 * raises the betting bonus pool. Outcome -2 means bonus, -1 means good, and any other value
 * indexes badRoll.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class RACING_RollReel : MonoBehaviour
{
    public bool inRoll;

    bool inEnd;
    bool finalRoll;
    bool complete; // completed the roll?
    bool hitEndOfCoroutine;

    /// <summary>
    /// -2 means bonus, -1 means good, and anything else is an index that must lie within badRoll.
    /// </summary>
    public int result;
    int resultIndex;

    public Sprite[] goodRoll;
    public Sprite[] badRoll;
    public Sprite[] bonusRoll;

    bool rollWell = false;

    public Transform bonusPos;

    Image childOne, childTwo;

    /// <summary>
    /// Per-frame drop in local y. EndRoll sets it to 15 and nothing here resets it, so later rolls
    /// spin at 15 instead of 20.
    /// </summary>
    float velocity = 20f;
    public float rollTime = 3f;

    void Start()
    {
        childOne = transform.GetChild(0).GetComponent<Image>();
        childTwo = transform.GetChild(1).GetComponent<Image>();
    }

    /// <summary>
    /// Ends the free spin on the next frame check, leaving rollTime for the next roll.
    /// </summary>
    public void ForceEnd()
    {
        inEnd = true;
    }

    /// <summary>
    /// Shows the outcome sprite at once, with no animation and no bonus payout.
    /// </summary>
    public void JumpResult(int outcome)
    {
        result = outcome;

        if (result == -2)
        {
            gameObject.GetComponent<Image>().sprite = bonusRoll[0];
        }
        else if (result == -1)
        {
            gameObject.GetComponent<Image>().sprite = goodRoll[0];
        }
        else
        {
            gameObject.GetComponent<Image>().sprite = badRoll[result];
        }
    }

    public void StartRoll(int outcome)
    {
        if (!gameObject.active)
            return;

        result = outcome;
        StartCoroutine("RollingReel");
    }

    public IEnumerator RollingReel()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        float startTime = Time.time;

        inEnd = false;

        inRoll = true;

        int ifPositive = Random.Range(0, 3);

        while (!inEnd && Time.time - startTime < rollTime)
        {
            if (transform.localPosition.y < -150)
            {
                if (!inEnd)
                    transform.localPosition = new Vector3(0, 150, 0);

                // Child sprites come from badRoll indexed by racer, skipping the followed racer by
                // stepping to the next index. With four racers and racerIndex 2, a draw of 2 shows
                // 3, so badRoll needs one entry per racer.
                int randomValueOne = Random.Range(0, RACING_CameraSelector.instance.Racer.Length);
                if (randomValueOne == RACING_CameraSelector.instance.racerIndex)
                {
                    randomValueOne++;
                    randomValueOne %= RACING_CameraSelector.instance.Racer.Length;
                }
                childOne.sprite = badRoll[randomValueOne];

                int randomValuetwo = Random.Range(0, RACING_CameraSelector.instance.Racer.Length);
                if (randomValuetwo == RACING_CameraSelector.instance.racerIndex)
                {
                    randomValuetwo++;
                    randomValuetwo %= RACING_CameraSelector.instance.Racer.Length;
                }
                childTwo.sprite = badRoll[randomValuetwo];
            }
            else
            {
                transform.localPosition = new Vector3(0, transform.localPosition.y - velocity, 0);
            }
            yield return wait;
        }

        inEnd = true;
        StartCoroutine("EndRoll");

        yield return null;
    }

    public IEnumerator EndRoll()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        StopCoroutine("RollingReel");

        velocity = 15f;

        finalRoll = false;
        complete = false;
        rollWell = false;

        hitEndOfCoroutine = false;

        // 0, 1 or 2, which later sets the bonus to 50, 100 or 150.
        int ifPositive = Random.Range(0, 3);

        // The first wrap here shows the outcome. From 150 the reel falls 15 per frame and locks at
        // 15, which is below 20, so it wraps only once and a bonus icon is spawned at most once
        // per landing.
        while (transform.localPosition.y != 0 || !complete)
        {
            if (transform.localPosition.y < -150)
            {
                transform.localPosition = new Vector3(0, 150, 0);
                finalRoll = true;
                if (result == -2)
                {
                    rollWell = true;
                    gameObject.GetComponent<Image>().sprite = bonusRoll[Random.Range(0, bonusRoll.Length)];

                    GameObject newSprite = new GameObject();
                    newSprite.layer = 5;
                    newSprite.transform.parent = GameObject.Find("Canvas").transform;
                    newSprite.AddComponent<Image>();
                    newSprite.GetComponent<Image>().sprite = bonusRoll[0];
                    newSprite.AddComponent<BonusIconLerp>();
                    // The icon starts 100 units below this reel and flies to bonusPos.
                    newSprite.GetComponent<BonusIconLerp>().startPos = transform.position - Vector3.up * 100;
                    newSprite.GetComponent<BonusIconLerp>().StartLerp(bonusPos.position);
                }
                else if (result == -1)
                {
                    gameObject.GetComponent<Image>().sprite = goodRoll[0];
                }
                else
                {
                    gameObject.GetComponent<Image>().sprite = badRoll[result];
                }
            }
            else
            {
                if (finalRoll && transform.localPosition.y < 20)
                {
                    transform.localPosition = Vector3.zero;
                    complete = true;
                    break;
                }

                transform.localPosition = new Vector3(0, transform.localPosition.y - velocity, 0);
            }
            yield return wait;
        }

        hitEndOfCoroutine = true;

        inRoll = false;

        // Adds 50 + 50 * ifPositive to bonusPool on the RACING_BettingLogic of the object named
        // Horses, then shows the new total.
        if (rollWell)
        {
            RACING_BettingLogic bet = GameObject.Find("Horses").GetComponent<RACING_BettingLogic>();

            int newPool = bet.bonusPool += (50 + 50 * ifPositive);
            GameObject.Find("Horses").GetComponent<RACING_BettingLogic>().SetPotGUI(newPool);
        }

        yield return null;
    }
}
