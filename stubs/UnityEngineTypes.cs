// Stand-in for the Unity engine's math, time, input, device, settings storage and logging types,
// which can't be had here. Only the members the game calls; the host sets input and device state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Holds no values, so identity is all zeros here, whereas Unity's has w equal to 1.
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black { get { return new Color(0, 0, 0); } }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
    }

    public static class Time
    {
        static float _timeScale = 1f;
        public static float timeScale { get { return _timeScale; } set { _timeScale = Mathf.Clamp(value, 0f, 100f); } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;

        internal static void Advance(float realSeconds)
        {
            unscaledDeltaTime = realSeconds;
            deltaTime = realSeconds * timeScale;
            unscaledTime += realSeconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            _timeScale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public enum KeyCode
    {
        None,
        Escape,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
        JoystickButton0,
        JoystickButton1,
        JoystickButton4,
        JoystickButton5,
        JoystickButton7
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Touch[] _touches = new Touch[0];
        static string[] joysticks = new string[0];

        public static int touchCount { get { return _touches.Length; } }
        public static Touch[] touches { get { return _touches; } }
        public static string[] GetJoystickNames() { return joysticks; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        /// <summary>Host: the keys and touch points held from now on; newly held keys count as
        /// pressed in the next frame.</summary>
        public static void SetHeld(IEnumerable<KeyCode> keys, IEnumerable<Vector2> touchPoints)
        {
            var now = new HashSet<KeyCode>(keys);
            down = new HashSet<KeyCode>(now.Where(k => !held.Contains(k)));
            held = now;
            _touches = touchPoints.Select(p => new Touch { position = p }).ToArray();
        }

        /// <summary>Host: the names of the joysticks plugged in; an empty name is no pad.</summary>
        public static void SetJoysticks(params string[] names) { joysticks = names; }

        internal static void EndFrame() { down.Clear(); }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            _touches = new Touch[0];
            joysticks = new string[0];
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes stay fixed until the host changes them, whereas Unity reports the real
        /// screen size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class SystemInfo
    {
        /// <summary>Memory in megabytes; set by the host.</summary>
        public static int systemMemorySize = 2048;
        /// <summary>
        /// Defaults to Handheld until the host sets it, whereas Unity reports the real device.
        /// </summary>
        public static DeviceType deviceType = DeviceType.Handheld;
    }

    public static class Application
    {
        /// <summary>Read by the host, which ends its loop.</summary>
        public static bool quitRequested;
        /// <summary>
        /// Only raises the flag, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Prints the address, whereas Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    /// <summary>Settings kept in a file the host names, one "key\ttype\tvalue" line each.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static readonly Dictionary<string, char> kinds = new Dictionary<string, char>();
        static string path;

        /// <summary>Host: reads the settings file, or starts empty if there is none.</summary>
        public static void Open(string file)
        {
            path = file;
            values.Clear();
            kinds.Clear();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                kinds[parts[0]] = parts[1][0];
                values[parts[0]] = parts[2];
            }
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return values.TryGetValue(key, out string v) && kinds[key] == 'i' ? int.Parse(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) && kinds[key] == 's' ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value.ToString(); kinds[key] = 'i'; }
        public static void SetString(string key, string value) { values[key] = value; kinds[key] = 's'; }

        /// <summary>
        /// Writes only on this call, whereas Unity also saves prefs when the application quits.
        /// </summary>
        public static void Save()
        {
            // With no file opened, nothing is written and values last only in memory.
            if (path != null)
                File.WriteAllLines(path, values.Keys.OrderBy(k => k).Select(k => k + "\t" + kinds[k] + "\t" + values[k]));
        }
    }
}
