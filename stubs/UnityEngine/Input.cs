// Stand-in for the Unity engine's Input, Screen and Handheld: there is no device; tests set the state through StandIn (PressKey, HoldKey, ClickMouse, SetTouches, SetAxis, SetScreenSize). Written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Far fewer members than Unity's KeyCode: any key not listed here has no code in this stub.
    /// </summary>
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pendingPress = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pendingRelease = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _tapped = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKeyDown => _down.Count > 0;
        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[])_touches.Clone();

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return _touches[index];
        }

        public static bool GetKey(KeyCode key) => _held.Contains(key) || _tapped.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis name that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float v) ? v : 0f;

        // ---- driven by StandIn ----

        internal static void Tap(KeyCode key)
        {
            _pendingPress.Add(key);
            _pendingRelease.Add(key);
        }

        internal static void Hold(KeyCode key, bool held)
        {
            if (held)
            {
                _pendingPress.Add(key);
                _pendingRelease.Remove(key);
            }
            else
            {
                _pendingRelease.Add(key);
            }
        }

        internal static void SetAxis(string name, float value) => _axes[name] = value;
        internal static void SetTouches(Touch[] touches) => _touches = touches ?? new Touch[0];

        // A key pressed and released before a frame is down, held and up in that frame.
        internal static void BeginFrame()
        {
            foreach (KeyCode k in _pendingPress)
            {
                if (!_held.Contains(k))
                {
                    _down.Add(k);
                }
                (_pendingRelease.Contains(k) ? _tapped : _held).Add(k);
            }
            foreach (KeyCode k in _pendingRelease)
            {
                if (_held.Remove(k) || _tapped.Contains(k))
                {
                    _up.Add(k);
                }
            }
            _pendingPress.Clear();
            _pendingRelease.Clear();
        }

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
            _tapped.Clear();
        }

        internal static void ResetState()
        {
            _held.Clear();
            _pendingPress.Clear();
            _pendingRelease.Clear();
            EndFrame();
            _axes.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    // A fixed 1920x1080 landscape screen unless a test sets another size.
    public static class Screen
    {
        public static int width { get; internal set; } = 1920;
        public static int height { get; internal set; } = 1080;
        /// <summary>
        /// Fixed at 96 here, whatever the screen size, while Unity reports the device's dpi, or 0
        /// when it is unknown.
        /// </summary>
        public static float dpi => 96f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The whole screen here, while Unity gives the device's safe area, which can leave out
        /// notches and rounded corners.
        /// </summary>
        public static Rect safeArea => new Rect(0f, 0f, width, height);
    }

    // No motor to run: vibrations are counted.
    public static class Handheld
    {
        // Stand-in only: how many times Vibrate was called.
        public static int VibrationCount { get; internal set; }

        public static void Vibrate() => VibrationCount++;
    }
}
