// Part of the stand-in for the Unity engine: Input (keys, the touch screen and the mouse that mirrors touch 0),
// fed only by EngineHost, frame by frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keyboard keys.
    /// </summary>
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
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    /// <summary>
    /// The stage of a touch in the current frame.
    /// </summary>
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    /// <summary>
    /// A finger on the screen in the current frame.
    /// </summary>
    public struct Touch
    {
        private readonly int fingerIdValue;
        private readonly Vector2 positionValue;
        private readonly TouchPhase phaseValue;

        internal Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            fingerIdValue = fingerId;
            positionValue = position;
            phaseValue = phase;
        }

        public int fingerId { get { return fingerIdValue; } }

        /// <summary>
        /// Pixels from the bottom left of the screen.
        /// </summary>
        public Vector2 position { get { return positionValue; } }

        public TouchPhase phase { get { return phaseValue; } }
    }

    /// <summary>
    /// The input of the current frame: keys, one touch (finger 0) and the mouse, whose button 0 and position mirror
    /// the touch.
    /// </summary>
    public static class Input
    {
        private enum TouchEvent
        {
            Begin,
            Move,
            End
        }

        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        private static readonly List<KeyValuePair<KeyCode, bool>> keyEvents = new List<KeyValuePair<KeyCode, bool>>();
        private static readonly Queue<KeyValuePair<TouchEvent, Vector2>> touchEvents = new Queue<KeyValuePair<TouchEvent, Vector2>>();
        private static bool touching;
        private static TouchPhase phase;
        private static Vector2 touchPosition;
        private static Vector3 mousePositionValue;

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && touching && phase != TouchPhase.Ended;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && touching && phase == TouchPhase.Began;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && touching && phase == TouchPhase.Ended;
        }

        /// <summary>
        /// Where touch 0 is or last was, in pixels from the bottom left.
        /// </summary>
        public static Vector3 mousePosition { get { return mousePositionValue; } }

        public static int touchCount { get { return touching ? 1 : 0; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return new Touch(0, touchPosition, phase);
        }

        internal static void QueueKey(KeyCode key, bool down)
        {
            keyEvents.Add(new KeyValuePair<KeyCode, bool>(key, down));
        }

        internal static void QueueTouchBegin(Vector2 point) { touchEvents.Enqueue(new KeyValuePair<TouchEvent, Vector2>(TouchEvent.Begin, point)); }
        internal static void QueueTouchMove(Vector2 point) { touchEvents.Enqueue(new KeyValuePair<TouchEvent, Vector2>(TouchEvent.Move, point)); }
        internal static void QueueTouchEnd() { touchEvents.Enqueue(new KeyValuePair<TouchEvent, Vector2>(TouchEvent.End, Vector2.zero)); }

        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            released.Clear();
            keyEvents.Clear();
            touchEvents.Clear();
            touching = false;
            mousePositionValue = Vector3.zero;
        }

        /// <summary>
        /// The input of the new frame: every queued key change, and one queued touch change (later ones go to the
        /// next frames). A touch with no change is stationary; an ended touch is gone the frame after.
        /// </summary>
        internal static void BeginFrame()
        {
            pressed.Clear();
            released.Clear();
            foreach (KeyValuePair<KeyCode, bool> keyEvent in keyEvents)
            {
                if (keyEvent.Value)
                {
                    if (held.Add(keyEvent.Key))
                    {
                        pressed.Add(keyEvent.Key);
                    }
                }
                else if (held.Remove(keyEvent.Key))
                {
                    released.Add(keyEvent.Key);
                }
            }
            keyEvents.Clear();

            if (touching && phase == TouchPhase.Ended)
            {
                touching = false;
            }
            if (touchEvents.Count > 0)
            {
                KeyValuePair<TouchEvent, Vector2> touchEvent = touchEvents.Dequeue();
                switch (touchEvent.Key)
                {
                    case TouchEvent.Begin:
                        touching = true;
                        phase = TouchPhase.Began;
                        touchPosition = touchEvent.Value;
                        break;
                    case TouchEvent.Move:
                        if (touching)
                        {
                            phase = TouchPhase.Moved;
                            touchPosition = touchEvent.Value;
                        }
                        break;
                    case TouchEvent.End:
                        if (touching)
                        {
                            phase = TouchPhase.Ended;
                        }
                        break;
                }
            }
            else if (touching)
            {
                phase = TouchPhase.Stationary;
            }
            if (touching)
            {
                mousePositionValue = touchPosition;
            }
        }
    }
}
