// Stand-in for Unity's value types and platform classes (UnityEngine): vectors, colours, Application,
// Screen, SystemInfo, Input, Debug, PlayerPrefs, Random and the Android bridge. The phone's native
// side is not here: the Android activity only logs what it is asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Platform values come from the desktop host: the screen starts as a fixed 1080 by 1920
    /// portrait and swaps sides on landscape orientations, device identity comes from the machine,
    /// preferences live in a JSON file, log calls reach Application's subscribers or the console,
    /// and Android calls only log.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public override string ToString() { return string.Format("({0}, {1})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }

        public static Vector3 operator *(Vector3 v, float f) { return new Vector3(v.x * f, v.y * f, v.z * f); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }

        public override string ToString() { return string.Format("({0}, {1}, {2})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1); } }

        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate = -1;

        internal static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin");

        public static string persistentDataPath { get { return s_persistentDataPath; } }

        /// <summary>The version set in the script assembly's project (its Version property).</summary>
        public static string version
        {
            get
            {
                Assembly game = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "Assembly-CSharp");
                AssemblyInformationalVersionAttribute v = game?.GetCustomAttribute<AssemblyInformationalVersionAttribute>();
                return v == null ? "1.0" : v.InformationalVersion.Split('+')[0];
            }
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        /// <summary>
        /// With a subscriber the message reaches only the subscribers and not the console; Unity
        /// writes to its own log as well as raising the event.
        /// </summary>
        internal static void Log(string message, string stack, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(message, stack, type);
            else Console.WriteLine(message);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true here; in Unity it is true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Log); }

        public static void LogError(object message) { Application.Log(message == null ? "Null" : message.ToString(), "", LogType.Error); }

        public static void LogException(Exception e) { Application.Log(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception); }
    }

    public static class Screen
    {
        internal static int s_width = 1080, s_height = 1920;
        static ScreenOrientation s_orientation = ScreenOrientation.Portrait;

        public static int width { get { return s_width; } }
        public static int height { get { return s_height; } }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToPortrait { get; set; }
        /// <summary>
        /// Always the whole screen, where Unity leaves out notches and system bars on devices that
        /// have them.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, s_width, s_height); } }

        /// <summary>Turning the phone swaps width and height, as the device does.</summary>
        public static ScreenOrientation orientation
        {
            get { return s_orientation; }
            set
            {
                s_orientation = value;
                bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
                if (landscape != (s_width > s_height))
                {
                    int w = s_width;
                    s_width = s_height;
                    s_height = w;
                }
            }
        }
    }

    public static class Input
    {
        /// <summary>
        /// Read from the screen's shape, so only Portrait or LandscapeLeft; Unity reads the
        /// device's sensors and can give the other values too.
        /// </summary>
        public static DeviceOrientation deviceOrientation
        {
            get { return Screen.width > Screen.height ? DeviceOrientation.LandscapeLeft : DeviceOrientation.Portrait; }
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string id = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : "";
                return id.Length > 0 ? id : Environment.MachineName;
            }
        }

        public static string deviceModel { get { return Environment.MachineName + " (" + RuntimeInformation.OSArchitecture + ")"; } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    public static class Random
    {
        static readonly System.Random s_random = new System.Random();

        /// <summary>An int from min up to max, max left out.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
    }

    /// <summary>Kept in a file in Application.persistentDataPath, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_path;

        static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_values == null || s_path != path)
                {
                    s_path = path;
                    s_values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) : new Dictionary<string, object>();
                }
                return s_values;
            }
        }

        internal static void Forget() { s_values = null; }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(s_path, JsonConvert.SerializeObject(Values));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? Convert.ToString(v) : defaultValue; }

        /// <summary>
        /// A value stored under another type goes through Convert, which can throw, where Unity
        /// returns the default for a key of another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }

        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) ? Convert.ToSingle(v) : defaultValue; }

        public static void SetString(string key, string value) { Set(key, value); }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }
    }

    /// <summary>The Android bridge. The only object it gives is the current activity, which logs
    /// each call and answers the default: no WeChat, and no callback ever comes from it.</summary>
    public class AndroidJavaObject
    {
        readonly string m_className;

        public AndroidJavaObject(string className) { m_className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[native] " + m_className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return default(T);
        }

        public T GetStatic<T>(string fieldName) where T : class
        {
            return fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(fieldName) as T : null;
        }

        public override string ToString() { return "AndroidJavaObject(" + m_className + ")"; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only the namespace is used by the scripts; the app has one scene.</summary>
    public static class SceneManager { }
}
