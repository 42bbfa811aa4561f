/*
 * Drives the racing rules through loaded scenes and checks what they leave behind: odds results,
 * reel rolls and their effect on a racer's speed, speed clamping and decay, carrot spending,
 * post-race panels, payouts and saved horse records. Most tests reach a scene through the Play
 * helpers and give it a short Wait before reading any singleton instance. State passes between
 * steps through PlayerPrefs and those singletons. Several tests store a PlayerPrefs key before
 * loading so the scene starts with it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : Play
{
    [Fact]
    public void OddsTableSortsTiersAndPicksByWeight()
    {
        UnityHost.LoadScene("Title");
        // The pause lets the scene start before RACING_CreateOddsTable.instance is read.
        Wait(0.1f);
        RACING_CreateOddsTable odds = RACING_CreateOddsTable.instance;
        // Arguments 75 and 95 must give three 4s at the front, a different value in slot 3 and 2
        // in slot 5. Arguments 0 and 0 must give 0 in slots 0 and 5 but not in slot 1.
        int[] result = odds.GenerateResult(75, 95);
        Assert.Equal(2, result[5]);
        Assert.Equal(new[] { 4, 4, 4 }, result.Take(3));
        Assert.NotEqual(4, result[3]);
        result = odds.GenerateResult(0, 0);
        Assert.Equal(0, result[5]);
        Assert.Equal(0, result[0]);
        Assert.NotEqual(0, result[1]);
        // Arguments 99 and 40 give five 1s. A first argument of 100 gives null, so 100 lies
        // outside the accepted range.
        Assert.Equal(Enumerable.Repeat(1, 5), odds.GenerateResult(99, 40).Take(5));
        Assert.Null(odds.GenerateResult(100, 0));
    }

    [Fact]
    public void ReelsScoreOnlyARunFromTheFirstReelAndMudSlows()
    {
        // The flag is stored before ToRace so the race scene finds it already set when it loads.
        PlayerPrefs.SetInt("MudSpatterFUE", 1);
        ToRace();
        ToRunning();
        Wait(2);
        RACING_ReelController reels = RACING_ReelController.instance;
        // Reels 0 to 2 show 2, so the run starts at the first reel. Only glows 0 to 2 light, racer
        // 2 reaches maxSpeed and the "combo 0" clip plays.
        reels.StartRoll(new[] { 2, 2, 2, 3, 3, 1 });
        Until(() => !reels.inRoll, 5);
        Assert.True(Shown("Combo Glow 0") && Shown("Combo Glow 1") && Shown("Combo Glow 2"));
        Assert.False(Shown("Combo Glow 3") || Shown("Combo Glow 4"));
        Assert.Equal(Racer(2).maxSpeed, Racer(2).runSpeed, 1);
        Assert.Equal("combo 0", Get<AudioSource>("Reel Controller").lastPlayed.name);

        float speed = Racer(2).runSpeed;
        // The run of 2s starts at reel 1, not reel 0. No glow lights and the speed drops, so the
        // roll counts against the racer.
        reels.StartRoll(new[] { 1, 2, 2, 2, 2, 0 });
        Until(() => !reels.inRoll, 5);
        Assert.False(Shown("Combo Glow 0") || Shown("Combo Glow 2"));
        Assert.True(Racer(2).runSpeed < speed);

        // Waiting until the speed has decayed near baseSpeed means the mud penalty is measured
        // from base.
        Until(() => Racer(2).runSpeed <= Racer(2).baseSpeed + 0.02f, 15);
        speed = Racer(2).runSpeed;
        // Reel 0 shows a mud sprite, and speed falls by maxSpeed − baseSpeed, within 0.05. The 1s
        // on reels 2 to 4 do not glow because they do not start at reel 0.
        reels.StartRoll(new[] { 5, 5, 1, 1, 1, 0 });
        Until(() => !reels.inRoll, 5);
        Assert.StartsWith("mud", Get<Image>("Reel 0").sprite.name);
        float mud = Racer(2).maxSpeed - Racer(2).baseSpeed;
        Assert.InRange(Racer(2).runSpeed, speed - mud, speed - mud + 0.05f);
        Assert.False(Shown("Combo Glow 2"));

        // A broken run is boosted once, from its own symbol's row; a run to the last reel too.
        Racer(2).maxSpeed = 100;
        // Raising the cap and stopping decay keeps both boosts unclamped and unchanged between
        // rolls.
        Racer(2).speedDecayFactor = 0;
        reels.rollTable[0].sequence = new[] { 9, 9, 9, 9, 9 };
        speed = Racer(2).runSpeed;
        reels.StartRoll(new[] { 3, 3, 1, 1, 1, 0 });
        Until(() => !reels.inRoll, 5);
        // A two-reel run of 3 adds exactly 4.
        Assert.Equal(speed + 4, Racer(2).runSpeed, 3);
        reels.StartRoll(new[] { 4, 4, 4, 4, 4, 0 });
        Until(() => !reels.inRoll, 5);
        // The full five-reel run of 4 adds 10 more, so the total rise is 14.
        Assert.Equal(speed + 14, Racer(2).runSpeed, 3);

        // Emission must switch on at once and be off again by 1.1 seconds.
        Racer(2).StartParticleCoroutine();
        Assert.True(Racer(2).positiveFeedbackParticle.enableEmission);
        Wait(1.1f);
        Assert.False(Racer(2).positiveFeedbackParticle.enableEmission);
    }

    [Fact]
    public void SpeedIsClampedAndDecaysToBase()
    {
        ToRace();
        ToRunning();
        RACING_Racer racer = Racer(2);
        // A boost of 100 is clamped to maxSpeed, and the path speed follows runSpeed.
        racer.GoodRoll(100);
        Assert.Equal(racer.maxSpeed, racer.runSpeed);
        Assert.Equal(racer.runSpeed, racer.path.speed);
        Wait(1);
        // One second of decay takes between 0.5 and 0.7 off the top speed.
        Assert.InRange(racer.runSpeed, racer.maxSpeed - 0.7f, racer.maxSpeed - 0.5f);
        racer.BadRoll();
        racer.BadRoll();
        // Two bad rolls push the speed below baseSpeed − (maxSpeed − baseSpeed).
        Assert.True(racer.runSpeed < 2 * racer.baseSpeed - racer.maxSpeed);
        for (int i = 0; i < 4; i++) racer.BadRoll();
        float slowest = racer.runSpeed;
        // Even after six bad rolls the speed stays above zero and climbs back over time.
        Assert.True(slowest > 0);
        Wait(0.5f);
        Assert.True(racer.runSpeed > slowest);
        // GoodRoll(0) puts the speed exactly at baseSpeed.
        racer.GoodRoll(0);
        Assert.Equal(racer.baseSpeed, racer.runSpeed);
        racer.runSpeed = 0;
        // A racer at speed 0 stays at 0 after SetNewSpeed(30).
        racer.SetNewSpeed(30);
        Assert.Equal(0, racer.runSpeed);

        // After ResetPath the path speed is 0 at 2.5 seconds.
        Racer(3).ResetPath();
        Wait(2.5f);
        Assert.Equal(0, Racer(3).path.speed);
    }

    [Fact]
    public void CarrotsAreSpentRefusedAndGained()
    {
        ToStable();
        RACING_EconomyController economy = RACING_EconomyController.instance;
        // Spending 26 of the starting 25 carrots is refused, opens the store and leaves the count
        // at 25.
        Assert.False(economy.SpendCarrots(26));
        Assert.True(Shown("Store Panel"));
        Assert.Equal(25, PlayerPrefs.GetInt("Carrots"));
        Assert.True(economy.SpendCarrots(5));
        Assert.Equal(20, PlayerPrefs.GetInt("Carrots"));
        // The pause lets both carrot counters show the new total.
        Wait(0.3f);
        Assert.Equal("20", TextOf("Top GUI/Carrots"));
        Assert.Equal("20", TextOf("Carrots Counter"));
        economy.GainCarrots(10);
        Wait(0.5f);
        Assert.Equal("30", TextOf("Top GUI/Carrots"));
        Assert.Equal(30, PlayerPrefs.GetInt("Carrots"));
    }

    // A fresh race scene with the given finishing order, after SetPostRace.
    static void PostRace(int streak, params int[] order)
    {
        // The streak is stored before the scene loads so the fresh scene starts from it.
        PlayerPrefs.SetInt("Winstreak", streak);
        UnityHost.LoadScene("RaceTrack");
        Wait(0.1f);
        // Results are set after the load, because loading the scene creates a new betting
        // instance.
        RACING_BettingLogic.instance.results = new List<int>(order);
        RACING_GUIController.instance.SetPostRace();
    }

    [Fact]
    public void PostRaceShowsWinPlaceShowTripleOrLoser()
    {
        ToRace();
        // Racer 2 first with streak 0 shows the win panel and raises the streak to 1.
        PostRace(0, 2, 0, 1);
        Assert.True(Shown("Win Panel") && Shown("Cash Table"));
        Assert.Equal(1, PlayerPrefs.GetInt("Winstreak"));
        // A win on a streak of 2 shows the triple panel instead and resets the streak to 0.
        PostRace(2, 2, 0, 1);
        Assert.True(Shown("Triple Panel") && !Shown("Win Panel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Winstreak"));
        // Second place pays $500 and resets the streak. Third place pays $100.
        PostRace(1, 0, 2, 1);
        Assert.True(Shown("Place Panel"));
        Assert.Equal("$500", TextOf("Prize"));
        Assert.Equal(0, PlayerPrefs.GetInt("Winstreak"));
        PostRace(0, 0, 1, 2);
        Assert.True(Shown("Show Panel"));
        Assert.Equal("$100", TextOf("Prize"));
        // Sixth place shows the loser panel with the "trophy place 2" sprite, no prize and a
        // carrot replay offer.
        PostRace(0, 0, 1, 3, 4, 5, 2);
        Assert.True(Shown("Loser Panel") && !Shown("Post Race"));
        Assert.Equal("trophy place 2", Get<Image>("Loser Trophy").sprite.name);
        Assert.False(Shown("Prize"));
        Assert.True(Shown("Carrot Replay"));
    }

    [Fact]
    public void PayoutAndRecordsCountOncePerRace()
    {
        ToRace();
        RACING_BettingLogic.instance.results = new List<int> { 1, 2, 0 };
        // Three calls to CheckResult with racer 2 in second place must pay and record only once:
        // bank 500, one place and 500 earnings.
        for (int i = 0; i < 3; i++) RACING_BettingLogic.instance.CheckResult();
        Assert.Equal(500, PlayerPrefs.GetInt("BankAmount"));
        Assert.Equal(1, SaveDataManager.instance.racerSaveData["SNICKERDOODLE"].places);
        Assert.Equal(1, PlayerPrefs.GetInt("SNICKERDOODLEPlaces"));
        Assert.Equal(500, PlayerPrefs.GetInt("SNICKERDOODLETotalEarnings"));
        Assert.Equal(2, PlayerPrefs.GetInt("Result2"));
        // The bank text needs about 3.5 seconds to show the new amount.
        Wait(3.5f);
        Assert.Equal("$500", TextOf("Bank"));
    }

    [Fact]
    public void HorseRecordsAreSavedAndLoaded()
    {
        // With nothing saved for ROSIE, loading gives baseSpeed 26 and 0 wins.
        RacerDataObject horse = new RacerDataObject();
        horse.LoadRacerData("ROSIE");
        Assert.Equal(26f, horse.baseSpeed);
        Assert.Equal(0, horse.wins);
        horse.wins = 3;
        horse.skin = 2;
        horse.baseSpeed = 30;
        SaveDataManager.instance.racerSaveData["ROSIE"] = horse;
        // SaveHorses writes the dictionary entry, so a fresh load reads back wins, skin and speed.
        // badRoll keeps 0.4, and the dictionary holds 8 horses.
        SaveDataManager.instance.SaveHorses();
        RacerDataObject loaded = new RacerDataObject();
        loaded.LoadRacerData("ROSIE");
        Assert.Equal(3, loaded.wins);
        Assert.Equal(2, loaded.skin);
        Assert.Equal(30f, loaded.baseSpeed);
        Assert.Equal(0.4f, loaded.badRoll);
        Assert.Equal(8, SaveDataManager.instance.racerSaveData.Count);

        // SaveTrackTime keeps the lowest time: 40 after 30 leaves 30, and 20 replaces it.
        SaveDataManager.instance.SaveTrackTime(1, 30);
        SaveDataManager.instance.SaveTrackTime(1, 40);
        Assert.Equal(30f, PlayerPrefs.GetFloat("1BestTime"));
        SaveDataManager.instance.SaveTrackTime(1, 20);
        Assert.Equal(20f, PlayerPrefs.GetFloat("1BestTime"));
    }
}
