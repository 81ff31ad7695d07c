// Stand-in of the Unity engine for this project: time, input, randomness, maths helpers and the log.
// Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The game runs at 60 frames a second of unscaled time; timeScale scales what deltaTime and time
    /// count.
    /// </summary>
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static double timeAsDouble { get; private set; }
        public static double unscaledTimeAsDouble { get; private set; }
        public static float time => (float)timeAsDouble;

        internal static void Advance()
        {
            deltaTime = FrameTime * timeScale;
            timeAsDouble += deltaTime;
            unscaledTimeAsDouble += FrameTime;
        }

        internal static void Reset()
        {
            deltaTime = 0;
            timeScale = 1f;
            timeAsDouble = 0;
            unscaledTimeAsDouble = 0;
        }
    }

    public enum KeyCode
    {
        None,
        Return,
        Escape,
        Space,
        Alpha0,
        Alpha1,
        Alpha2,
        Alpha3,
        E,
        LeftShift
    }

    /// <summary>
    /// What the host presses lasts one frame; the axes stay as the host holds them.
    /// </summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _keysDown = new();
        private static bool _mouseDown;
        private static float _horizontal;
        private static float _vertical;

        public static Vector3 mousePosition { get; set; }

        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseDown;

        public static float GetAxisRaw(string axisName)
        {
            return axisName switch
            {
                "Horizontal" => _horizontal,
                "Vertical" => _vertical,
                _ => throw new ArgumentException($"Input axis {axisName} is not set up")
            };
        }

        public static void Press(KeyCode key) => _keysDown.Add(key);

        public static void PressMouse() => _mouseDown = true;

        public static void Hold(float horizontal, float vertical)
        {
            _horizontal = horizontal;
            _vertical = vertical;
        }

        internal static void EndFrame()
        {
            _keysDown.Clear();
            _mouseDown = false;
        }

        internal static void Reset()
        {
            EndFrame();
            Hold(0, 0);
            mousePosition = Vector3.zero;
        }
    }

    public static class Random
    {
        private static System.Random _random = new();

        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>
        /// Both ends can come out.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)(_random.Next() / (double)(int.MaxValue - 1)) * (maxInclusive - minInclusive);
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? _random.Next(minInclusive, maxExclusive) : minInclusive;
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (point.sqrMagnitude <= 1f) return point;
                }
            }
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public const float Deg2Rad = (float)(Math.PI / 180);

        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Round(float f) => MathF.Round(f, MidpointRounding.ToEven);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }
}
