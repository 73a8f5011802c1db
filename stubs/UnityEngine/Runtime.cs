// Stand-in for Unity's run-time services: Time (simulated frames), Input (state the host sets),
// Screen, Application (a settable persistentDataPath; Quit sends OnApplicationQuit), SystemInfo, PlayerPrefs (kept in a file
// under persistentDataPath) and Debug (console output while logging is enabled).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Here realtimeSinceStartup moves only by the simulated frame given to Advance. In Unity
        /// it follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;

        internal static void Advance(float frame)
        {
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
            realtimeSinceStartup += frame;
        }
    }

    // The host sets the pointer; Press/Release make the button edges seen during the next frame.
    public static class Input
    {
        static bool held, down, up;
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static bool anyKeyDown => down;
        /// <summary>
        /// Only button 0 can ever be held or released in this stub. Unity reports every mouse
        /// button.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static void Press()
        {
            held = true;
            down = true;
        }

        public static void Release()
        {
            if (held) up = true;
            held = false;
        }

        internal static void EndFrame()
        {
            down = false;
            up = false;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { Android = 11, IPhonePlayer = 8 }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "UnityPlayer");

        /// <summary>Settable by the host; the folder is created when set.</summary>
        public static string persistentDataPath
        {
            get => dataPath;
            set
            {
                dataPath = value;
                Directory.CreateDirectory(value);
            }
        }

        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always Android here. Unity reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool quitRequested { get; private set; }
        public static void Quit()
        {
            quitRequested = true;
            Engine.Quit();
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => true;
        public static string deviceUniqueIdentifier => Environment.MachineName.GetHashCode().ToString("x8");
    }

    public static class PlayerPrefs
    {
        static string loadedFrom;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        // One "key<TAB>value" line per entry; values carry a type letter (i or s).
        static Dictionary<string, string> Values
        {
            get
            {
                if (loadedFrom == File) return values;
                loadedFrom = File;
                values = System.IO.File.Exists(File)
                    ? System.IO.File.ReadAllLines(File).Select(l => l.Split('\t')).ToDictionary(p => Unescape(p[0]), p => Unescape(p[1]))
                    : new Dictionary<string, string>();
                return values;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

        static void Write()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllLines(File, values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once. Unity keeps changes in memory until
            // PlayerPrefs.Save or quit.
            Write();
        }

        static string Get(string key, char type) => Values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(1) : null;

        public static void SetInt(string key, int value) => Set(key, "i" + value);
        public static void SetString(string key, string value) => Set(key, "s" + value);
        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string v ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;

        public static void DeleteAll()
        {
            Values.Clear();
            Write();
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message)
        {
            if (unityLogger.logEnabled) Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine("Error: " + message);
        }
    }
}
