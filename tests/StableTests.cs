/*
 * Runs the title and stable scenes and checks their behaviour: the timed move from title to
 * stable, session counting, sign-in and achievements, the stable display, camera moves to a horse,
 * buying horses, entering races with carrots, choosing a jockey number, the free-carrot timer, the
 * store and the tutorial. UI actions go through Do as text commands with optional numeric
 * arguments. Results are read back from UI text, sprite names, played clips, PlayerPrefs and the
 * log. Some tests call UnityHost.Reset and store PlayerPrefs before ToStable, so the stored values
 * decide what the scene builds.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

public class StableTests : Play
{
    [Fact]
    public void TitleOpensTheStableAfterTwoSeconds()
    {
        UnityHost.LoadScene("Title");
        // The scene changes between 1.9 and 2.1 seconds after the title loads.
        Wait(1.9f);
        Assert.Equal("Title", UnityHost.SceneName);
        Wait(0.2f);
        Assert.Equal("RacerSelect", UnityHost.SceneName);
    }

    [Fact]
    public void SessionsAreCounted()
    {
        UnityHost.LoadScene("Title");
        Wait(0.1f);
        Assert.Contains("First Session", log.ToString());
        UnityHost.Reset();
        UnityHost.LoadScene("Title");
        Wait(0.1f);
        // EstablishedUser reaching 2 shows the session count outlived UnityHost.Reset.
        Assert.Contains("Successive Session", log.ToString());
        Assert.Equal(2, PlayerPrefs.GetInt("EstablishedUser"));
    }

    [Fact]
    public void SignInReportsTheAchievementAndLoadsTheBoard()
    {
        UnityHost.LoadScene("Title");
        Wait(0.1f);
        // Loading the title alone signs the user in, reports Achievement01 at 100 percent and
        // loads an empty board.
        Assert.True(Social.localUser.authenticated);
        IAchievement[] loaded = null;
        Social.LoadAchievements(a => loaded = a);
        Assert.Equal("Achievement01", loaded[0].id);
        Assert.Equal(100.0, loaded[0].percentCompleted);
        Assert.Contains("Received 0 scores", log.ToString());
    }

    [Fact]
    public void StableShowsBankAndHorsesAndSeedsCostsOnce()
    {
        // A preset HorseCost1 survives while HorseCost2 is seeded to 2000, so seeding only fills
        // keys that are missing.
        PlayerPrefs.SetInt("HorseCost1", 123);
        ToStable();
        Assert.Equal("$0", TextOf("Bank"));
        Assert.Equal(123, PlayerPrefs.GetInt("HorseCost1"));
        Assert.Equal(2000, PlayerPrefs.GetInt("HorseCost2"));
        // Button sprites reflect ownership. The locked horse also shows a gold mark.
        Assert.Equal("owned", Get<Image>("Horse Button 0").sprite.name);
        Assert.Equal("locked", Get<Image>("Horse Button 1").sprite.name);
        Assert.Equal("empty", Get<Image>("Horse Button 2").sprite.name);
        Assert.True(Shown("Horse Button 1/Gold"));
        Assert.False(Shown("Horse Button 0/Gold"));
    }

    [Fact]
    public void LookingAtAHorseGlidesToItAndBack()
    {
        ToStable();
        Do("Racer Select LookAtHorse 1");
        // After 1.1 seconds the camera sits at z 4.5 facing 270 degrees, and the unowned horse
        // shows Buy rather than Race.
        Wait(1.1f);
        Assert.Equal(4.5f, Camera.main.transform.position.z, 3);
        Assert.Equal(270f, Camera.main.transform.eulerAngles.y, 1);
        Assert.True(Shown("Stat Board") && Shown("Buy Button") && !Shown("Race Button"));
        Assert.Equal("0", TextOf("Wins"));
        Assert.Equal("GOLDENFOOT", TextOf("Name"));
        Do("Racer Select ResetCamera");
        Wait(1.1f);
        // ResetCamera returns to (0, 2, -6) and hides the stat board.
        Assert.Equal(new Vector3(0, 2, -6), Camera.main.transform.position);
        Assert.False(Shown("Stat Board"));
        Do("Racer Select LookAtHorse 0");
        // An owned horse opens the track panel straight away.
        Assert.True(Shown("Track Panel"));
    }

    [Fact]
    public void BuyingAHorsePaysOrFails()
    {
        PlayerPrefs.SetInt("BankAmount", 600);
        ToStable();
        Do("Racer Select LookAtHorse 1");
        // With 600 in the bank, horse 1 costs 500: the bank shows $100, ownership is stored and
        // the race button appears.
        Do("Racer Select BuyHorse");
        Assert.Equal("$100", TextOf("Bank"));
        Assert.Equal(1, PlayerPrefs.GetInt("OwnHorse1"));
        Assert.Equal("-$500", TextOf("Cash Lerp"));
        Assert.True(Obj("Race Button").activeSelf);
        Do("Racer Select LookAtHorse 2");
        // The purchase fails with 100 left: the failure clip plays and neither bank nor ownership
        // changes.
        Do("Racer Select BuyHorse");
        Assert.Equal("failure", Get<AudioSource>("Racer Select").lastPlayed.name);
        Assert.Equal(100, PlayerPrefs.GetInt("BankAmount"));
        Assert.Equal(0, PlayerPrefs.GetInt("OwnHorse2"));
    }

    [Fact]
    public void RacingFromTheStatBoardLoadsTheRace()
    {
        PlayerPrefs.SetInt("BankAmount", 500);
        ToStable();
        Do("Racer Select LookAtHorse 1");
        Do("Racer Select BuyHorse");
        // SelectRacer stores the horse name and index and loads RaceTrack with no wait.
        Do("Racer Select SelectRacer");
        Assert.Equal("GOLDENFOOT", SaveDataManager.instance.currentHorseName);
        Assert.Equal(1, PlayerPrefs.GetInt("HorseIndex"));
        Assert.Equal("RaceTrack", UnityHost.SceneName);
    }

    [Fact]
    public void TrackPanelShowsTheChosenHorsesRaces()
    {
        ToStable();
        Do("Racer Select LookAtHorse 2");
        // Horse 2's panel lists its own costs, prizes and header sprite, plus the 25 starting
        // carrots.
        Do("Racer Select OpenPanel");
        Assert.Equal("x4", TextOf("Race 1 Cost"));
        Assert.Equal("x12", TextOf("Race 3 Cost"));
        Assert.Equal("$8,000", TextOf("Race 2 Prize"));
        Assert.Equal("race header 2", Get<Image>("Race 1").sprite.name);
        Assert.Equal("25", TextOf("Track Panel/Carrots"));
        Do("Racer Select ClosePanel");
        Assert.False(Shown("Track Panel"));
    }

    [Fact]
    public void EnteringARaceSpendsCarrotsOrOpensTheStore()
    {
        ToStable();
        Do("Racer Select LookAtHorse 0");
        // Track B takes 2 of 25 carrots and stores index 1, pot 2000 and cost 2. It then opens the
        // jockey panel and hides the top bar.
        Do("Racer Select SelectTrackB");
        Assert.Equal(23, PlayerPrefs.GetInt("Carrots"));
        Assert.Equal(1, PlayerPrefs.GetInt("TrackIndex"));
        Assert.Equal(2000, PlayerPrefs.GetInt("TrackPot"));
        Assert.Equal(2, PlayerPrefs.GetInt("TrackCarrot"));
        Assert.True(Shown("Jockey Number Panel"));
        Assert.False(Shown("Top GUI"));

        UnityHost.Reset();
        PlayerPrefs.SetInt("Carrots", 2);
        PlayerPrefs.SetInt("FirstCarrots", 0);
        ToStable();
        Do("Racer Select LookAtHorse 0");
        // With only 2 carrots, track C is refused: the store opens, both race panels close, the
        // failure clip plays and no carrots are spent.
        Do("Racer Select SelectTrackC");
        Assert.True(Shown("Store Panel"));
        Assert.False(Shown("Track Panel") || Shown("Jockey Number Panel"));
        Assert.Equal("failure", Get<AudioSource>("Select FX").lastPlayed.name);
        Assert.Equal(2, PlayerPrefs.GetInt("Carrots"));
    }

    [Fact]
    public void JockeyNumberIsKeptAndTheRaceLoadsASecondLater()
    {
        ToStable();
        Do("Racer Select LookAtHorse 0");
        Do("Racer Select SelectTrackA");
        Do("Racer Select SetJockeyNumber 5");
        // The second choice is ignored, so the first number, 5, is kept and passed to the race
        // camera.
        Do("Racer Select SetJockeyNumber 6");
        Assert.Equal(5, PlayerPrefs.GetInt("JockeyIndex"));
        // The race loads between 0.8 and 1.1 seconds after the choice.
        Wait(0.8f);
        Assert.Equal("RacerSelect", UnityHost.SceneName);
        Wait(0.3f);
        Assert.Equal("RaceTrack", UnityHost.SceneName);
        Assert.Equal(5, RACING_CameraSelector.instance.racerIndex);
    }

    [Fact]
    public void FreeCarrotsCountDownAndTheBonusIsGranted()
    {
        ToStable();
        // A fresh stable starts the countdown just under three hours, with the button hidden.
        Assert.StartsWith("02:59:5", TextOf("Carrot Timer"));
        Assert.False(Shown("Free Carrots Button"));

        UnityHost.Reset();
        // A claim time four hours ago, stored as DateTime.ToBinary text, leaves the timer at 00:00
        // and shows the button.
        PlayerPrefs.SetString("LastCarrotTime", DateTime.UtcNow.AddHours(-4).ToBinary().ToString());
        ToStable();
        Wait(1.1f);
        Assert.Equal("00:00", TextOf("Carrot Timer"));
        Assert.True(Shown("Free Carrots Button"));
        // Claiming adds 25 carrots (25 to 50), hides the button, logs the notification and bonus,
        // and restarts the countdown.
        Do("Store BonusCarrotButton");
        Wait(1);
        Assert.Equal(50, PlayerPrefs.GetInt("Carrots"));
        Assert.Equal("50", TextOf("Top GUI/Carrots"));
        Assert.False(Shown("Free Carrots Button"));
        Assert.Contains("Notification 'Free Carrots'", log.ToString());
        Assert.Contains("Bonus Carrots {Amount: 25}", log.ToString());
        Wait(1.1f);
        Assert.StartsWith("02:59:5", TextOf("Carrot Timer"));
    }

    [Fact]
    public void CarrotStoreOpensFromEveryWay()
    {
        ToStable();
        Assert.Equal("20 Carrots!", TextOf("Pack 1"));
        Assert.Equal("$9.99", TextOf("Price 3"));
        Do("Store OpenPanel");
        Assert.True(Shown("Store Panel"));
        Do("Store ClosePanel");
        Assert.False(Shown("Store Panel"));
        Do("Racer Select Buy");
        Assert.True(Shown("Store Panel"));
        // The confirmation panel replaces the store and shows the amount given.
        Do("Store ShowConfirmationPanel 60");
        Assert.False(Shown("Store Panel"));
        Assert.Equal("60", TextOf("Confirmation Panel/Amount"));
    }

    [Fact]
    public void TutorialStepsOffTheTrack()
    {
        ToStable(false);
        Assert.True(Shown("Tutorial 0"));
        // Step 1 grants ownership of horse 0.
        Do("FUE NextPanel 1");
        Assert.Equal(1, PlayerPrefs.GetInt("OwnHorse0"));
        Assert.True(Shown("Tutorial 1") && !Shown("Tutorial 0"));
        Do("Racer Select FUERacer");
        Assert.Equal("SNICKERDOODLE", PlayerPrefs.GetString("CurrentHorseName"));
        Do("FUE NextPanel 4");
        // Moving past the last step hides the tutorial and marks the user as established, so
        // reloading the stable does not show it again.
        Do("FUE NextPanel 99");
        Assert.False(Shown("Tutorial 4"));
        Assert.Equal(2, PlayerPrefs.GetInt("EstablishedUser"));
        Do("FUE TimeOutSplash");
        Wait(1.1f);
        Assert.True(Shown("Splash Screen"));
        UnityHost.LoadScene("RacerSelect");
        Wait(0.1f);
        Assert.False(Shown("Tutorial 0"));
    }
}
