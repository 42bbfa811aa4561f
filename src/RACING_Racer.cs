/*
 * Moves one racer along an AirplanePath by writing path.speed and keeps the Animator playback
 * speed in step with it. Start picks a random idle pose and speed and, for the player's racer,
 * swaps the horse material. Go runs AccelerateToMaxSpeed, which ramps the speed up in two phases
 * and then starts ChangeSpeedAtInterval for AI racers and SpeedDecay for every racer. WhipRacer
 * produces reel results from the odds table and passes them to the reel controller. GoodRoll and
 * BadRoll push the speed up or down, and SpeedDecay eases it back toward baseSpeed. ResetPath
 * stops every coroutine and puts the racer back at the start of its curve.
 */
using UnityEngine;
using System.Collections;

public class RACING_Racer : MonoBehaviour
{
    public bool isHorseRacing = false;

    public Transform parentNode;

    public float runSpeed;

    public float baseSpeed;

    public float maxSpeed;

    public float speedDecayFactor;

    public float whipSymbolValueFactor;

    public float bonusSymbolValueFactor;

    public float badSymbolValueFactor;

    public float [] sequentialSymbolMultiplier;

    private float racerScale = 1.4f;
    
    public Animator controller;

    public Animator jockeyController;

    public float animationSpeed = 1.35f;

    /// <summary>
    /// Seconds between AI speed changes; after the first change it is re-rolled between 1.8 and
    /// 2.2.
    /// </summary>
    public float speedChangeFrequency = 2f;
    
    public AirplanePath path;
    
    public float bottomDelta = -1.8f;

    public float topDelta = 1.8f;

    public float baseVariability = 0.8f;

    /// <summary>
    /// ResetPath sets this to false, and WhipRacer does nothing while it is false.
    /// </summary>
    private bool canWhip = true;

    public Animation animation;

    private static int _bonusPool = 0;

