using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh PlayerPrefs file and a fresh engine, loads scenes with the host
/// example's builders and presses buttons with its commands.
/// </summary>
public abstract class Play : IDisposable
{
    static bool registered;
    protected readonly StringWriter log = new StringWriter();
    readonly string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".playerprefs");

    protected Play()
    {
        CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-US");
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
        UnityHost.Reset();
        if (!registered) Scenes.Register();
        registered = true;
        Console.SetError(log);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }

    protected static void Do(string command)
    {
        Assert.Equal("", Program.Command(command));
    }

    protected static void Wait(float seconds)
    {
        UnityHost.Run(seconds, Program.FrameStep);
    }

    // Runs frames until the condition holds, failing after the given game seconds.
    protected static void Until(Func<bool> condition, float seconds = 60)
    {
        for (float t = 0; !condition(); t += Program.FrameStep)
        {
            Assert.True(t < seconds, "timed out");
            UnityHost.Frame(Program.FrameStep);
        }
    }

    protected static GameObject Obj(string name)
    {
        return Program.FindObject(name, false);
    }

    protected static T Get<T>(string name) where T : Component
    {
        return Obj(name).GetComponent<T>();
    }

    protected static string TextOf(string name)
    {
        return Get<Text>(name).text;
    }

    protected static bool Shown(string name)
    {
        return Obj(name).activeInHierarchy;
    }

    // From the title to the stable, the tutorial's first step buying horse 0 and its end skipped.
    protected static void ToStable(bool tutorial = true)
    {
        UnityHost.LoadScene("Title");
        Wait(2.1f);
        Assert.Equal("RacerSelect", UnityHost.SceneName);
        if (!tutorial) return;
        Do("FUE NextPanel 1");
        Do("FUE NextPanel 99");
    }

    // From the stable into track A with horse 0 and jockey 2, to the start of the countdown.
    protected static void ToRace(string track = "A", int jockey = 2)
    {
        ToStable();
        Do("Racer Select LookAtHorse 0");
        Do("Racer Select SelectTrack" + track);
        Do("Racer Select SetJockeyNumber " + jockey);
        Wait(1.2f);
        Assert.Equal("RaceTrack", UnityHost.SceneName);
    }

    // Runs the countdown until the horses are off and up to speed.
    protected static void ToRunning()
    {
        Until(() => Racer(0).path.speed > 0, 10);
        Wait(1.1f);
    }

    protected static RACING_Racer Racer(int index)
    {
        return RACING_CameraSelector.instance.Racer[index];
    }

    // Fixes a racer's speed, as its Inspector values would.
    protected static void Speed(int index, float speed)
    {
        Racer(index).baseSpeed = Racer(index).maxSpeed = Racer(index).runSpeed = speed;
    }

    protected static void ToResults()
    {
        Until(() => RACING_EventController.instance.inScore, 120);
        Wait(0.1f);
    }
}
