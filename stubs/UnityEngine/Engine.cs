// Stand-in for the Unity engine: Application, Time, Input, Random, PlayerPrefs, Resources, Debug, WWW, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
    }

    public sealed class Application
    {
        public static string persistentDataPath => UnityHost.PersistentDataPath;
        public static string streamingAssetsPath => UnityHost.StreamingAssetsPath;
        public static RuntimePlatform platform => UnityHost.Platform;
        public static bool isLoadingLevel => UnityHost.IsLoading;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        /// <summary>Queued: the scene is built at the start of the next frame.</summary>
        public static void LoadLevelAdditive(string name) => UnityHost.QueueScene(name, true);
        /// <summary>Queued: at the start of the next frame the scene's roots (but DontDestroyOnLoad ones) go, then the scene is built.</summary>
        public static void LoadLevel(string name) => UnityHost.QueueScene(name, false);
        /// <summary>Does not exit: sets UnityHost.QuitRequested.</summary>
        public static void Quit() => UnityHost.QuitRequested = true;
        public static void OpenURL(string url) { }
    }

    public sealed class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    /// <summary>Driven by UnityHost: held keys and buttons persist, down/up flags and touches last one frame.</summary>
    public sealed class Input
    {
        internal static Vector3 s_mouse;
        internal static Touch[] s_touches = new Touch[0];
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();

        internal static KeyCode MouseKey(int button) => KeyCode.Mouse0 + button;
        internal static void Set(KeyCode key, bool pressed)
        {
            if (pressed == s_held.Contains(key)) return;
            if (pressed) { s_held.Add(key); s_down.Add(key); }
            else { s_held.Remove(key); s_up.Add(key); }
        }
        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); s_touches = new Touch[0]; }
        internal static void Reset() { EndFrame(); s_held.Clear(); s_mouse = Vector3.zero; }

        public static Vector3 mousePosition => s_mouse;
        public static bool GetMouseButton(int button) => s_held.Contains(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => s_down.Contains(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => s_up.Contains(MouseKey(button));
        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool anyKey => s_held.Count > 0;
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
    }

    public sealed class Random
    {
        private static System.Random s_rng = new System.Random();
        public static void InitState(int seed) => s_rng = new System.Random(seed);
        /// <summary>max is excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);
        public static float Range(float min, float max) => min + (float)s_rng.NextDouble() * (max - min);
        public static float value => (float)s_rng.NextDouble();
    }

    /// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath, written on every change.</summary>
    public sealed class PlayerPrefs
    {
        private static JObject s_data;
        private static string s_path;

        private static JObject Data
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_data != null && path == s_path) return s_data;
                s_path = path;
                s_data = new JObject();
                try
                {
                    if (File.Exists(path))
                        s_data = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(path),
                            new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new JObject();
                }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't read " + path + ": " + e.Message); }
                return s_data;
            }
        }

        private static void Put(string key, JToken value) { Data[key] = value; Save(); }
        private static JToken Get(string key) => Data.TryGetValue(key, out var t) ? t : null;

        public static void SetInt(string key, int value) => Put(key, new JValue((long)value));
        public static void SetFloat(string key, float value) => Put(key, new JValue((double)value));
        public static void SetString(string key, string value) => Put(key, new JValue(value ?? ""));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key) is JValue { Type: JTokenType.Integer } v ? (int)v : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) =>
            Get(key) is JValue { Type: JTokenType.Float or JTokenType.Integer } v ? (float)v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key) is JValue { Type: JTokenType.String } v ? (string)v : defaultValue;
        public static bool HasKey(string key) => Get(key) != null;
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void DeleteAll() { Data.RemoveAll(); Save(); }
        public static void Save()
        {
            var data = Data;
            try { File.WriteAllText(s_path, data.ToString(Formatting.Indented)); }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs: can't write " + s_path + ": " + e.Message); }
        }
    }

    /// <summary>Prefabs registered with UnityHost.RegisterPrefab; null for unknown names.</summary>
    public sealed class Resources
    {
        public static Object Load(string path) => UnityHost.LoadPrefab(path);
        public static T Load<T>(string path) where T : Object
        {
            var go = UnityHost.LoadPrefab(path);
            if (go == null) return null;
            return go as T ?? (typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)go.GetComponent(typeof(T)) : null);
        }
    }

    /// <summary>Writes to stderr, so the screen printed on stdout stays clean.</summary>
    public sealed class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message ?? "Null"));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void Assert(bool condition) { }
        public static void Assert(bool condition, object message) { }
    }

    public sealed class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public sealed class SystemInfo
    {
        /// <summary>A stable hex id derived from the data folder: each folder is its own device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var hash = SHA1.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal System.Collections.IEnumerator _routine;
        internal object _wait;
        internal float _resumeAt;
        internal int _lastFrame;
        internal bool _done;
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>Reads file:// URLs and plain paths from disk at once; there is no network here.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                error = "no network";
                return;
            }
            var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            try
            {
                bytes = File.ReadAllBytes(path);
                using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) text = reader.ReadToEnd();
                texture = new Texture2D();
            }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string text { get; }
        public string error { get; }
        public Texture2D texture { get; }
        public bool isDone => true;
        public float progress => 1f;
        public override bool keepWaiting => !isDone;
        public void Dispose() { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
}

namespace UnityEngine.UI
{
    // Only here so that `using UnityEngine.UI;` compiles (MainMenuController.cs); the game uses nothing from it.
    internal class UiNamespacePlaceholder { }
}
