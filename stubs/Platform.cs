// Stand-in for the Unity engine's platform services: Debug, Application, PlayerPrefs (kept in a
// file in the working folder), SceneManager, UI texts and sliders, and the Analytics package, which
// prints its events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        LinuxPlayer
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Fixed at LinuxPlayer whatever machine runs it, unlike Unity, which reports the platform
        /// the player was built for.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// Only prints the address, unlike Unity's OpenURL, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Open URL: " + url);
    }

    // Saved to PlayerPrefs.txt on each change, one "key type value" line a key
    public static class PlayerPrefs
    {
        private const string path = "PlayerPrefs.txt";
        private static Dictionary<string, object> saved;

        private static Dictionary<string, object> Saved
        {
            get
            {
                if (saved == null)
                {
                    saved = new Dictionary<string, object>();
                    // Each saved line is split on tabs, and its middle field picks how the value
                    // is parsed back, with anything other than int or float kept as a string.
                    foreach (string[] line in File.Exists(path) ? File.ReadAllLines(path).Select(line => line.Split('\t')) : new string[0][])
                    {
                        saved[line[0]] = line[1] == "int" ? int.Parse(line[2]) : line[1] == "float" ? float.Parse(line[2], CultureInfo.InvariantCulture) : line[2];
                    }
                }
                return saved;
            }
        }

        public static bool HasKey(string key) => Saved.ContainsKey(key);
        public static int GetInt(string key) => Saved.TryGetValue(key, out object value) && value is int i ? i : 0;
        public static float GetFloat(string key) => Saved.TryGetValue(key, out object value) && value is float f ? f : 0f;
        public static string GetString(string key) => Saved.TryGetValue(key, out object value) && value is string s ? s : "";
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            Saved.Clear();
            Save();
        }

        static void Set(string key, object value)
        {
            Saved[key] = value;
            Save();
        }

        static void Save()
        {
            File.WriteAllLines(path, Saved.Select(pair => pair.Key + "\t" + (pair.Value is int ? "int" : pair.Value is float ? "float" : "string") + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static string activeScene = "";

        /// <summary>
        /// The name is empty unless code sets activeScene, unlike Unity, which names the loaded
        /// scene.
        /// </summary>
        public static Scene GetActiveScene() => new Scene { name = activeScene };
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics event: " + customEventName + string.Concat(eventData.Select(pair => $" {pair.Key}={pair.Value}")));
        }
    }
}

namespace AOT
{
    // Unity's AOT namespace; the ad network files only name it
    internal static class Placeholder
    {
    }
}
