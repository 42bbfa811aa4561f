// Plain stand-ins for Unity's services and plugins: PlayerPrefs (a text file), Debug (stderr), Resources, Analytics, Social, Purchasing and ELANNotification (logged).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    // Kept in one text file (UNITY_PLAYERPREFS, else playerprefs.txt), one "type key value" line
    // per key, tab-separated; read on first use, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> values;
        static string path;

        internal static void Forget()
        {
            values = null;
        }

        static Dictionary<string, (char type, string value)> Values
        {
            get
            {
                if (values == null)
                {
                    path = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                    path = string.IsNullOrEmpty(path) ? "playerprefs.txt" : path;
                    values = new Dictionary<string, (char, string)>();
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t', 3);
                            values[parts[1]] = (parts[0][0], parts[2]);
                        }
                    }
                }
                return values;
            }
        }

        static void Set(string key, char type, string value)
        {
            Values[key] = (type, value);
            // Every set rewrites the whole file. Unity's PlayerPrefs keeps changes in memory until
            // PlayerPrefs.Save is called or the application quits normally.
            Save();
        }

        static string Get(string key, char type) => Values.TryGetValue(key, out (char type, string value) v) && v.type == type ? v.value : null;

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));

        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));

        public static void SetString(string key, string value) => Set(key, 's', value ?? "");

        public static int GetInt(string key) =>
            int.TryParse(Get(key, 'i'), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : 0;

        public static float GetFloat(string key) =>
            float.TryParse(Get(key, 'f'), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;

        public static string GetString(string key) => Get(key, 's') ?? "";

        public static bool HasKey(string key) => Values.ContainsKey(key);

        static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, (char type, string value)> kv in Values)
            {
                lines.Add(kv.Value.type + "\t" + kv.Key + "\t" + kv.Value.value);
            }
            File.WriteAllLines(path, lines);
        }
    }

    // One line each to standard error, at call time.
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(Format(message));
        }

        public static void LogWarning(object message)
        {
            // This is the same line Log writes, with no severity mark, whereas Unity records
            // warnings and errors under their own log types.
            Console.Error.WriteLine(Format(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(Format(message));
        }

        /// <summary>
        /// A score is printed here with its value, user and rank, whereas Unity's Debug.Log prints
        /// the object's own ToString.
        /// </summary>
        static string Format(object message) => message == null ? "Null"
            : message is IScore s ? "Score " + s.value + " by " + s.userID + " (rank " + s.rank + ")" : message.ToString();
    }

    // What the host registered under a path, else null.
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object obj)
        {
            assets[path] = obj;
        }

        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;
    }

    // The local player only: sign-in succeeds, achievement progress is kept in memory, and
    // leaderboards hold no scores.
    public static class Social
    {
        static readonly LocalUser user = new LocalUser();
        static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public static ILocalUser localUser => user;

        internal static void Clear()
        {
            user.authenticated = false;
            achievements.Clear();
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            achievements[achievementID] = new Achievement { id = achievementID, percentCompleted = progress };
            callback?.Invoke(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            callback?.Invoke(new List<IAchievement>(achievements.Values).ToArray());
        }

        public static ILeaderboard CreateLeaderboard() => new Leaderboard();

        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        sealed class Achievement : IAchievement
        {
            public string id { get; set; }

            public double percentCompleted { get; set; }

            public bool completed => percentCompleted >= 100;
        }

        sealed class Leaderboard : ILeaderboard
        {
            public string id { get; set; }

            public IScore[] scores { get; private set; } = new IScore[0];

            public void LoadScores(Action<bool> callback)
            {
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }

        double percentCompleted { get; set; }

        bool completed { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }

        IScore[] scores { get; }

        void LoadScores(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }

        long value { get; set; }

        int rank { get; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        // Logs one line "Analytics event: <name> {k: v, ...}".
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            List<string> pairs = new List<string>();
            foreach (KeyValuePair<string, object> kv in eventData ?? new Dictionary<string, object>())
            {
                pairs.Add(kv.Key + ": " + Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            }
            Debug.Log("Analytics event: " + customEventName + " {" + string.Join(", ", pairs) + "}");
            // This always gives Ok and sends nothing, whereas Unity's CustomEvent can return other
            // results, such as when analytics is disabled or not initialized.
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Purchasing
{
    // An empty placeholder: the scripts only import this namespace.
    public static class UnityPurchasing
    {
    }
}

public enum EnumTimeType
{
    addSecond,
    addMinute,
    addHour
}

// Stand-in for the local-notification plugin: send() logs the notification and when it is due.
public class ELANNotification
{
    public string message;
    public string title;
    public int repetition;
    public int delay;
    public EnumTimeType delayTypeTime;
    public bool useSound;
    public bool useVibration;

    public void send()
    {
        string unit = delayTypeTime == EnumTimeType.addSecond ? "seconds" : delayTypeTime == EnumTimeType.addMinute ? "minutes" : "hours";
        UnityEngine.Debug.Log("Notification '" + title + "': " + message + " (due in " + delay + " " + unit + ")");
    }
}
