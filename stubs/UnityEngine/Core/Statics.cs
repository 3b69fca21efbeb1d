// Stand-in for UnityEngine's Time, Input, KeyCode, Debug, Application, Screen, Cursor, Random and script attributes (Unity engine), written for the game's scripts.
using System;
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public static partial class Time
    {
        internal static double now, unscaledNow;
        internal static float frameDelta, unscaledDelta;
        internal static bool inFixed;
        internal static int frame;
        public static float time => (float)now;
        public static float deltaTime => inFixed ? fixedDeltaTime : frameDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        internal static void Reset() { now = unscaledNow = 0; frameDelta = unscaledDelta = 0; inFixed = false; frame = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
    }

    public enum KeyCode
    {
        Backspace = 8, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Backslash = 92,
        B = 98, E = 101, N = 110, O = 111, P = 112, Q = 113, T = 116, X = 120, Y = 121,
        Keypad1 = 257, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7,
        LeftControl = 306,
    }

    public static partial class Input
    {
        // Per control: the state the host set, the state this frame, and the frame it last changed.
        internal class State { public bool want, on; public int changed = -1; }
        internal static readonly Dictionary<string, State> buttons = new Dictionary<string, State>();
        internal static readonly Dictionary<KeyCode, State> keys = new Dictionary<KeyCode, State>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static void Reset() { buttons.Clear(); keys.Clear(); axes.Clear(); }
        internal static void BeginFrame()
        {
            foreach (var s in buttons.Values) if (s.want != s.on) { s.on = s.want; s.changed = Time.frame; }
            foreach (var s in keys.Values) if (s.want != s.on) { s.on = s.want; s.changed = Time.frame; }
        }
        static bool Down(State s) => s != null && s.on && s.changed == Time.frame;
        static bool Up(State s) => s != null && !s.on && s.changed == Time.frame;
        static State B(string n) => buttons.TryGetValue(n, out var s) ? s : null;
        static State K(KeyCode k) => keys.TryGetValue(k, out var s) ? s : null;
        public static bool GetButton(string name) => B(name)?.on == true;
        public static bool GetButtonDown(string name) => Down(B(name));
        public static bool GetKey(KeyCode key) => K(key)?.on == true;
        public static bool GetKeyDown(KeyCode key) => Down(K(key));
        public static bool GetKeyUp(KeyCode key) => Up(K(key));
        /// <summary>
        /// A name the host never set gives 0 here, where Unity throws for an axis that is not set
        /// up; no smoothing is applied, so GetAxisRaw returns the same value.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static float GetAxisRaw(string name) => GetAxis(name);
        public static bool anyKeyDown
        {
            get { foreach (var s in keys.Values) if (Down(s)) return true; foreach (var s in buttons.Values) if (Down(s)) return true; return false; }
        }
    }

    public static partial class Debug
    {
        static void Write(string kind, object m) { string s = kind + ": " + (m == null ? "Null" : m.ToString()); Host.Logs.Add(s); Console.WriteLine(s); }
        public static void Log(object message) => Write("LOG", message);
        public static void LogWarning(object message) => Write("WARNING", message);
        public static void LogError(object message) => Write("ERROR", message);
        public static void LogException(Exception e) => Write("ERROR", e);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static partial class Application
    {
        public static void Quit() => Host.QuitRequested = true;
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate = -1;
    }

    public static partial class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, whereas Unity reports the current window or screen
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static bool fullScreen = true;
    }

    public enum CursorLockMode { None, Locked }

    public static partial class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static partial class Random
    {
        /// <summary>
        /// The fixed seed makes every run give the same sequence, whereas Unity seeds its generator
        /// differently on each launch.
        /// </summary>
        internal static System.Random rng = new System.Random(0);
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => min == max ? min : min < max ? rng.Next(min, max) : rng.Next(max + 1, min + 1);
        public static float value => (float)rng.NextDouble();
        public static Vector3 insideUnitSphere
        {
            get { while (true) { var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1f) return v; } }
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public readonly Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
}
