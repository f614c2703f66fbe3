// Stand-in for the Unity engine: the input device. The host sets the keys, the mouse and the
// fingers through the setters at the bottom; the scripts read them as from the engine, with the
// Down and Up calls and the touch phases telling what changed since the last frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Home,
        Menu
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; internal set; }

        /// <summary>
        /// Screen position in pixels, origin bottom left.
        /// </summary>
        public Vector2 position { get; internal set; }

        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysLastFrame = new HashSet<KeyCode>();
        private static readonly bool[] _buttons = new bool[3];
        private static readonly bool[] _buttonsLastFrame = new bool[3];
        private static readonly SortedDictionary<int, Vector2> _fingers = new SortedDictionary<int, Vector2>();
        private static readonly SortedDictionary<int, Vector2> _fingersLastFrame = new SortedDictionary<int, Vector2>();
        private static readonly List<Touch> _touches = new List<Touch>();
        private static Vector3 _mousePosition;

        public static int touchCount
        {
            get { return _touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        /// <summary>
        /// Screen position in pixels, origin bottom left.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return _mousePosition; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _buttons[button] && !_buttonsLastFrame[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !_buttons[button] && _buttonsLastFrame[button];
        }

        public static bool GetKey(KeyCode key)
        {
            return _keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keys.Contains(key) && !_keysLastFrame.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return !_keys.Contains(key) && _keysLastFrame.Contains(key);
        }

        // ****************** THE HOST'S SETTERS ****************** //

        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                _keys.Add(key);
            }
            else
            {
                _keys.Remove(key);
            }
        }

        public static void SetMousePosition(Vector3 position)
        {
            _mousePosition = position;
        }

        public static void SetMouseButton(int button, bool down)
        {
            _buttons[button] = down;
        }

        /// <summary>
        /// Puts a finger down, or moves it, at a screen position.
        /// </summary>
        public static void SetTouch(int fingerId, Vector2 position)
        {
            _fingers[fingerId] = position;
        }

        public static void LiftTouch(int fingerId)
        {
            _fingers.Remove(fingerId);
        }

        // ****************** THE FRAME LOOP ****************** //

        /// <summary>
        /// A finger new since the last frame has begun, one that has gone has ended there.
        /// </summary>
        internal static void BeginFrame()
        {
            _touches.Clear();
            foreach (KeyValuePair<int, Vector2> finger in _fingers)
            {
                Vector2 last;
                TouchPhase phase = TouchPhase.Began;
                if (_fingersLastFrame.TryGetValue(finger.Key, out last))
                {
                    phase = (Vector3)last == (Vector3)finger.Value ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                _touches.Add(new Touch { fingerId = finger.Key, position = finger.Value, phase = phase });
            }
            foreach (KeyValuePair<int, Vector2> finger in _fingersLastFrame)
            {
                if (!_fingers.ContainsKey(finger.Key))
                {
                    _touches.Add(new Touch { fingerId = finger.Key, position = finger.Value, phase = TouchPhase.Ended });
                }
            }
        }

        internal static void EndFrame()
        {
            _keysLastFrame.Clear();
            _keysLastFrame.UnionWith(_keys);
            _buttons.CopyTo(_buttonsLastFrame, 0);
            _fingersLastFrame.Clear();
            foreach (KeyValuePair<int, Vector2> finger in _fingers)
            {
                _fingersLastFrame.Add(finger.Key, finger.Value);
            }
        }

        internal static void Reset()
        {
            _keys.Clear();
            _fingers.Clear();
            System.Array.Clear(_buttons, 0, _buttons.Length);
            EndFrame();
            _touches.Clear();
            _mousePosition = new Vector3();
        }
    }
}
