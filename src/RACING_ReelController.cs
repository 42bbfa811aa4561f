/*
 * Runs a five-reel slot strip that changes the followed racer's speed. StartRoll stores the
 * outcome and starts RollingReel. RollingReel spins the reels with a staggered start, lands each
 * one on a sprite chosen from the outcome, and locks them from left to right. It then scores the
 * run of matching symbols that starts at reel 0 and calls GoodRoll or BadRoll on the racer.
 * Separately, LerpToTargetSliderValue runs every frame from Start, turning that racer's run speed
 * into the static deltaResult and easing a payoff slider toward it; the two coroutines share
 * deltaResult and canSpawnParticles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class RACING_ReelController : MonoBehaviour
{
	/// <summary>
	/// Indexed by symbol number minus one, and each row's sequence is indexed by run length minus
	/// one, so a full five-reel match needs five sequence entries.
	/// </summary>
	public rollOdds[] rollTable;

	public Sprite[] goodRoll;
	public Sprite[] badRoll;
    public Sprite[] bonusRoll;

    public int goodRollProbability;
    public int badRollProbability;

    public bool inRoll;

    /// <summary>
    /// One flag per reel, set once that reel has begun its staggered spin.
    /// </summary>
    private bool[] rolling;

    /// <summary>
    /// Outcome per reel: 0 lands a bonus sprite, 1 to goodRoll.Length lands goodRoll[value - 1],
    /// and anything else lands a random bad sprite. Holds the caller's array reference, not a copy.
    /// </summary>
    public int[] results;

    public Transform[] reels;

    public bool inEnd;

    public Transform bonusPos;

    public Transform canvas;

    /// <summary>
    /// Length in seconds of the free spin; velocity is the per-frame drop in local y, and the
    /// landing phase moves at two thirds of it.
    /// </summary>
    public float duration = 1.5f;
    public float velocity = 30f;
    public float reelTimeOffset = 0.05f;

    int goodRollCount;

    RACING_Racer racerFollow;

    public Sprite[] sequenceImages;
    public GameObject[] sequenceObjects;
    public GameObject[] sequenceParticles;

    public GameObject[] sequencePrefabs;
    public GameObject[] particles = new GameObject[5];
    public GameObject bonusParticles;

    public int spinCount = 0;
    public bool isRollingReel = true;

    public Image[] comboGlows;
    public AudioSource reelSource;
    public AudioClip[] succesClips;
    public AudioClip bonusClip;
    public AudioClip winBoostSFX;

    public Color[] comboColors;

	/// <summary>
	/// Shaped speed value in 0..1, written each frame by the slider coroutine; RollingReel sets it
	/// to -1 after a roll.
	/// </summary>
	public static float deltaResult;
	float lastDeltaResult; 
	public float lastSetValue;

    public static float currentSliderResult;

	public bool ifSingleCombo = true;

	public float sliderLerpValue;

	/// <summary>
	/// Bottom of the mapped slider range: a racer at base speed maps here, and one at max speed
	/// maps to 1.
	/// </summary>
	public float sliderRestingPoint = 0.5f;

	public Slider deltaPayoffSlide;
    public float deadTimeToSliderReset;
	float lastRollTime; // time at which the last roll occurred

    private static RACING_ReelController _instance;
	bool canSpawnParticles = true;

	public static RACING_ReelController instance { get { return _instance; } set { _instance = value; } }

	public void Start()
	{
		instance = this;

        // Stopping by name first means that, if Start runs again, only one slider loop keeps
        // going.
        StopCoroutine("LerpToTargetSliderValue");

        StartCoroutine("LerpToTargetSliderValue");
	}

    public void ToggleRollingBehavior()
    {
        isRollingReel = !isRollingReel;
    }

    public void ToggleComboBehavior()
    {
        ifSingleCombo = !ifSingleCombo;
    }

    public void StartRoll( int[] outcome )
    {
        // A call during a roll does not queue a new roll. It only makes RollingReel leave its free
        // spin on the next frame, and the stored outcome stays the same.
        if (inRoll)
        {
            inEnd = true;
            return;
        }

        RACING_CameraSelector.instance.whipSFX.PlayOneShot(RACING_CameraSelector.instance.whipSFX.clip, 1f);
        spinCount++;

        // Only a match on the first two reels re-arms the slider coroutine's one-time particle
        // spawn.
        if( outcome[0] == outcome[1])
        {
           canSpawnParticles = true;
        }

        results = outcome;
        // Assumes five reels, so comboGlows and sequenceObjects need at least five entries.
        for (int i = 0; i < 5; i++)
        {
            comboGlows[i].gameObject.SetActive(false);
            sequenceObjects[i].SetActive(false);
        }

        StartCoroutine("RollingReel");
    }

	public IEnumerator LerpToTargetSliderValue()
	{
		// The racer is read once, so a later change of racerIndex is not followed by this
		// loop.
		racerFollow = RACING_CameraSelector.instance.Racer[RACING_CameraSelector.instance.racerIndex];
		float minSpeed = racerFollow.baseSpeed;
		float maxSpeed = racerFollow.maxSpeed;

		int lastComboTarget = 0, currComboTarget = 0;

		deltaPayoffSlide.value = 0f;

		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		while (true)
		{
			// Normalizes run speed between base and max, maps it into sliderRestingPoint..1, then
			// clamps. With a resting point of 0.5 and a speed midway, this gives 0.5 * 0.5 + 0.5 =
			// 0.75.
			float currentValue = Mathf.Max(0f, Mathf.Min(1f, (((racerFollow.runSpeed - minSpeed)) / (maxSpeed - minSpeed)) * (1f - sliderRestingPoint) + sliderRestingPoint));
			lastDeltaResult = deltaResult;
			// Smoothstep 3x^2 - 2x^3 keeps 0 and 1 fixed and raises middle values: 0.75 becomes
			// 0.5625 * 1.5 = 0.84375.
			deltaResult = currentValue * currentValue * (3 - 2 * (currentValue));

			currComboTarget = (int) ((deltaResult - sliderRestingPoint) * 10 * (1 - sliderRestingPoint));

			// Fires once per arming, on a frame where the value rose above the previous frame's
			// value.
			if( lastDeltaResult < deltaResult && deltaResult > 0.17f && canSpawnParticles == true)
			{
				// The prefab count is (deltaResult - resting point) * 10 * (1 - resting point),
				// truncated. With 0.84375 and a resting point of 0.5 that is 1.71875, so one
				// prefab; the maximum of 1 gives 2. Each index must exist in sequencePrefabs,
				// sequenceObjects and particles.
				for(int i = 0; i < (int)((deltaResult - sliderRestingPoint) * 10 * (1 - sliderRestingPoint)); i++)
				{
					GameObject newObject = Instantiate(sequencePrefabs[i]);
					newObject.transform.position = sequenceObjects[i].transform.position;
					newObject.transform.parent = canvas;
					particles[i] = newObject;
				}

				canSpawnParticles = false;
			}

			// A value within sliderLerpValue of the target leaves the slider still. Otherwise it
			// steps up by lerpUpSpeed times sliderLerpValue, or down by sliderLerpValue, so it
			// rises faster than it falls.
			if( currentSliderResult + sliderLerpValue < deltaResult)
			{
				currentSliderResult += lerpUpSpeed * sliderLerpValue;;
			}
			else if( currentSliderResult - sliderLerpValue > deltaResult)
			{
				currentSliderResult -= sliderLerpValue;
			}

			deltaPayoffSlide.value = currentSliderResult;

			yield return wait;
		}
	}

    public float lerpUpSpeed = 5f;

	public IEnumerator RollingReel()
	{
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        goodRollCount = 0;
        float startTime = lastRollTime = Time.time;
        bool bonusSpawned = false;

        inRoll = true;
        inEnd = false;

        // Created fresh for each roll, so every reel restarts its stagger from a stop.
        rolling = new bool[5];
        int[] sequenceCount = new int[5];

        while (Time.time - startTime < duration)
        {
            for (int i = 0; i < 5; i++)
            {
                if (!rolling[i])
                {
                    // Reel i starts once the elapsed fraction passes 0.12 * i. With 1.5 s, reel 1
                    // starts after 0.18 s and reel 4 after 0.72 s.
                    if ((Time.time - startTime) / duration > (0.12f * i))
                        rolling[i] = true;
                    else
                        continue;
                }

                // Below -150 a reel wraps to 150 with random good sprites on itself and both
                // children, so the free spin only shows good symbols.
                if (reels[i].transform.localPosition.y < -150)
                {
                    reels[i].transform.localPosition = new Vector3(0, 150, 0);
                    reels[i].GetComponent<Image>().sprite = goodRoll[Random.Range(0, goodRoll.Length)];
                    reels[i].GetChild(0).GetComponent<Image>().sprite = goodRoll[Random.Range(0, goodRoll.Length)];
                    reels[i].GetChild(1).GetComponent<Image>().sprite = goodRoll[Random.Range(0, goodRoll.Length)];
                }
                else
                {
                    reels[i].transform.localPosition = new Vector3(0, reels[i].transform.localPosition.y - velocity, 0);
                }
            }

            if (inEnd)
            {
                break;
            }

            yield return wait;
        }

        inEnd = true;

        bool[] complete = new bool[5];
        bool[] finalRoll = new bool[5];
        // Loops while reel 4 is off zero or no reel has locked. Because reels lock strictly left
        // to right, reel 4 resting after locking means all five have locked.
        while (reels[4].transform.localPosition.y != 0 || (!complete[0] && !complete[1] && !complete[2] && !complete[3] && !complete[4]))
        {
            for (int i = 0; i < 5; i++)
            {
                // The first wrap in this phase sets finalRoll and shows the reel's outcome sprite.
                // A reel that wraps again while it waits for its neighbour picks its sprite by the
                // same rule.
                if (reels[i].transform.localPosition.y < -150)
                {
                    reels[i].transform.localPosition = new Vector3(0, 150, 0);
                    finalRoll[i] = true;
                    if (results[i] == 0)
                    {
                        reels[i].GetComponent<Image>().sprite = bonusRoll[Random.Range(0, bonusRoll.Length)];

                        // Only one flying bonus icon is made per roll, however many reels show a
                        // bonus. It flies from that reel to bonusPos with the particles attached.
                        if (!bonusSpawned)
                        {
                            GameObject newSprite = new GameObject();
                            // Layer 5 is Unity's built-in UI layer.
                            newSprite.layer = 5;
                            newSprite.transform.parent = GameObject.Find("Canvas").transform;
                            newSprite.AddComponent<Image>();
                            newSprite.GetComponent<Image>().sprite = bonusRoll[Random.Range(0, bonusRoll.Length)];
                            newSprite.transform.position = reels[i].transform.position;
                            newSprite.AddComponent<BonusIconLerp>();
                            newSprite.GetComponent<BonusIconLerp>().startPos = newSprite.transform.position;
                            newSprite.GetComponent<BonusIconLerp>().StartLerp(bonusPos.position);


                            GameObject particleSys = Instantiate(bonusParticles) as GameObject;
                            reelSource.PlayOneShot(bonusClip);

                            particleSys.transform.parent = newSprite.transform;
                            particleSys.transform.localPosition = Vector3.zero;

                            bonusSpawned = true;
                        }
                    }
                    else if (results[i] > 0 && results[i] <= goodRoll.Length)
                    {
                        reels[i].GetComponent<Image>().sprite = goodRoll[results[i] - 1];
                    }
                    else
                    {
                        reels[i].GetComponent<Image>().sprite = badRoll[Random.Range(0, badRoll.Length)];
                    }
                }
                else
                {

                    // A reel locks only after its final wrap, when its y lies between -velocity
                    // and 20 and the reel to its left has locked; otherwise it keeps sliding.
                    if (!complete[i] && finalRoll[i] && reels[i].transform.localPosition.y < 20)
                    {
                        if (reels[i].localPosition.y > -velocity)
                        {
                            if (i == 0 || complete[i - 1])
                            {
                                reels[i].transform.localPosition = Vector3.zero;
                                complete[i] = true;
                                continue;
                            }
                        }
                    }

                    // Landing speed is two thirds of velocity, which is 20 per frame at the
                    // default of 30.
                    if (!complete[i])
                        reels[i].transform.localPosition -= Vector3.up * 2 * velocity / 3;
                }
            }
            yield return wait;
        }

        goodRollCount = 0;

        bool canCombo = true;

        float startSpeed = RACING_CameraSelector.instance.Racer[RACING_CameraSelector.instance.racerIndex].runSpeed;

        // At -1, the slider coroutine's next frame always sees a rise, so an armed particle spawn
        // can fire right after the roll.
        deltaResult = -1;

        // Symbol 5 on both of the first two reels is a penalty: it runs the mud event and BadRoll,
        // with no combo scoring.
        if (results[0] == 5 && results[1] == 5)
        {
            RACING_EventController.instance.MudSpatterEvent();

            RACING_CameraSelector.instance.Racer[RACING_CameraSelector.instance.racerIndex].BadRoll();

            inRoll = false;
            yield break;
        }

        // canCombo turns false at the first reel that does not extend the run, so only a run
        // starting at reel 0 scores, and goodRollCount equals its length. For {3,3,3,1,2} the
        // counts go 1, 2, 3, then reel 3 breaks the run and rollTable[2].sequence[2] is paid.
        for (int i = 0; i < 5; i++)
        {
            reels[i].transform.localPosition = Vector3.zero;

            if (results[i] <= goodRoll.Length && i > 0 && results[i] == results[i - 1])
            {
               if(canCombo == true){
               		goodRollCount += 1;
                    comboGlows[i].gameObject.SetActive(true);
                }
                sequenceCount[i] = goodRollCount;
            }
			// first roll match check
            else if( i == 0 && results[0] > 0 && results[0] <= goodRoll.Length && results[0] == results[1])
            {
				goodRollCount += 1;
                comboGlows[i].gameObject.SetActive(true);
            }
            else
            {
                if (goodRollCount > 0)
                {
                    // The boost comes from the roll table row for the matched symbol, clamped
                    // into table bounds, and the sequence entry at run length minus one.
                    RACING_CameraSelector.instance.Racer[RACING_CameraSelector.instance.racerIndex].GoodRoll(rollTable[Mathf.Min(rollTable.Length - 1, Mathf.Max(0, results[i - 1] - 1))].sequence[goodRollCount - 1]);

                    // Runs of 3 and 4 reels play succesClips[0] and succesClips[1].
                    if (goodRollCount > 2)
                    {
                        reelSource.PlayOneShot(succesClips[goodRollCount - 3]);
                        Debug.Log("---------------------> Playing a Combo of length " + goodRollCount + " at timestamp " + Time.time);
                    }
                }
                    
                
                goodRollCount = 0;
                canCombo = false;
                sequenceCount[i] = goodRollCount;
            }

            // A run that reaches the last reel is not broken above, so it is boosted here, once.
            if (goodRollCount > 0 && i == 4)
            {
                // A run still open at reel 4 began at reel 0, so it spans all five reels and reads
                // sequence[4].
                RACING_CameraSelector.instance.Racer[RACING_CameraSelector.instance.racerIndex].GoodRoll(rollTable[Mathf.Min(rollTable.Length - 1, Mathf.Max(0, results[i] - 1))].sequence[goodRollCount - 1]);
            }
            else
            {
                lastSetValue = RACING_CameraSelector.instance.Racer[RACING_CameraSelector.instance.racerIndex].runSpeed;
            }
        }

        // Only a full five-reel match gets here, and it plays succesClips[3].
        if( goodRollCount > 4)
        {
            reelSource.PlayOneShot(succesClips[goodRollCount - 2]);
            Debug.Log("---------------------> Playing a Combo of length " + goodRollCount + " at timestamp " + Time.time);
        }

        // Clearing inRoll lets the next StartRoll begin a new roll instead of cutting this one
        // short.
        inRoll = false;

        yield return null;
    }
}
