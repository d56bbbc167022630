// Stand-in for the Unity engine: Input (one touch mirrored as mouse button 0, key presses), set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Delete = 127,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        Menu = 319,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325,
    }

    /// <summary>
    /// One touch at most. While it is Began/Moved/Stationary, mouse button 0 is held at the same
    /// position. Began, Ended and key presses last one frame (cleared at the end of RunFrame).
    /// </summary>
    public static class Input
    {
        private static bool _hasTouch;
        private static Touch _touch;
        private static bool _buttonDown;
        private static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();

        public static int touchCount
        {
            get { return _hasTouch ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (!_hasTouch || index != 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return _touch;
        }

        private static bool Held
        {
            get { return _hasTouch && _touch.phase != TouchPhase.Ended && _touch.phase != TouchPhase.Canceled; }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && Held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return KeysDown.Contains(key) || (key == KeyCode.Mouse0 && _buttonDown);
        }

        // ---- host side ----

        /// <summary>
        /// Host: the touch (finger 0) is now in this phase at this screen position.
        /// </summary>
        public static void SetTouch(TouchPhase phase, Vector2 screenPos)
        {
            Vector2 delta = _hasTouch && phase != TouchPhase.Began ? screenPos - _touch.position : Vector2.zero;
            _touch = new Touch
            {
                position = screenPos,
                deltaPosition = delta,
                phase = phase,
            };
            _hasTouch = true;
            if (phase == TouchPhase.Began)
            {
                _buttonDown = true;
            }
        }

        /// <summary>
        /// Host: no touch any more (no Ended phase is reported).
        /// </summary>
        public static void ClearTouch()
        {
            _hasTouch = false;
            _buttonDown = false;
        }

        /// <summary>
        /// Host: GetKeyDown(key) is true during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            KeysDown.Add(key);
        }

        /// <summary>
        /// End of frame: Began/Moved become Stationary, an Ended touch goes away, presses clear.
        /// </summary>
        internal static void EndFrame()
        {
            KeysDown.Clear();
            _buttonDown = false;
            if (_hasTouch)
            {
                if (_touch.phase == TouchPhase.Ended || _touch.phase == TouchPhase.Canceled)
                {
                    _hasTouch = false;
                }
                else
                {
                    Touch t = _touch;
                    t.phase = TouchPhase.Stationary;
                    t.deltaPosition = Vector2.zero;
                    _touch = t;
                }
            }
        }

        internal static void Reset()
        {
            KeysDown.Clear();
            _hasTouch = false;
            _buttonDown = false;
        }
    }
}
