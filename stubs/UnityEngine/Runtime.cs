// Stand-in for the engine's runtime services: time, input set by the host, player prefs on disk,
// level loading, logging, Resources read from the copied src/Resources folder, and web requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        /// <summary>
        /// Fixed at the host's step for every frame here. Unity's deltaTime is the measured length
        /// of the last frame.
        /// </summary>
        public static float deltaTime { get { return Player.deltaTime; } }
        public static float time { get { return (float)Player.now; } }
    }

    public enum KeyCode { None, Escape, Space, Return }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    // Input of the current frame, set by the host before the frame and cleared after it.
    public static class Input {
        internal static bool mouse, overUI;
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static List<Touch> touches = new List<Touch>();

        internal static void Press(bool onUI) {
            mouse = true;
            overUI = onUI;
        }
        internal static void Clear() {
            mouse = overUI = false;
            keys.Clear();
            touches.Clear();
        }

        /// <summary>
        /// A click reports both down and up true in the same frame here. Unity reports them in the
        /// separate frames where the button goes down and comes up.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouse; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    // Ints, floats and strings, kept in a file in the persistent data folder.
    public static class PlayerPrefs {
        static Dictionary<string, string> _values;
        static string _file;

        static Dictionary<string, string> Values {
            get {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != _file) {
                    _file = file;
                    _values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        static string Get(string key) {
            string v;
            return Values.TryGetValue(key, out v) ? v : null;
        }
        static void Set(string key, string value) {
            Values[key] = value;
            // Every set writes the file at once here. Unity writes its prefs to disk only on Save
            // or when the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0f) { var v = Get(key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void Save() {
            var values = Values;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(_file, JsonSerializer.Serialize(values));
        }
    }

    public static class Application {
        // Set by the host before anything reads it.
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
        public static string loadedLevelName = string.Empty;

        // The level loads at the end of the frame.
        public static void LoadLevel(string name) { Player.nextLevel = name; }
        public static void Quit() {
            Player.quit = true;
            Player.Print("quit");
        }
    }

    public static class Debug {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public static class Resources {
        static Dictionary<string, Object> _cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// Nothing is unloaded here and cached loads stay. Unity's version frees assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        static Object Load(string path, Type type) {
            string key = type.Name + ":" + path;
            Object o;
            if (_cache.TryGetValue(key, out o)) return o;
            var full = Path.Combine(Root, path);
            var dir = Path.GetDirectoryName(full);
            var file = !Directory.Exists(dir) ? null : typeof(ScriptableObject).IsAssignableFrom(type)
                ? (File.Exists(full + ".json") ? full + ".json" : null)
                : Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
            if (file == null) return null;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(full);
            _cache[key] = o;
            var text = o as TextAsset;
            if (text != null) text.text = File.ReadAllText(file);
            if (o is ScriptableObject) {
                foreach (var p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject()) {
                    var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    f.SetValue(o, Convert(p.Value, f.FieldType));
                }
            }
            return o;
        }

        // JSON to a field's type: engine objects by Resources path, enums by name, Vector3 as [x,y,z].
        static object Convert(JsonElement e, Type t) {
            if (e.ValueKind == JsonValueKind.Null) return null;
            if (typeof(Object).IsAssignableFrom(t)) return Load(e.GetString(), t);
            if (t.IsEnum) return Enum.Parse(t, e.GetString());
            if (t == typeof(Vector3)) {
                var a = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0f);
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = e.EnumerateArray().Select(x => Convert(x, et)).ToArray();
                var arr = Array.CreateInstance(et, items.Length);
                Array.Copy(items, arr, items.Length);
                return t.IsArray ? arr : Activator.CreateInstance(t, new object[] { arr });
            }
            return e.Deserialize(t);
        }
    }

    // Performs the GET at once; on failure error holds the reason, as on a phone with no network.
    public class WWW : CustomYieldInstruction {
        public string text = string.Empty;
        public string error;
        public WWW(string url) {
            try {
                using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) }) text = http.GetStringAsync(url).Result;
            } catch (Exception e) {
                error = (e.InnerException ?? e).Message;
            }
        }
        /// <summary>
        /// Always true here, since the download ended in the constructor. In Unity it turns true
        /// only when the request finishes.
        /// </summary>
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld {
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode mode) {
            // Only prints the path here. Unity plays the video full screen on a handheld device.
            Player.Print("movie: " + path);
        }
    }
}
