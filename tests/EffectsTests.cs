/*
 * Drives the stable and race scenes through Play's helpers and checks their visual and sound
 * effects after set amounts of game time. In the stable these are the pulsing horse button, the
 * fade, the horse count, the idle animation and the ambience. In the race they are the text fades,
 * the snapped-back object, gear pitch, meters that refill, the go flash, sparks, boost effects,
 * moving cash stacks and flying carrots. Each step runs a command by object name and method, or
 * advances frames with Wait or Until, and then reads components found by object name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EffectsTests : Play
{
    [Fact]
    public void StableEffectsPulseFadeCountAndIdle()
    {
        ToStable();
        Transform button = Obj("Horse Button 0").transform;
        float scale = button.localScale.x;
        Wait(0.3f);
        // After 0.3 s of frames, the button's x scale has moved away from its starting value and
        // lies between 0.27 and 0.39.
        Assert.InRange(button.localScale.x, 0.27f, 0.39f);
        Assert.NotEqual(scale, button.localScale.x);
        Assert.True(Get<Image>("Sprite Fade").color.a >= 1);
        Assert.Equal("8", TextOf("Stable Count"));
        Animator horse = Get<Animator>("Stable Horse 0");
        // Any one of the three idle or trot states passes, and the playback speed must lie between
        // 0.6 and 1.
        Assert.Contains(horse.currentState, new[] { "Idle01", "Idle02", "Horse_Trot" });
        Assert.InRange(horse.speed, 0.6f, 1f);
        AudioSource ambience = Get<AudioSource>("Stable Ambience");
        Assert.True(ambience.isPlaying);
        Assert.StartsWith("stable", ambience.clip.name);
    }

    [Fact]
    public void RaceEffectsFadeLerpRefillAndSpark()
    {
        ToRace();
        // The object is turned away from its pose before the wait. The checks after the wait then
        // show that its x position has come under 20, its x tilt has stayed at 10 degrees and its
        // y turn has gone past 30.
        Obj("Snap Back").transform.localRotation = Quaternion.Euler(10, 30, 0);
        Assert.True(Get<AudioSource>("Crowd").isPlaying);
        Wait(1.1f);
        Assert.Equal(Color.clear, Get<Text>("Go Text").color);
        Assert.True(Obj("Snap Back").transform.localPosition.x < 20);
        Assert.Equal(10, Obj("Snap Back").transform.localRotation.eulerAngles.x, 1);
        Assert.True(Obj("Snap Back").transform.localRotation.eulerAngles.y > 30);
        // Do fails unless the command returns an empty string. Here "-3" is handed to
        // SetTargetText as its argument before the text is faded up.
        Do("Restart Fade SetTargetText -3");
        Do("Restart Fade FadeUp");
        Assert.True(Get<Text>("Restart Fade").color.a > 0.9f);
        Do("Gear Shifter ShiftGears");
        Do("Gear Shifter ShiftGears");
        // Two gear shifts leave the shifter's pitch at 1.85, checked to two decimals.
        Assert.Equal(1.85f, Get<AudioSource>("Gear Shifter").pitch, 2);
        Do("Whip Meter WhipRadial");
        Do("Radial Meter WhipRadial");
        // Each whip command drains its meter below 0.9. After 1.5 s both meters are back at 1, and
        // the restart text has faded to clear.
        Assert.True(DialFillMeter.instance.bankAmount < 0.9f && RadialFillMeter.instance.fillAmount < 0.9f);
        Wait(1.5f);
        Assert.Equal(1, DialFillMeter.instance.bankAmount);
        Assert.Equal(1, Get<Image>("Radial Fill").fillAmount);
        Assert.Equal(Color.clear, Get<Text>("Restart Fade").color);
        Wait(3);
        Assert.True(Get<Image>("Go Flash").color.a < 1);
        Wait(1.5f);
        // The flash has faded below full alpha after 3 s, and 1.5 s later no object by that name
        // can be found.
        Assert.Null(Obj("Go Flash"));

        ParticleSystem sparks = Get<ParticleSystem>("Sparks");
        Assert.False(sparks.isPlaying);
        // Until fails the test if the sparks do not start within 10 game seconds, or do not stop
        // within 5 seconds after that.
        Until(() => sparks.isPlaying, 10);
        Until(() => !sparks.isPlaying, 5);
        Do("Horses BoostButton");
        // A boost places a clone of the effect under Boost Point, and the clone is gone again
        // within 2.1 s.
        Assert.NotNull(Obj("Boost Point/Boost FX(Clone)"));
        Wait(2.1f);
        Assert.Null(Obj("Boost Point/Boost FX(Clone)"));

        // The finishing order is set by hand to horses 2, 0, 1, so SetPostRace can run without the
        // race being finished.
        RACING_BettingLogic.instance.results = new List<int> { 2, 0, 1 };
        RACING_GUIController.instance.SetPostRace();
        Vector3 start = Obj("Cash Stack 0").transform.position;
        Wait(1);
        Assert.NotEqual(start, Obj("Cash Stack 0").transform.position);
        // A copy of the carrot is sent toward a target at (300, 300, 0), and after 0.9 s it must
        // be within 60 units of it.
        GameObject carrot = (GameObject)Object.Instantiate(Obj("Carrot"));
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(300, 300, 0);
        carrot.GetComponent<LerpCarrot>().StartLerp(target);
        Wait(0.9f);
        Assert.True(Vector3.Distance(carrot.transform.position, target.position) < 60);
        // The original carrot is started with no target argument. Within 3 s both it and the first
        // cash stack are gone.
        Do("Carrot StartLerp");
        Wait(3);
        Assert.Null(Obj("Cash Stack 0"));
        Assert.Null(Obj("Carrot"));
        // Starting from the menu hides the menu canvas and shows the main one.
        Do("Menu Canvas StartGame");
        Assert.False(Get<Canvas>("Menu Canvas").enabled);
        Assert.True(Get<Canvas>("Canvas").enabled);
    }
}
