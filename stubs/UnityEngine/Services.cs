// Stand-in for the Unity engine (not Unity's code): the static services (Time, Debug, Application,
// Input, Screen, PlayerPrefs, Resources, SystemInfo, GUILayout) and the enums, constants and inspector
// attributes the game names. Input and Screen hold values the host sets; PlayerPrefs persists to
// PlayerPrefs.txt in Application.persistentDataPath; Resources is a registry the host fills.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>Advanced by EngineHost.RunFrame. Inside FixedUpdate, time and deltaTime are the fixed ones.</summary>
    public static class Time
    {
        internal static double t, ut, ft, dt;
        internal static bool inFixed;

        public static float time => (float)(inFixed ? ft : t);
        public static float deltaTime => inFixed ? fixedDeltaTime : (float)dt;
        public static float unscaledDeltaTime => EngineHost.FrameTime;
        public static float realtimeSinceStartup => (float)ut;
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public enum StackTraceLogType { None, ScriptOnly, Full }

    /// <summary>Prints "[Log] msg", "[Warning] msg", "[Error] msg" or "[Exception] Type: msg" (the exception also
    /// to Console.Error) and raises Application.logMessageReceivedThreaded, and logMessageReceived on the main thread.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }

        private static void Write(LogType type, object message, string stackTrace = null)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Out.WriteLine("[" + type + "] " + text);
            stackTrace = stackTrace ?? (Application.GetStackTraceLogType(type) == StackTraceLogType.None ? "" : new StackTrace(2).ToString());
            Application.Raise(text, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived, logMessageReceivedThreaded;

        private static readonly Dictionary<LogType, StackTraceLogType> stackTraces = new Dictionary<LogType, StackTraceLogType>();
        private static string dataPath = Path.Combine(Path.GetTempPath(), "UnityStandIn");

        public static bool isPlaying => true;
        public static bool isEditor => false;

        /// <summary>A writable folder (created on use) that the host sets.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; PlayerPrefs.cache = null; }
        }

        public static StackTraceLogType GetStackTraceLogType(LogType logType) =>
            stackTraces.TryGetValue(logType, out StackTraceLogType s) ? s : StackTraceLogType.ScriptOnly;

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) => stackTraces[logType] = stackTraceType;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            if (Environment.CurrentManagedThreadId == EngineHost.mainThread) logMessageReceived?.Invoke(condition, stackTrace, type);
            logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
        }
    }

    public enum KeyCode { None = 0, A = 97 }

    /// <summary>Input the host gives: touchCount, and keys pressed during the next frame (SetKeyDown).</summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static int touchCount { get; set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        /// <summary>Host hook (not Unity): the key counts as pressed down until the end of the next frame.</summary>
        public static void SetKeyDown(KeyCode key) => keys.Add(key);
    }

    public enum FullScreenMode { ExclusiveFullScreen, FullScreenWindow, MaximizedWindow, Windowed }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1, SystemSetting = -2;
    }

    /// <summary>The host sets the size with SetResolution (default 1920x1080).</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>Kept in PlayerPrefs.txt (JSON) in Application.persistentDataPath: read on first use,
    /// written on each Set, DeleteKey and Save.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> cache;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, string> Prefs =>
            cache = cache ?? (File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>());

        private static string Get(string key) => Prefs.TryGetValue(key, out string v) ? v : null;

        private static void Set(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key), out int v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key) ?? defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>The object registered under the path (or its component T), or null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            registry.TryGetValue(path, out Object o);
            return !o ? null : o as T ?? (o as GameObject)?.GetComponent<T>();
        }

        /// <summary>Host hook (not Unity). A GameObject (or a component's) becomes a prefab: out of its scene, no
        /// messages, not found by FindObjectOfType. Register it in a scene builder, before its Awake.</summary>
        public static void Register(string path, Object asset)
        {
            GameObject g = asset as GameObject ?? (asset as Component)?.gameObject;
            if (g != null)
            {
                g.asset = true;
                g.transform.SetParent(null);
                g.Tree().ForEach(x => EngineHost.objects.Remove(x));
            }
            registry[path] = asset;
        }
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public enum NPOTSupport { None, Restricted, Full }

    /// <summary>What .NET can tell of this machine; "no graphics device" answers for the graphics.</summary>
    public static class SystemInfo
    {
        public static string deviceModel => "PC (" + RuntimeInformation.OSArchitecture + ")";
        public static string deviceName => Environment.MachineName;
        public static DeviceType deviceType => DeviceType.Desktop;
        public static string deviceUniqueIdentifier => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(deviceName + Environment.UserName))).ToLowerInvariant();
        public static int graphicsDeviceID => 0;
        public static string graphicsDeviceName => "Null Device";
        public static GraphicsDeviceType graphicsDeviceType => GraphicsDeviceType.Null;
        public static string graphicsDeviceVendor => "None";
        public static int graphicsDeviceVendorID => 0;
        public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
        public static int graphicsMemorySize => 0;
        public static bool graphicsMultiThreaded => false;
        public static int graphicsShaderLevel => 0;
        public static int maxTextureSize => 0;
        public static NPOTSupport npotSupport => NPOTSupport.None;
        public static string operatingSystem => RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : " 32bit");
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static int supportedRenderTargetCount => 0;
        public static bool supports3DTextures => false;
        public static bool supportsAccelerometer => false;
        public static bool supportsComputeShaders => false;
        public static bool supportsGyroscope => false;
        public static bool supportsImageEffects => true;
        public static bool supportsInstancing => false;
        public static bool supportsLocationService => false;
        public static bool supportsRenderTextures => true;
        public static bool supportsRenderToCubemap => true;
        public static bool supportsShadows => false;
        public static bool supportsSparseTextures => false;
        public static int supportsStencil => 1;
        public static bool supportsVibration => false;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
    }

    /// <summary>Immediate-mode GUI: labels are recorded into EngineHost.GuiLabels; nothing is drawn.</summary>
    public static class GUILayout
    {
        public static void Label(string text) => EngineHost.GuiLabels.Add(text);
        public static void Space(float pixels) { }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class ExecuteInEditMode : Attribute { }

    /// <summary>AddComponent adds the named component first when it is missing.</summary>
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
