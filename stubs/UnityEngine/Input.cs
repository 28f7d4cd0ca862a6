// Stand-in for the Unity engine's Input and PlayerPrefs. Input is fed by the host (keys pressed for a
// frame, held or let go); PlayerPrefs keeps its values in a text file, one key=value a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Escape, Space, Return, Tab, Backspace, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), once = new HashSet<KeyCode>();

        /// <summary>The fingers on the screen this frame, set by the host.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>-1, 0 or 1: "Horizontal" from A/D and the arrows, "Vertical" from S/W and the arrows.</summary>
        public static float GetAxis(string axisName)
        {
            // The value jumps straight to -1, 0 or 1, where Unity's default keyboard axes ramp
            // toward it over several frames.
            float Dir(KeyCode minus1, KeyCode minus2, KeyCode plus1, KeyCode plus2) =>
                (GetKey(plus1) || GetKey(plus2) ? 1 : 0) - (GetKey(minus1) || GetKey(minus2) ? 1 : 0);
            if (axisName == "Horizontal") return Dir(KeyCode.A, KeyCode.LeftArrow, KeyCode.D, KeyCode.RightArrow);
            if (axisName == "Vertical") return Dir(KeyCode.S, KeyCode.DownArrow, KeyCode.W, KeyCode.UpArrow);
            // An axis name other than these two gives 0 here, where Unity throws an
            // ArgumentException for an axis that is not set up.
            return 0;
        }

        /// <summary>Presses a key for the next frame.</summary>
        public static void Press(KeyCode key) { down.Add(key); held.Add(key); once.Add(key); }

        /// <summary>Holds a key down until Release.</summary>
        public static void Hold(KeyCode key) { if (held.Add(key)) down.Add(key); once.Remove(key); }

        public static void Release(KeyCode key) { held.Remove(key); once.Remove(key); }

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(once);
            once.Clear();
        }

        internal static void Clear() { EndFrame(); held.Clear(); touches = new Touch[0]; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;

        /// <summary>The file named by PLAYERPREFS, else playerprefs.txt in the working folder.</summary>
        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS") is { Length: > 0 } p ? p : "playerprefs.txt";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(loadedFrom))
                        foreach (var line in File.ReadAllLines(loadedFrom))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        }
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, where Unity keeps changes in memory until
            // Save is called or the application quits.
            File.WriteAllLines(loadedFrom, values.Select(kv => kv.Key + "=" + kv.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

        public static void DeleteAll()
        {
            Values.Clear();
            File.WriteAllText(loadedFrom, "");
        }
    }
}
