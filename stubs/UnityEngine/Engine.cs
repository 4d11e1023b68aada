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
        Android = 11, LinuxPlayer = 13
    }

    public sealed class Application
    {
        public static string persistentDataPath => UnityHost.PersistentDataPath;
        public static string streamingAssetsPath => UnityHost.StreamingAssetsPath;
        /// <summary>
        /// Always LinuxPlayer, since UnityHost.Platform is fixed, whatever machine runs it; Unity
        /// reports the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => UnityHost.Platform;
        public static bool isLoadingLevel => UnityHost.IsLoading;
        /// <summary>Queued: the scene is built at the start of the next frame.</summary>
        public static void LoadLevelAdditive(string name) => UnityHost.QueueScene(name, true);
        /// <summary>Does not exit: sets UnityHost.QuitRequested.</summary>
        public static void Quit() => UnityHost.QuitRequested = true;
    }

    public sealed class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            time += deltaTime;
            frameCount++;
        }
    }

    /// <summary>
    /// There is no Began member here, so a Touch's default phase 0 has no name, while in Unity
    /// Began is 0 and marks a touch's first frame.
    /// </summary>
    public enum TouchPhase { Moved = 1, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27,
        Mouse0 = 323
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

        public static Vector3 mousePosition => s_mouse;
        public static bool GetMouseButton(int button) => s_held.Contains(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => s_down.Contains(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => s_up.Contains(MouseKey(button));
        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static Touch[] touches => (Touch[])s_touches.Clone();
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
    }

    public sealed class Random
    {
        private static System.Random s_rng = new System.Random();
        /// <summary>
        /// Reseeds System.Random, so a given seed yields different numbers than in Unity, which
        /// uses its own Xorshift generator.
        /// </summary>
        public static void InitState(int seed) => s_rng = new System.Random(seed);
        /// <summary>max is excluded; min when max &lt;= min.</summary>
        public static int Range(int min, int max) => max <= min ? min : s_rng.Next(min, max);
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
                if (s_data != null) return s_data;
                s_path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                s_data = new JObject();
                if (File.Exists(s_path))
                    s_data = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(s_path),
                        new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new JObject();
                return s_data;
            }
        }

        private static void Put(string key, JToken value) { Data[key] = value; Save(); }
        private static JToken Get(string key) => Data.TryGetValue(key, out var t) ? t : null;

        public static void SetInt(string key, int value) => Put(key, new JValue((long)value));
        public static void SetString(string key, string value) => Put(key, new JValue(value ?? ""));
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key) is JValue { Type: JTokenType.Integer } v ? (int)v : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key) is JValue { Type: JTokenType.String } v ? (string)v : defaultValue;
        public static bool HasKey(string key) => Get(key) != null;
        public static void DeleteAll() { Data.RemoveAll(); Save(); }
        public static void Save()
        {
            var data = Data;
            File.WriteAllText(s_path, data.ToString(Formatting.Indented));
        }
    }

    /// <summary>Prefabs registered with UnityHost.RegisterPrefab; null for unknown names.</summary>
    public sealed class Resources
    {
        public static Object Load(string path) => UnityHost.LoadPrefab(path);
    }

    /// <summary>Writes to stderr, so the screen printed on stdout stays clean.</summary>
    public sealed class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + (message ?? "Null"));
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + (message ?? "Null"));
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720, whereas Unity reports the real screen or window size.
        /// </summary>
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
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

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal System.Collections.IEnumerator _routine;
        internal object _wait;
        internal float _resumeAt;
        internal int _lastFrame;
        internal bool _done;
    }

    /// <summary>
    /// Empty here, whereas Unity's CustomYieldInstruction has an abstract keepWaiting that the
    /// engine polls; UnityHost waits only on WWW among these.
    /// </summary>
    public abstract class CustomYieldInstruction { }

    /// <summary>Reads file:// URLs from disk at once; there is no network here.</summary>
    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                error = "no network";
                return;
            }
            try
            {
                bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
                texture = new Texture2D();
            }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; }
        public byte[] bytes { get; }
        public string error { get; }
        public Texture2D texture { get; }
        public bool isDone => true;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.UI
{
    // Only here so that `using UnityEngine.UI;` compiles (MainMenuController.cs); the game uses nothing from it.
    internal class UiNamespacePlaceholder { }
}
