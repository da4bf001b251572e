// Stand-in for Unity's Time (frames stepped by the host: one frame is StandIn.FrameTime unscaled seconds,
// deltaTime = frame x timeScale, FixedUpdate per 0.02 s of scaled time), Input (keys the host presses for one
// frame; a tap anywhere on the screen is the key Mouse0, the left mouse button, down for that frame; no touch
// input) and Debug (one line a message on standard output).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Time
    {
        internal static double timeD;
        static double unscaledD;
        static float delta;
        static float scale = 1f;
        internal static bool inFixedStep;

        public static float time { get { return (float)timeD; } }

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }

        internal static float unscaledTime { get { return (float)unscaledD; } }

        public static float realtimeSinceStartup { get { return (float)unscaledD; } }

        public static float fixedDeltaTime { get { return 0.02f; } }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frame)
        {
            delta = frame * scale;
            unscaledD += frame;
            timeD += delta;
        }

        internal static void Reset()
        {
            timeD = 0;
            unscaledD = 0;
            delta = 0f;
            scale = 1f;
            inFixedStep = false;
        }
    }

    public sealed class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();   // pressed by the host, for the next frame
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();      // down during this frame
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();        // released during this frame

        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKey(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && down.Contains(KeyCode.Mouse0);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && down.Contains(KeyCode.Mouse0);
        }

        internal static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        internal static void BeginFrame()
        {
            down.UnionWith(pressed);
            pressed.Clear();
        }

        // Keys down this frame are up the next one.
        internal static void EndFrame()
        {
            up.Clear();
            up.UnionWith(down);
            down.Clear();
        }

        internal static void Reset()
        {
            pressed.Clear();
            down.Clear();
            up.Clear();
            multiTouchEnabled = false;
        }
    }

    public enum KeyCode
    {
        A,
        D,
        Escape,
        Keypad1,
        Keypad2,
        Keypad4,
        Keypad5,
        Keypad6,
        Keypad7,
        Keypad8,
        LeftArrow,
        RightArrow,
        Mouse0
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public sealed class Debug
    {
        sealed class ConsoleLogger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        static readonly ILogger log = new ConsoleLogger();

        public static ILogger logger
        {
            get { return log; }
        }

        public static void Log(object message)
        {
            Write("[log] ", message);
        }

        public static void LogError(object message)
        {
            Write("[error] ", message);
        }

        // Message and the first stack lines, as Unity's console shows an uncaught exception (also while
        // logger.logEnabled is off: the host needs to see them).
        internal static void LogException(Exception exception)
        {
            var lines = (exception.StackTrace ?? "").Split('\n');
            var text = exception.GetType().Name + ": " + exception.Message;
            for (int i = 0; i < lines.Length && i < 4; i++)
                text += " |" + lines[i].TrimEnd();
            Console.WriteLine("[exception] " + text);
        }

        internal static void Reset()
        {
            log.logEnabled = true;
        }

        static void Write(string prefix, object message)
        {
            if (!log.logEnabled)
                return;
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(prefix + text.Replace("\r", "").Replace("\n", " | "));
        }
    }
}
