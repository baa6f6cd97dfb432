// Stand-in for the Unity engine's runtime services: Debug, Time, Input (with the device location the Player is
// given), Application, Screen, SystemInfo, PlayerPrefs kept in a JSON file, JsonUtility, and the attributes scripts use.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where the log goes; the Player and tests may listen.</summary>
        public static event Action<string> Logged;
        static void Write(string kind, object message)
        {
            var line = kind + message;
            Console.WriteLine(line);
            Logged?.Invoke(line);
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double last, scaled;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time => (float)scaled;
        internal static void Advance()
        {
            var now = clock.Elapsed.TotalSeconds;
            unscaledDeltaTime = (float)Math.Min(now - last, 0.1);
            last = now;
            deltaTime = unscaledDeltaTime * timeScale;
            scaled += deltaTime;
        }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        /// <summary>With no pointer moved, it rests at the screen's centre.</summary>
        public static Vector3 mousePosition { get; set; } = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        public static LocationService location { get; } = new LocationService();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports a button press this frame;
        /// GetMouseButtonUp below is likewise always false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        /// <summary>Presses a key for one frame (the Player's `back` presses Escape).</summary>
        public static void PressKey(KeyCode key) { down.Add(key); held.Add(key); }
        /// <summary>Keeps a pressed key down for one more frame: held, with no new press.</summary>
        public static void HoldKey(KeyCode key) => held.Add(key);
        /// <summary>
        /// Clears held keys too, so GetKey is true only in a frame where PressKey or HoldKey was
        /// called, whereas in Unity a key stays held until it is released.
        /// </summary>
        internal static void EndFrame() { down.Clear(); held.Clear(); }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
    }

    /// <summary>The device's location: the Player's --location; without it, the user has location turned off.</summary>
    public class LocationService
    {
        /// <summary>Set by the Player from --location; null when none was given.</summary>
        public static Vector2? DeviceLocation;
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData => DeviceLocation.HasValue && status == LocationServiceStatus.Running
            ? new LocationInfo { latitude = DeviceLocation.Value.x, longitude = DeviceLocation.Value.y }
            : default;
        /// <summary>
        /// Status changes at once to Running or Failed, unlike Unity, which goes through
        /// Initializing first.
        /// </summary>
        public void Start() => status = DeviceLocation.HasValue ? LocationServiceStatus.Running : LocationServiceStatus.Failed;
        public void Stop() => status = LocationServiceStatus.Stopped;
    }

    public enum RuntimePlatform { IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// A fixed value here; Unity gives the platform the player actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>No browser here: the address is logged.</summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static bool Quitting { get; private set; }
        /// <summary>
        /// Only logs and sets Quitting; unlike Unity, the process is not ended here.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); Quitting = true; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
        public static bool fullScreen { get; set; } = true;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string in this stub, unlike Unity, which gives an identifier of the device.
        /// </summary>
        public static string deviceUniqueIdentifier => "stand-in-device";
    }

    /// <summary>Kept for real in prefs.json in the Player's data folder.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;
        static string folder;
        public static string DataFolder
        {
            get => folder ??= Path.Combine(Path.GetTempPath(), "game-player-data");
            set { folder = value; prefs = null; }
        }
        static string FilePath => Path.Combine(DataFolder, "prefs.json");
        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : null;
                return prefs ??= new Dictionary<string, object>();
            }
        }
        /// <summary>
        /// Each set writes the whole file at once, whereas Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v != null && !(v is string) ? Convert.ToInt32(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var v) && v != null && !(v is string) ? Convert.ToSingle(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void Save()
        {
            Directory.CreateDirectory(DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }
    }

    public static class JsonUtility
    {
        public static object FromJson(string json, Type type) => JsonConvert.DeserializeObject(json, type);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}

// src/ only imports these namespaces; an (internal) type makes each exist for other assemblies.
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
