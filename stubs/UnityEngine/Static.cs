// A plain stand-in for the Unity engine, not Unity itself: time, chance, the application and
// PlayerPrefs, kept in one JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random {
        private static System.Random source = new System.Random();

        public static void InitState(int seed) {
            source = new System.Random(seed);
        }

        /// <summary>max excluded.</summary>
        public static int Range(int min, int max) {
            return source.Next(min, max);
        }
    }

    public static class Application {
        public static int targetFrameRate { get; set; }

        /// <summary>Raised by Quit: the start stops its loop.</summary>
        public static event Action quitting;

        public static void Quit() {
            if (quitting != null) {
                quitting();
            }
        }
    }

    /// <summary>
    /// The keys live in the file named by PLAYERPREFS_FILE, else PlayerPrefs.json in the working
    /// directory, rewritten on each SetString.
    /// </summary>
    public static class PlayerPrefs {
        public static string GetString(string key) {
            string value;
            return Load().TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value) {
            Dictionary<string, string> prefs = Load();
            prefs[key] = value;
            File.WriteAllText(FilePath(), JsonSerializer.Serialize(prefs, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        private static Dictionary<string, string> Load() {
            string path = FilePath();
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
        }

        private static string FilePath() {
            return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json";
        }
    }
}

namespace UnityEngine.SceneManagement {
    /// <summary>Nothing of it is used: the scripts name its namespace only.</summary>
    public static class SceneManager {
    }
}

namespace UnityEngine.Events {
    /// <summary>Nothing of it is used: the scripts name its namespace only.</summary>
    public class UnityEvent {
    }
}
