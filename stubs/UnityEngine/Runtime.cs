// Stands in for Unity's runtime services: Time, Input, Application, Debug, PlayerPrefs, Random, yield types, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        internal static int frameCount;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            now += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            now = 0.0;
            deltaTime = 0f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Home, Menu, UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool[] buttonsSet = new bool[3], buttons = new bool[3], buttonsBefore = new bool[3];

        public static Vector3 acceleration { get; private set; }
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>
        /// An axis name that was never set reads as 0 in this stub, unlike Unity, which throws an
        /// ArgumentException for an axis that is not set up in the input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static bool GetMouseButton(int button) { return buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return buttons[button] && !buttonsBefore[button]; }
        public static bool GetMouseButtonUp(int button) { return !buttons[button] && buttonsBefore[button]; }

        public static void SetKeyDown(KeyCode key) { keysNext.Add(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void SetAcceleration(Vector3 value) { acceleration = value; }
        public static void SetMouseButton(int button, bool down) { buttonsSet[button] = down; }
        public static void SetMousePosition(Vector3 position) { mousePosition = position; }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(keysNext);
            keysNext.Clear();
            buttonsBefore = (bool[])buttons.Clone();
            buttons = (bool[])buttonsSet.Clone();
        }

        internal static void EndFrame() { keysDown.Clear(); }

        internal static void Reset()
        {
            keysNext.Clear();
            keysDown.Clear();
            axes.Clear();
            buttonsSet = new bool[3];
            buttons = new bool[3];
            buttonsBefore = new bool[3];
            acceleration = Vector3.zero;
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public static bool quitRequested;
        public static int targetFrameRate = -1;

        /// <summary>
        /// Quit only raises a flag in this stub, while Unity ends the player (and ignores the call
        /// in the editor).
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error in this stub rather than to Unity's console and log file.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class PlayerPrefs
    {
        static string path = "PlayerPrefs.prefs";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    Load();
                return values;
            }
        }

        public static void SetFile(string file)
        {
            path = file;
            Load();
        }

        static void Load()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3)
                    continue;
                string key = Uri.UnescapeDataString(p[1]);
                if (p[0] == "i")
                    values[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
                else if (p[0] == "f")
                    values[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
            }
        }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Values)
            {
                sb.Append(kv.Value is int ? "i\t" : "f\t").Append(Uri.EscapeDataString(kv.Key)).Append('\t');
                sb.Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            // This stub writes the whole file on every set, while Unity keeps changes in memory
            // until Save is called or the application quits.
            Values[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
            Save();
        }
    }

    public static class Random
    {
        static int mSeed = Environment.TickCount;
        static System.Random rng = new System.Random(mSeed);

        public static int seed
        {
            get { return mSeed; }
            set { mSeed = value; rng = new System.Random(value); }
        }

        public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

        public static float Range(float min, float max) { return min + (max - min) * (rng.Next(0x1000001) / (float)0x1000000); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal string name;
        internal int frame;
        internal double until;
        internal Coroutine waitFor;
        internal bool done;
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string name) { }
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}
