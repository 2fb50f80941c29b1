// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement,
// UnityEngine.SocialPlatforms): scene loading, input, PlayerPrefs kept in a JSON file, JsonUtility,
// Resources, Application, Debug and Social's local platform.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }

    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { English, Japanese }

    public static class Input
    {
        static bool held, wasHeld, down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Where the finger is and whether it touches, from the next frame on.</summary>
        public static void Touch(Vector2 position, bool touching)
        {
            mousePosition = position;
            held = touching;
        }

        /// <summary>A key pressed in the next frame.</summary>
        public static void Press(KeyCode key) => keys.Add(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);

        internal static void NewFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            keysNow.Clear();
            keysNow.UnionWith(keys);
            keys.Clear();
        }

        internal static void EndFrame() => wasHeld = held;

        internal static void Clear()
        {
            held = wasHeld = down = up = false;
            keys.Clear();
            keysNow.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Application
    {
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English;
        public static string identifier => "local.puzzle";
        public static string dataPath => Directory.GetCurrentDirectory();
        public static int targetFrameRate;
        public static void OpenURL(string url) => Console.WriteLine("[browser] open " + url);
    }

    /// <summary>Kept in a JSON file: PLAYERPREFS_PATH, default playerprefs.json in the working directory.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> data;
        static string loadedPath;
        static DateTime loadedStamp;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                var stamp = File.Exists(Path) ? File.GetLastWriteTimeUtc(Path) : DateTime.MinValue;
                if (data == null || loadedPath != Path || stamp != loadedStamp)
                {
                    data = stamp == DateTime.MinValue ? new Dictionary<string, JsonElement>()
                        : JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path));
                    loadedPath = Path;
                    loadedStamp = stamp;
                }
                return data;
            }
        }

        static void Set(string key, object value)
        {
            Data[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(Path, JsonSerializer.Serialize(Data));
            loadedStamp = File.GetLastWriteTimeUtc(Path);
        }

        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key)
        {
            if (Data.Remove(key)) Save();
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Data.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }

    /// <summary>Assets by path, as the program that plays the game registers them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();
        public static void Register(string path, params Object[] items) => assets[path] = items;
        public static T Load<T>(string path) where T : Object => LoadAll<T>(path).FirstOrDefault();
        public static T[] LoadAll<T>(string path) where T : Object =>
            assets.TryGetValue(path, out var items) ? items.OfType<T>().ToArray() : new T[0];
    }

    /// <summary>Unity's local platform: sign-in succeeds, the best score per board is kept.</summary>
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        static LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> best = new Dictionary<string, long>();
        public static SocialPlatforms.ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!best.TryGetValue(board, out var old) || score > old) best[board] = score;
            Console.WriteLine("[leaderboard] report " + score + " to '" + board + "'");
            callback(true);
        }

        public static void ShowLeaderboardUI() =>
            Console.WriteLine("[leaderboard] " + (best.Count == 0 ? "no scores" : string.Join(", ", best.Select(kv => "'" + kv.Key + "'=" + kv.Value))));

        internal static void Reset()
        {
            user = new LocalUser();
            best.Clear();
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
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Takes effect after the current frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
