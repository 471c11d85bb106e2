// Stand-in for UnityEngine's Input (keys and touches), KeyCode, Touch and TouchPhase: the host feeds
// keys and touches through stand-in-only setters; down/up edges and touch phases last one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly List<Touch> s_Touches = new List<Touch>();

        public static bool GetKey(KeyCode key)
        {
            return s_Held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_Up.Contains(key);
        }

        public static int touchCount
        {
            get { return s_Touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        public static Touch[] touches
        {
            get { return s_Touches.ToArray(); }
        }

        // Stand-in only (the host's keyboard): presses or releases a key; the edge is seen until the
        // end of the next frame.
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key))
            {
                s_Down.Add(key);
            }
            else if (!held && s_Held.Remove(key))
            {
                s_Up.Add(key);
            }
        }

        // Stand-in only (the host's touch screen): puts finger fingerId down at or moves it to a
        // screen position, or lifts it. Phases: Began, then Moved or Stationary, then Ended.
        public static void SetTouch(int fingerId, Vector2 position, bool held)
        {
            int index = s_Touches.FindIndex(t => t.fingerId == fingerId);
            if (index < 0)
            {
                if (held)
                {
                    s_Touches.Add(new Touch { fingerId = fingerId, position = position, phase = TouchPhase.Began });
                }
                return;
            }
            Touch touch = s_Touches[index];
            if (!held)
            {
                touch.phase = TouchPhase.Ended;
            }
            else if (touch.position != position && touch.phase != TouchPhase.Began)
            {
                touch.phase = TouchPhase.Moved;
            }
            touch.position = position;
            s_Touches[index] = touch;
        }

        // Forgets every key and touch (for EngineLoop.Reset).
        internal static void ResetAll()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Touches.Clear();
        }

        // End of a frame: key edges are gone, ended touches leave, the others stand still.
        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < s_Touches.Count; i++)
            {
                Touch touch = s_Touches[i];
                touch.phase = TouchPhase.Stationary;
                s_Touches[i] = touch;
            }
        }
    }

    public static partial class EngineLoop
    {
        static partial void InputReset()
        {
            Input.ResetAll();
            Screen.ResetAll();
        }

        static partial void InputEndFrame()
        {
            Input.EndFrame();
        }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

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
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }
}