    public static int bonusPool
    {
        get { return _bonusPool; }
        // Static, so it is shared by every racer. A value above 4 makes the bonus button fully
        // opaque, 0 sets it to 70% alpha, and 1 to 4 leave the colour as it is.
        // RACING_CameraSelector.instance must exist whenever this is set.
        set
        {
            if(value > 4)
                RACING_CameraSelector.instance.bonusButton.GetComponent<UnityEngine.UI.Image>().color = Color.white;
            else if(value == 0)
                RACING_CameraSelector.instance.bonusButton.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.7f);

            _bonusPool = value;
        }
    }

    public WhipFeedbackLerp whipFeedbackLerp;

    public bool isActiveRacer;

    public bool rollReels = true;

    public bool isRadial = true;

    public bool canRoll = false;

    public ParticleSystem dust;

    public Transform reelRoot;

    public int _whipCount;

    public UnityEngine.UI.Text whipText;

    public int whipCount;

    public GameObject hoofprintDecal;

    public float playerHealth = 100;

    public UnityEngine.UI.Text whipButtonText;

    public int racerIndex;

    public ParticleSystem positiveFeedbackParticle;

    public GameObject boostFX;

    private GameObject thisBoostFX;

    public Transform boostFXtransform;

    public Material[] horseMaterials;

    public SkinnedMeshRenderer horseMesh;

    public static bool crashUsed = false;

    public ParticleSystem crashEventParticle;

    void Awake()
    {

    }

    void Start()
    {

        //MESH SWAP BETWEEN HORSES.

        if(racerIndex == RACING_CameraSelector.instance.racerIndex)
        {
            if(SaveDataManager.instance.currentHorseName != null && SaveDataManager.instance.currentHorseName != string.Empty)
                horseMesh.material = horseMaterials[PlayerPrefs.GetInt("HorseIndex")];             
        }

        parentNode.localScale = Vector3.one * racerScale;

        // Overrides the inspector value with the first ParticleSystem found in the children; it
        // stays hidden until the first acceleration phase ends.
        dust = GetComponentInChildren<ParticleSystem>();

        dust.gameObject.SetActive(false);

        // Used as a random normalized start time so the racers' idle loops are out of step.
        float offset = Random.Range(0.0f, 1.0f);

        controller.SetBool("ScoreboardIdle", false);

        jockeyController.SetBool("ScoreboardIdle", false);
        
        // The integer Range excludes its upper bound, so this yields 0, 1 or 2.
        switch(Random.Range(0, 3))
        {
            case 0:
                controller.Play("Idle01", -1, offset);
                jockeyController.Play("Idle01", -1, offset);
                break;
            case 1:
                controller.Play("Idle02", -1, offset);
                jockeyController.Play("Idle02", -1, offset);
                break;
			case 2:
				controller.Play("Horse_Trot", -1, offset);
                jockeyController.Play("Horse_Trot", -1, offset);
                break;
            default:
                break;
        }

        

        Debug.Log("Hitting Animation Controls");

        int randomDirection = Random.Range(0, 2);

        controller.SetInteger("Direction", randomDirection);
        jockeyController.SetInteger("Direction", randomDirection);

        float rand = Random.Range(0.7f, 1f);

        controller.speed = rand;
        jockeyController.speed = rand;

        if(isHorseRacing)
            StartHorseRacing();

        // The racer stands still until Go. runSpeed starts at baseSpeed because SetNewSpeed
        // ignores every call while runSpeed is 0.
        path.speed = 0;

        whipCount = 10;

        runSpeed = baseSpeed;

        whipButtonText.text = "WHIPS: " + whipCount;
    }

    public void StartHorseRacing()
    {
        

        if(animation == null)
        {
            return;
        }

        float offset = Random.Range(0.0f, 1.0f);

        switch(Random.Range(0, 2))
        {
            case 0:
                controller.Play("Idle01", -1, offset);
                jockeyController.Play("Idle01", -1, offset);
                break;
            case 1:
                controller.Play("Idle02", -1, offset);
                jockeyController.Play("Idle02", -1, offset);
                break;
            case 2:
                controller.Play("Horse_Trot", -1, offset);
                jockeyController.Play("Jockey_Trot", -1, offset);
                break;
            default:
                break;
        }

        // Replaces the inspector value with the Resources asset that SpawnHoofPrints instantiates.
        hoofprintDecal = (GameObject) Resources.Load("HoofprintDecal");
    }

    public void SetActiveRacer(bool isActive)
    {
        isActiveRacer = isActive;
    }

    public void ResetPath()
    {
        canWhip = false;
        dust.gameObject.SetActive(false);
        path.speed = 0;
        path.Index = 0;
        path.time = 0;
        // Places the plane at t = 0 on the path's Bezier curve.
        path.plane.position = AirplanePath.CalculateBezierPoint(0, path.p0, path.p1, path.p2, path.p3);

        // StopCoroutine with a fresh enumerator does not stop an already running instance, so
        // every coroutine of the last Go (speed changes, decay) is stopped; Go starts them again.
        StopCoroutine(PeriodicallySpawnHoofprints());
        StopAllCoroutines();

        float offset = Random.Range(0.0f, 1.0f);

        switch(Random.Range(0, 3))
        {
            case 0:
                controller.Play("Idle01", -1, offset);
                jockeyController.Play("Idle01", -1, offset);
                break;
            case 1:
                controller.Play("Idle02", -1, offset);
                jockeyController.Play("Idle02", -1, offset);
                break;
            case 2:
                controller.Play("Horse_Trot", -1, offset);
                jockeyController.Play("Horse_Trot", -1, offset);
                break;
            default:
                break;
        }

        int randomDirection = Random.Range(0, 2);

        controller.SetInteger("Direction", randomDirection);
        jockeyController.SetInteger("Direction", randomDirection);

        float rand = Random.Range(0.6f, 1f);

        controller.speed = rand;
        jockeyController.speed = rand;
    }

    public void PausePath()
    {
        path.speed = 0;
    }

    public void Go()
    {
        // The path starts at runSpeed at once, and AccelerateToMaxSpeed then overwrites it every
        // frame, using the runSpeed held at this moment as its target.
        path.speed = runSpeed;
        controller.SetTrigger("StartRace");
        jockeyController.SetTrigger("StartRace");

        StartCoroutine(AccelerateToMaxSpeed(runSpeed, 0.5f));
    }

    IEnumerator ChangeSpeedAtInterval()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Debug.Log("Index " + racerIndex + " checking in!");

        // The first speed change happens at once. After that, the loop checks at the end of each
        // frame and changes speed about every two seconds until raceDone is set.
        float lastChange = Time.time;

        SetNewSpeed();

        while(!RACING_EventController.instance.raceDone)
        {
            if(Time.time - lastChange > speedChangeFrequency)
            {
                SetNewSpeed();
                lastChange = Time.time;
                speedChangeFrequency = Random.Range(1.8f, 2.2f);
            }

            yield return wait;
        }

        yield break;
    }

    public void GoodRoll(int goodRolls)
    {
        // Example: speed 10, two good rolls, factor 1, base 8, max 15 gives 10 + 4 = 14, clamped
        // into [8, 15], so 14. If maxSpeed is below baseSpeed, the result is baseSpeed.
        SetNewSpeed(Mathf.Max(baseSpeed, Mathf.Min(path.speed + 2 * goodRolls * whipSymbolValueFactor, maxSpeed)));

        // Records runSpeed, which is the new speed unless SetNewSpeed skipped the change because
        // runSpeed was 0.
        RACING_ReelController.instance.lastSetValue = runSpeed;
    }

    public void BadRoll()
    {
        // Subtracts the whole base-to-max range, never below the 30% of base a racer starts
        // from, so the speed stays positive; SpeedDecay then pulls it back toward base.
        SetNewSpeed(Mathf.Max(0.3f * baseSpeed, path.speed + (baseSpeed - maxSpeed)));

        RACING_ReelController.instance.lastSetValue = runSpeed;
    }

    public void WhipRacer()
    {
        if(RACING_ReelController.instance.inRoll || !canWhip)
            return;

        if(whipCount > 0 && !RACING_ReelController.instance.inRoll)
        {
            // Needs one of the two meters to exist with an amount strictly greater than its whip
            // cost; whipCount is checked but not decremented here.
            if(RadialFillMeter.instance != null && RadialFillMeter.instance.fillAmount > RadialFillMeter.instance.whipCost ||
               DialFillMeter.instance != null && DialFillMeter.instance.bankAmount > DialFillMeter.instance.whipCost)
            {
                int [] rollResult = RACING_CreateOddsTable.instance.GenerateResult();

                int goodRolls = 0;

                bool bonusUsed = false;

                // True with a chance of bonusPercent in 100.
                bool bonusRoll = Random.Range(0,100) < RACING_CreateOddsTable.instance.bonusPercent;

                // Scripted results apply only before the final stretch and while JuicedRace is
                // absent. With FirstTurn set and FUESpin absent, a one-time roll with a forced
                // bonus runs and FUESpin marks it as done. With both keys absent, a roll without a
                // bonus runs. Otherwise the parameters are randomized.
                if(!RACING_EventController.instance.finalStretch && !PlayerPrefs.HasKey("JuicedRace"))
                {
                    if(!PlayerPrefs.HasKey("FUESpin") && PlayerPrefs.HasKey("FirstTurn"))
                    {
                        
                        Debug.Log("FUESpin");

                        rollResult = RACING_CreateOddsTable.instance.GenerateResult(75, 95);
                        
                        bonusRoll = true;

                        PlayerPrefs.SetInt("FUESpin", 1);
                    }
                    else if(!PlayerPrefs.HasKey("FUESpin"))
                    {
                        rollResult = RACING_CreateOddsTable.instance.GenerateResult(65, Random.Range(0, 60));

                        bonusRoll = false;
                    }
                    else
                        rollResult = RACING_CreateOddsTable.instance.GenerateResult(50 + Random.Range(0, 30), Random.Range(2, 99));
                }

                // Only the first five entries are shifted, so the result needs at least six
                // entries. The unshifted rollResult[5] decides where the single bonus goes: the
                // first reel whose index is greater than it is set to 0. For example, 2 puts the
                // bonus on reel 3.
                for(int i = 0; i < 5; i++)
                {
                    //Create a local value that is offset by one for larger ranges.

                    rollResult[i] = rollResult[i] + 1;
            
                    if(rollResult[5] < i && bonusRoll && !bonusUsed)
                    {
                        rollResult[i] = 0;

                        bonusUsed = true;
                    }
            
                    // goodRolls tracks the current run of consecutive good reels. Example with
                    // bonusPercent 10 and five good symbols: values 12, 14 and 30 give 1, 2 and
                    // then 0.
                    if(rollResult[i] < RACING_CreateOddsTable.instance.bonusPercent)
                    {
                        goodRolls = 0;
                    }
                    else if(rollResult[i] < RACING_CreateOddsTable.instance.bonusPercent + RACING_ReelController.instance.goodRoll.Length)
                    {
                        goodRolls ++;

                        StartParticleCoroutine();
                    }
                    else
                    {
                        goodRolls = 0;
                    }
                }

                // The reel controller receives the array with the shifts and any bonus
                // substitution applied.
                RACING_ReelController.instance.StartRoll(rollResult);
            }


       
        }
    }

    public void DoBonusFX()
    {
        //Instance the first boostFX particle and establish it's parentage.
        if(!thisBoostFX)
            thisBoostFX = Instantiate(boostFX, boostFXtransform.position, Quaternion.identity) as GameObject;

        thisBoostFX.transform.parent = boostFXtransform;
    }

    public void StartParticleCoroutine()
    {
        StartCoroutine(PositiveFeedbackParticle());
    }

    IEnumerator PositiveFeedbackParticle()
    {
        if(positiveFeedbackParticle == null)
            yield return null;

        positiveFeedbackParticle.enableEmission = true;

        yield return new WaitForSeconds(1);

        positiveFeedbackParticle.enableEmission = false;

        yield return null;
    }

    IEnumerator SpeedDecay()
    {
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        // Each unpaused frame moves runSpeed one speedDecayFactor toward baseSpeed, stopping
        // within one factor of it. Example: base 8, factor 0.1, speed 9 steps 8.9, 8.8 and so on
        // until it reaches 8.1.
        while(runSpeed > 0)
        {

            if(RACING_GUIController.instance.inPause)
            {
                yield return wait;
            }
            else
            {
                if(runSpeed > baseSpeed + speedDecayFactor)
                    SetNewSpeed(Mathf.Max(baseSpeed, runSpeed - speedDecayFactor));
                else if(runSpeed < baseSpeed - speedDecayFactor)
                    SetNewSpeed(Mathf.Min(baseSpeed, runSpeed + speedDecayFactor));


                yield return wait;
            }

        }

        yield return null;
    }

    public void SetNewSpeed()
    {
        // The player's racer is excluded from random AI speeds, so only rolls and decay change its
        // speed.
        if(racerIndex == RACING_CameraSelector.instance.racerIndex)
        {
            return;
        }

        SetNewSpeed(Random.Range(baseSpeed, maxSpeed));
    }

    public void SetNewSpeed(float speed)
    {
        if(runSpeed == 0)
            return;

        runSpeed = speed;
        path.speed = runSpeed;
        // Animation speed grows with the square of the speed ratio: 1.5 × baseSpeed gives 2.25 ×
        // 1.35 ≈ 3.04.
        controller.speed = Mathf.Pow(runSpeed/baseSpeed, 2f) * animationSpeed;
        jockeyController.speed = Mathf.Pow(runSpeed/baseSpeed, 2f) * animationSpeed;
    }

    public void SpawnHoofPrints()
    {
        // Spawns the decal 0.1 above the animation object; EulerAngles takes radians, so this is a
        // 90° turn about X that lays the decal flat.
        Instantiate(hoofprintDecal, animation.transform.position + Vector3.up * 0.1f, Quaternion.EulerAngles(90 * Mathf.Deg2Rad, 0, 0));
    }

    IEnumerator PeriodicallySpawnHoofprints()
    {
        while(true)
        {
            SpawnHoofPrints();

            // Faster racers print more often: a runSpeed of 6 gives one print every 2 seconds.
            yield return new WaitForSeconds(12 / runSpeed);
        }
    }

    IEnumerator AccelerateToMaxSpeed(float speed, float overTime)
    {

        WaitForEndOfFrame wait = new WaitForEndOfFrame();


        float start = Time.time;

        if(isHorseRacing)
        {
        }

        // Phase one eases the speed quadratically from 30% to 77% of the target over overTime,
        // with animator speed rising from 0.91 to 1.3. Phase two runs 0.5 s from 70% to 100%. For
        // a target of 10, that is 3 to 7.7, then 7 to 10.
        while(Time.time - start < overTime)
        {
            runSpeed = Mathf.Lerp(0.3f*speed, 0.77f*speed, Mathf.Pow((Time.time - start)/overTime, 2f));
            controller.speed = (0.7f + 0.3f * Mathf.Pow((Time.time - start)/overTime, 2f)) * 1.3f;
            jockeyController.speed = (0.7f + 0.3f * Mathf.Pow((Time.time - start)/overTime, 2f)) * 1.3f;
            path.speed = runSpeed;

            yield return wait;
        }


        dust.gameObject.SetActive(true);

        start = Time.time;

        while(Time.time - start < 0.5f)
        {
            
            runSpeed = Mathf.Lerp(0.7f*speed, speed, Mathf.Pow((Time.time - start)/0.5f, 2f));
            controller.speed = Mathf.Pow(runSpeed/baseSpeed, 2f) * 1.2f;
            jockeyController.speed = Mathf.Pow(runSpeed/baseSpeed, 2f) * 1.2f;
            path.speed = runSpeed;

            yield return wait;
        }

        // After the ramp, AI racers start random speed changes, and every racer starts decay
        // toward baseSpeed.
        controller.SetTrigger("StartRun");
        jockeyController.SetTrigger("StartRun");

        if(racerIndex != RACING_CameraSelector.instance.racerIndex)
            StartCoroutine(ChangeSpeedAtInterval());
        else
        {
            Debug.Log(racerIndex + " is the index that is not getting AI speed effects");
        }

        StartCoroutine(SpeedDecay());

        yield return null;
    }
}
