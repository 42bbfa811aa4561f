/*
 * Plays the race scene through Play's helpers and checks the race flow from end to end. This
 * covers the track chosen, the prize and bank labels before the start, picking a horse, the
 * countdown and starting gate, lanes and finishing, camera shots, whipping and its reels, boosts,
 * paying a win, slow motion on a close finish, pausing, replays, leaving and the tutorial steps.
 * Game time moves only through Wait and Until, which step frames, so each check reads the state
 * after a known number of game seconds. Some tests seed PlayerPrefs before loading a scene to pick
 * a path through the game, such as a larger bank or a tutorial flag.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : Play
{
    [Fact]
    public void TrackFollowsTheChosenHorseAndRace()
    {
        // Choosing track B shows track 1, scoreboard 1 and the header sprite "race title 1", so
        // the B track maps to index 1.
        ToRace("B");
        Assert.True(Shown("Track 1") && !Shown("Track 0"));
        Assert.True(Obj("Scoreboard 1").activeSelf);
        Assert.Equal("race title 1", Get<Image>("Race Header").sprite.name);
    }

    [Fact]
    public void BeforeTheStartPrizesAndPanelsShow()
    {
        ToRace();
        // With no bank seeded, the race opens with prizes of 1,000, 500 and 100, a pot of 1,000,
        // an empty bank, 24 carrots and one boost.
        Assert.Equal("$1,000", TextOf("Win Prize"));
        Assert.Equal("$500", TextOf("Place Prize"));
        Assert.Equal("$100", TextOf("Show Prize"));
        Assert.Equal("$1,000", TextOf("Pot"));
        Assert.Equal("$0", TextOf("Bank"));
        Assert.Equal("24", TextOf("Carrots"));
        Assert.Equal("1", TextOf("Boost Pool"));
        Assert.True(Shown("Slot Play Panel") && !Shown("Mode Selector"));
        // Choosing betting mode opens the multi-bet panel, and starting the race GUI hides both
        // betting panels.
        Do("GUI SelectBettingMode");
        Assert.True(Shown("Multi Bet Panel"));
        Do("GUI StartRaceGUI");
        Assert.False(Shown("Slot Play Panel") || Shown("Multi Bet Panel"));
    }

    [Fact]
    public void PickingTheHorseMovesTheNumber()
    {
        ToRace();
        // ToRace picks jockey 2, so the number marker starts on racer 2.
        Assert.True(Shown("Racer Number 2"));
        Do("Horses IncrementActiveCamera");
        Assert.Equal(3, RACING_CameraSelector.instance.racerIndex);
        Assert.True(Shown("Racer Number 3") && !Shown("Racer Number 2"));
        Do("Horses DecrementActiveCamera");
        Assert.Equal(2, RACING_CameraSelector.instance.racerIndex);
        // Starting from 7, IncrementActiveCamera leaves the index at 7. IncrementHorse then gives
        // 1, and DecrementHorse gives 0.
        Do("Horses SetActiveCamera 7");
        Do("Horses IncrementActiveCamera");
        Assert.Equal(7, RACING_CameraSelector.instance.racerIndex);
        Do("Horses IncrementHorse");
        Assert.Equal(1, RACING_CameraSelector.instance.racerIndex);
        Do("Horses DecrementHorse");
        Assert.Equal(0, RACING_CameraSelector.instance.racerIndex);
        Assert.True(Shown("Racer Number 0") && Shown("Racer Button 0/Selected 1"));
    }

    [Fact]
    public void CountdownOpensTheGateAndStartsTheHorses()
    {
        ToRace();
        // The countdown starts at 00:05 and reads 00:03 after 2.1 s, by which point the side panel
        // is hidden and the beep is playing.
        Assert.Equal("00:05", TextOf("Countdown"));
        Wait(2.1f);
        Assert.Equal("00:03", TextOf("Countdown"));
        Assert.False(Shown("Side Panel"));
        Assert.True(Get<AudioSource>("Beep SFX").isPlaying);
        Wait(3.3f);
        // At 5.4 s the gun has fired, every racer is moving and the stall's left door is at 270
        // degrees. After 5.5 s more it is at 325 degrees, and after another 3.1 s the gate is
        // hidden.
        Assert.Equal(270f, Obj("Stall 0/Door L").transform.eulerAngles.y, 1);
        Assert.True(Get<AudioSource>("Gunshot SFX").isPlaying);
        Assert.True(RACING_CameraSelector.instance.Racer.All(r => r.path.speed > 0));
        Assert.True(Shown("HUD Markers"));
        Assert.Equal("call position 0", Get<AudioSource>("Vocals").clip.name);
        Wait(5.5f);
        Assert.Equal(325f, Obj("Stall 0/Door L").transform.eulerAngles.y, 1);
        Wait(3.1f);
        Assert.False(Shown("StartingGate"));
    }

    [Fact]
    public void HorsesRunTheirLanesAndStopAtTheEnd()
    {
        ToRace();
        ToRunning();
        Wait(3);
        for (int i = 0; i < 8; i++)
        {
            // After 3 s of running, every racer has left its first path node. Each racer other
            // than the player's has a run speed between its base and maximum speeds.
            Assert.NotEqual(Racer(i).path.nodes[0].Position, Racer(i).transform.position);
            if (i != 2) Assert.InRange(Racer(i).runSpeed, Racer(i).baseSpeed, Racer(i).maxSpeed);
        }
        // The player's horse, racer 2, runs at its base speed or at most 0.02 below it, and faces
        // a yaw of 180 degrees.
        Assert.InRange(Racer(2).runSpeed, Racer(2).baseSpeed - 0.02f, Racer(2).baseSpeed);
        Assert.Equal(180f, Racer(2).transform.eulerAngles.y, 0);
        ToResults();
        // All eight racers have a place, and racer 5 stands exactly on its path's node 1.
        Assert.Equal(8, RACING_BettingLogic.instance.results.Count);
        Assert.Equal(Racer(5).path.nodes[1].Position, Racer(5).transform.position);
    }

    [Fact]
    public void CameraGlidesInFollowsAndTakesTheTurnFinishAndScoreShots()
    {
        ToRace();
        RACING_CameraSelector cameras = RACING_CameraSelector.instance;
        Wait(3.2f);
        // By 3.2 s the main camera is parented to the player's horse, at the offset selected by
        // offsetIndex.
        Assert.Equal(Racer(2).transform, Camera.main.transform.parent);
        Assert.Equal(cameras.cameraOffset[cameras.offsetIndex], Camera.main.transform.localPosition);
        // Until waits up to its default of 60 game seconds. The camera is then checked at the
        // first turn position and at the end position, with a 30 degree field of view. A final
        // check places it at the score position 2.1 s after the results.
        Until(() => cameras.isInTurn);
        Assert.Equal(cameras.turnPositions[0].position, Camera.main.transform.position);
        Until(() => RACING_EventController.instance.raceDone);
        Assert.Equal(cameras.endPos.position, Camera.main.transform.position);
        Assert.Equal(30f, Camera.main.fieldOfView);
        ToResults();
        Wait(2.1f);
        Assert.Equal(cameras.endScorePos.position, Camera.main.transform.position);
    }

    [Fact]
    public void WhippingSpinsTheReelsAndAGoodPairSpeedsTheHorse()
    {
        ToRace();
        ToRunning();
        RACING_ReelController reels = RACING_ReelController.instance;
        Do("Horses WhipHorse");
        Assert.True(reels.inRoll);
        Until(() => !reels.inRoll, 5);
        // The reels stop within 5 s with a matching first pair. Results count from 1, so a result
        // r shows goodRoll[r - 1] on reel 0.
        Assert.Equal(reels.results[0], reels.results[1]);
        Assert.Equal(reels.goodRoll[reels.results[0] - 1], Get<Image>("Reel 0").sprite);
        Assert.True(Shown("Combo Glow 0") && Shown("Combo Glow 1"));
        Assert.True(Racer(2).runSpeed > Racer(2).baseSpeed);
        Wait(0.3f);
        // The faster run speed reaches the speed slider, which is above 0.6 after 0.3 s.
        Assert.True(Get<Slider>("Speed Slider").value > 0.6f);
    }

    [Fact]
    public void TheTutorialSpinSpattersMudAndFliesABonus()
    {
        // Both tutorial flags are seeded before loading. With them, a whip always lands result 5,
        // flies a bonus icon and spatters mud.
        PlayerPrefs.SetInt("FirstTurn", 1);
        PlayerPrefs.SetInt("MudSpatterFUE", 1);
        ToRace();
        ToRunning();
        Do("Horses WhipHorse");
        Until(() => Object.FindObjectOfType<BonusIconLerp>() != null, 5);
        Transform icon = Object.FindObjectOfType<BonusIconLerp>().transform;
        Until(() => !RACING_ReelController.instance.inRoll, 5);
        Assert.Equal(5, RACING_ReelController.instance.results[0]);
        // The run speed lands close to 2 × base − max. For example, with base 10 and max 12 that
        // is 8, and the check accepts 7.9 to 8.5.
        Assert.InRange(Racer(2).runSpeed, 2 * Racer(2).baseSpeed - Racer(2).maxSpeed - 0.1f, 2 * Racer(2).baseSpeed - Racer(2).maxSpeed + 0.5f);
        Wait(0.2f);
        Assert.True(Shown("Spatter 0"));
        Wait(1);
        // The == comparison treats the destroyed icon as null, so the icon must be gone within 1
        // s.
        Assert.True(icon == null);
    }

    [Fact]
    public void BoostSpeedsTheHorseAndSwingsTheCamera()
    {
        ToRace();
        ToRunning();
        // A boost while paused has no camera shot and leaves the next one free to play.
        Do("GUI ShowEndRaceConfirm");
        Do("Horses BoostButton");
        Do("GUI CloseEndRaceConfirm");
        // The boost adds almost 5 to the base speed, spends the only boost from the pool and hides
        // the boost icon.
        Assert.InRange(Racer(2).runSpeed, Racer(2).baseSpeed + 4.9f, Racer(2).baseSpeed + 5);
        Assert.NotNull(Obj("Boost Point/Boost FX(Clone)"));
        Assert.Equal("0", TextOf("Boost Pool"));
        Assert.False(Shown("Boost Icon"));
        RACING_CameraSelector cameras = RACING_CameraSelector.instance;
        // A second boost, pressed with the pool at 0, still swings the camera to its bonus offset
        // within 1.2 s. The camera is back at the normal offset 2.6 s later.
        Do("Horses BoostButton");
        Until(() => Camera.main.transform.localPosition == cameras.bonusCameraOffset[cameras.offsetIndex], 1.2f);
        Wait(2.6f);
        Assert.Equal(cameras.cameraOffset[cameras.offsetIndex], Camera.main.transform.localPosition);
    }

    [Fact]
    public void AWinShowsItsPanelPaysOnceAndKeepsTheRecords()
    {
        // The bank is seeded at 2,000 so horse 2 can be bought. Horse 2's records are then kept
        // under the name LIGHTNING.
        PlayerPrefs.SetInt("BankAmount", 2000);
        ToStable();
        Do("Racer Select LookAtHorse 2");
        Do("Racer Select BuyHorse");
        Do("Racer Select LookAtHorse 2");
        Do("Racer Select SelectTrackB");
        Do("Racer Select SetJockeyNumber 2");
        Wait(1.2f);
        // A fixed speed of 40 makes horse 2 win. The win shows an 8,000 prize and a replay cost of
        // 8 carrots.
        Speed(2, 40);
        Until(() => Shown("Win Panel"));
        Assert.Equal("$8,000", TextOf("Prize"));
        Assert.Equal("x 8", TextOf("Carrot Replay/Replay Cost"));
        // Debug writes to stderr, which Play redirects into log, so the track ID message can be
        // read back from it.
        Assert.Contains("Track ID: 1", log.ToString());
        ToResults();
        Assert.Equal("$8,000", TextOf("Bank"));
        Assert.Equal(8000, PlayerPrefs.GetInt("BankAmount"));
        Assert.Equal(1, PlayerPrefs.GetInt("LIGHTNINGWins"));
        Assert.Equal(8000, PlayerPrefs.GetInt("LIGHTNINGTotalEarnings"));
        Assert.Equal(0, PlayerPrefs.GetInt("SNICKERDOODLEWins"));
        Assert.True(PlayerPrefs.HasKey("0BestTime"));
        Assert.Equal("LIGHTNING", TextOf("First"));
        // Places show the racer index plus one, so racer 2's win reads "1. 3".
        Assert.Equal("1. 3", TextOf("Place 1"));
        Assert.True(Shown("Score Horse"));
        Assert.False(Shown("Win Panel"));
    }

    [Fact]
    public void ACloseFinishPlaysInSlowMotion()
    {
        ToRace();
        // Every racer is slowed to 15, and racer 3 is put on racer 2's nodes at 29.9 against racer
        // 2's 30. This makes a near tie that racer 2 wins.
        for (int i = 0; i < 8; i++) Speed(i, 15);
        Racer(3).path.nodes = Racer(2).path.nodes;
        Speed(2, 30);
        Speed(3, 29.9f);
        Until(() => RACING_BettingLogic.instance.results.Count > 0);
        Assert.Equal(2, RACING_BettingLogic.instance.results[0]);
        Assert.True(Time.timeScale < 0.5f);
        // Time scale drops below 0.5 at the finish and is back to 1 within 5 s. Until counts frame
        // steps whatever the time scale is.
        Until(() => Time.timeScale == 1, 5);
    }

    [Fact]
    public void PausingStopsTimeUntilClosed()
    {
        ToRace();
        Do("GUI ShowEndRaceConfirm");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("x 1", TextOf("End Race Confirm/Replay Cost"));
        // While paused, a 1 s Wait leaves Time.time where it was, since the time scale is 0.
        float clock = Time.time;
        Wait(1);
        Assert.Equal(clock, Time.time);
        Do("GUI CloseEndRaceConfirm");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("End Race Confirm"));
    }

    [Fact]
    public void ReplayingCostsCarrotsAndReloads()
    {
        ToRace();
        RACING_MainGame first = RACING_MainGame.instance;
        Do("Main Game RestartGame false");
        // A replay shows "-1" at once and takes the carrot from 24 to 23 within 0.2 s. The scene
        // reloads by 1.3 s with a new main game instance and the count saved.
        Assert.Equal("-1", TextOf("Restart Fade"));
        Assert.True(Get<Text>("Restart Fade").color.a > 0.9f);
        Wait(0.2f);
        Assert.Equal("23", TextOf("Carrots"));
        Wait(1.1f);
        Assert.NotSame(first, RACING_MainGame.instance);
        Assert.Equal(23, PlayerPrefs.GetInt("Carrots"));
        Assert.True(PlayerPrefs.HasKey("JuicedRace"));

        PlayerPrefs.SetInt("Carrots", 0);
        // With no carrots, a replay opens the buy panel and plays the failure click, and the
        // carrot count stays at 0.
        Do("Main Game RestartGame true");
        Assert.True(Shown("Buy Panel"));
        Assert.Equal("failure", Get<AudioSource>("Click SFX").lastPlayed.name);
        Wait(1.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("Carrots"));

        first = RACING_MainGame.instance;
        // ResetGame and the menu's RestartGame each reload the race within 0.1 s.
        Do("Horses ResetGame");
        Wait(0.1f);
        Assert.NotSame(first, RACING_MainGame.instance);
        first = RACING_MainGame.instance;
        Do("Menu Canvas RestartGame");
        Wait(0.1f);
        Assert.NotSame(first, RACING_MainGame.instance);
    }

    [Fact]
    public void LeavingGoesBackToTheStable()
    {
        ToRace();
        Do("Main Game ExitGame");
        Assert.Equal("RacerSelect", UnityHost.SceneName);

        Do("Racer Select LookAtHorse 0");
        Do("Racer Select SelectTrackA");
        Do("Racer Select SetJockeyNumber 2");
        Wait(1.2f);
        ToResults();
        int[] places = RACING_BettingLogic.instance.results.ToArray();
        // The second place label shows places[1] + 1, which is the runner-up's index counted from
        // one.
        Assert.Equal("2. " + (places[1] + 1), TextOf("Place 2"));
        Do("Payoff Screen NextRaceButtonPress");
        Assert.Equal("RacerSelect", UnityHost.SceneName);
    }

    [Fact]
    public void HudMarkersFollowTheHorses()
    {
        ToRace();
        ToRunning();
        // Only the player's marker, 2, has its zoom enabled. Its scale pulses while marker 0's
        // scale stays put, and marker 3 moves with its horse.
        Assert.True(Get<ScaleZoom>("Marker 2").enabled);
        Assert.False(Get<ScaleZoom>("Marker 0").enabled);
        Vector2 before = Get<RectTransform>("Marker 3").anchoredPosition;
        Vector3 pulse = Obj("Marker 2").transform.localScale, still = Obj("Marker 0").transform.localScale;
        Wait(0.5f);
        Assert.NotEqual(before, Get<RectTransform>("Marker 3").anchoredPosition);
        Assert.NotEqual(pulse, Obj("Marker 2").transform.localScale);
        Assert.Equal(still, Obj("Marker 0").transform.localScale);
        Vector3 horse = Racer(3).transform.position;
        // The minimap maps a horse at world (x, z) to (z × 0.45 + 55, x × 0.5 − 20). For example,
        // x 10 and z 100 give (100, −15, 0).
        Assert.Equal(new Vector3(horse.z * 0.45f + 55, horse.x * 0.5f - 20f, 0), Obj("Minimap 3").transform.localPosition);
        Do("GUI SetWhipCount 7");
        Assert.Equal("7", TextOf("Whip Count"));
    }

    [Fact]
    public void TutorialPausesTheRaceAndMudShowsItsStep()
    {
        // Skipping the tutorial in ToStable lets only panel 1 run. The race then opens on tutorial
        // step 0 with time stopped until SetTimeScale 1 is sent.
        ToStable(false);
        Do("FUE NextPanel 1");
        Do("Racer Select LookAtHorse 0");
        Do("Racer Select SelectTrackA");
        Do("Racer Select SetJockeyNumber 2");
        Wait(1.2f);
        Assert.True(Shown("Tutorial 0"));
        Assert.Equal(0, Time.timeScale);
        Do("FUE SetTimeScale 1");
        Do("Tutorial 0 SetActive false");
        // Setting FirstTurn makes the whip spatter mud, which brings up tutorial step 1 and stops
        // time. Panels 2 and 3 then resume time and hide the later steps.
        PlayerPrefs.SetInt("FirstTurn", 1);
        ToRunning();
        Do("Horses WhipHorse");
        Until(() => Shown("Tutorial 1"), 5);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("Spatter 0"));
        Do("FUE NextPanel 2");
        Do("FUE NextPanel 3");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("Tutorial 2") || Shown("Tutorial 3"));
    }
}
