// Stand-in for Unity's Debug, Application, PlayerPrefs (one JSON file in Application.persistentDataPath), Random,
// ScriptableObject, the inspector attributes and the asset types (blank placeholders: no art ships).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Exceptions logged since the engine was reset (what Unity shows in red in the console).</summary>
        public static readonly List<Exception> s_Exceptions = new List<Exception>();
        internal static void Reset() => s_Exceptions.Clear();

        static void Write(LogType type, string message)
        {
            string line = (message ?? "Null").Replace("\r", "").Replace('\n', ' ');
            string prefix = type == LogType.Log ? "" : type + ": ";
            lock (Console.Out) Console.Out.WriteLine(prefix + line);
            Application.RaiseLog(line, type);
        }
        static string Str(object o) => o?.ToString() ?? "Null";

        public static void Log(object message) => Write(LogType.Log, Str(message));
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write(LogType.Warning, Str(message));
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write(LogType.Error, Str(message));
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception)
        {
            s_Exceptions.Add(exception);
            var frame = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message} {frame}");
        }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, Str(message)); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        internal static bool s_Quit;
        static string s_DataPath;
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void RaiseLog(string msg, LogType type) => logMessageReceived?.Invoke(msg, "", type);
        internal static void ResetEvents() => logMessageReceived = null;

        /// <summary>Where PlayerPrefs and saves live; the Player takes it from --data DIR.</summary>
        public static string persistentDataPath
        {
            get => s_DataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "PlayerData");
            set { s_DataPath = value; PlayerPrefs.Reset(); }
        }
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isQuitting => s_Quit;

        public static void Quit() => Quit(0);
        public static void Quit(int exitCode)
        {
            if (s_Quit) return;
            Lifecycle.Broadcast("OnApplicationQuit", null, null);
            PlayerPrefs.Save();
            s_Quit = true;
            Debug.Log("Application.Quit");
        }
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        /// <summary>The OS paused or resumed the app: OnApplicationPause(bool) to every script.</summary>
        public static void SendPause(bool paused) => Lifecycle.Broadcast("OnApplicationPause", paused, typeof(bool));
    }

    public static class PlayerPrefs
    {
        static JObject s_Data;
        static string File_ => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reset() => s_Data = null;
        static JObject Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                s_Data = File.Exists(File_) ? JObject.Parse(File.ReadAllText(File_)) : new JObject();
                return s_Data;
            }
        }
        static void Set(string key, JToken v) { Data[key] = v; Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v.Type == JTokenType.Integer ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && (v.Type == JTokenType.Float || v.Type == JTokenType.Integer) ? (float)v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v.Type == JTokenType.String ? (string)v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
        public static void Save()
        {
            if (s_Data == null) return;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(File_, s_Data.ToString(Formatting.Indented));
        }
    }

    /// <summary>Seeded differently at each start, as the engine does; a test that needs a fixed draw calls InitState.</summary>
    public static class Random
    {
        static System.Random s_Rng = new System.Random();
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : s_Rng.Next(minInclusive, maxExclusive);
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)s_Rng.NextDouble() * (maxInclusive - minInclusive);
        public static float value => (float)s_Rng.NextDouble();
        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; } }
    }

    public class ScriptableObject : Object
    {
        internal void Loaded()
        {
            foreach (var m in new[] { "Awake", "OnEnable" })
            {
                var mi = GetType().GetMethod(m, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try { mi?.Invoke(this, null); } catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    // ---- inspector attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    // ---- assets: blank placeholders ----
    public class Texture : Object { public virtual int width { get; set; } = 4; public virtual int height { get; set; } = 4; }
    public class Texture2D : Texture { }
    public class Sprite : Object
    {
        public Texture2D texture { get; set; } = new Texture2D();
        public Rect rect => new Rect(0, 0, texture.width, texture.height);
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0));
    }
    public class Shader : Object { }
    public class AnimationClip : Object { public float length { get; set; } = 1f; }
    public class RuntimeAnimatorController : Object { }
    public class Mesh : Object { }
}
