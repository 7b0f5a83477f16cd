// Stand-in for Unity's engine API (UnityEngine): Application, PlayerPrefs, Screen, Cursor, SystemInfo, QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {

    public static class Application {
        static string dataDir;
        static string DataDir {
            get {
                if (dataDir != null) return dataDir;
                var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                // Without the GAME_DATA_DIR variable, the folder is a fixed one under the user
                // profile. Unity's path instead depends on the platform and on the company and
                // product names.
                if (string.IsNullOrEmpty(d)) d = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "HexDeckBuilder");
                Directory.CreateDirectory(d);
                return dataDir = d;
            }
        }
        internal static void ResetDataDir() => dataDir = null;
        public static string persistentDataPath => DataDir;
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused { get; internal set; } = true;
        public static bool runInBackground { get; set; }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "";
        public static event Action<bool> focusChanged;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;
        public static void Quit() => Quit(0);
        public static void Quit(int exitCode) {
            if (wantsToQuit != null) foreach (Func<bool> f in wantsToQuit.GetInvocationList()) if (!f()) return;
            Engine.Quit();
            quitting?.Invoke();
        }
        /// <summary>
        /// Only logs the URL here, unlike Unity, which opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        internal static void SetFocus(bool focused) { isFocused = focused; focusChanged?.Invoke(focused); }
    }

    public static class PlayerPrefs {
        class Store { public Dictionary<string, int> ints = new(); public Dictionary<string, float> floats = new(); public Dictionary<string, string> strings = new(); }
        static Store store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");
        static Store S {
            get {
                if (store != null) return store;
                try { store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : null; } catch (Exception ex) { Debug.LogWarning("PlayerPrefs: " + ex.Message); }
                return store ??= new Store();
            }
        }
        internal static void Unload() => store = null;
        /// <summary>
        /// Each set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void Save() => File.WriteAllText(FilePath, JsonConvert.SerializeObject(S, Formatting.Indented));
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class Screen {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// The new size applies at once here. Unity applies it when the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; fullScreen = mode != FullScreenMode.Windowed; }
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
    }

    public enum CursorMode { Auto, ForceSoftware }
    public static class Cursor {
        public static bool visible { get; set; } = true;
    }


}
