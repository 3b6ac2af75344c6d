// Stand-in for the Unity engine (not Unity's code): time, application, player prefs, log and audio.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float time { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.GetTempPath();
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>Integer preferences, kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, int> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, int>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int eq = line.LastIndexOf('=');
                    if (eq > 0 && int.TryParse(line.Substring(eq + 1), out int v)) values[line.Substring(0, eq)] = v;
                }
            return values;
        }

        internal static void Reload() => values = null;

        public static int GetInt(string key, int defaultValue) => Values().TryGetValue(key, out int v) ? v : defaultValue;

        /// <summary>
        /// Unlike Unity, which writes preferences to disk on Save or on quit, every SetInt here
        /// rewrites the whole file at once, one key=value line per key.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in values) lines.Add(kv.Key + "=" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("log: " + message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.WriteLine("error: " + message);
        }
    }

    public class AudioClip : Object
    {
        /// <summary>The stand-in's way to make a silent clip with a name (the host's placeholder sounds).</summary>
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Plays nothing; isPlaying tells whether a clip was started and not stopped.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        internal bool playing;

        public bool isPlaying => playing;

        public void PlayDelayed(float delay) => playing = clip != null;
        public void PlayOneShot(AudioClip clip) { }
        public void Stop() => playing = false;
    }
}
