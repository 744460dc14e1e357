// Stand-in for the Unity engine: Input - keys pressed by the host's `key` command last one frame (released in the next:
// GetMouseButtonUp); the pointer (mousePosition) is where the host's click and drag put it; the host's click is a tap of
// the touch screen (Android): one finger down in the next frame (Began), lifted in the one after (Ended).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();     // pressed the frame before, not in this one

        /// Presses the key during the next frame (GetKey and GetKeyDown are true in it).
        public static void PressKey(KeyCode key) { lock (s_Queued) s_Queued.Add(key); }

        /// Puts the pointer at a screen position (the host's click and drag), where it stays.
        public static void MovePointer(Vector2 position) { mousePosition = position; }

        /// A tap at a screen position: touchCount is 1 in the next frame (phase Began) and the one after (Ended).
        public static void Tap(Vector2 position) { lock (s_Queued) s_Tap = position; }
        static Vector2? s_Tap;
        static Touch s_Touch;
        static int s_TouchFrames;   // 0 no finger, 1 pressed in this frame, 2 lifted in this frame

        internal static void BeginFrame()
        {
            lock (s_Queued) { s_Up.Clear(); s_Up.UnionWith(s_Down); s_Up.ExceptWith(s_Queued); s_Down.Clear(); s_Down.UnionWith(s_Queued); s_Queued.Clear();
                s_TouchFrames = s_TouchFrames == 1 ? 2 : s_Tap != null ? 1 : 0;
                if (s_TouchFrames == 1) { s_Touch = new Touch { position = s_Tap.Value, phase = TouchPhase.Began }; s_Tap = null; }
                if (s_TouchFrames == 2) s_Touch.phase = TouchPhase.Ended; }
        }
        internal static void EndFrame() { }

        public static bool GetKey(KeyCode key) => s_Down.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        public static bool GetMouseButton(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => s_Down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => s_Up.Contains(KeyCode.Mouse0 + button);
        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount => s_TouchFrames > 0 ? 1 : 0;
        public static Touch GetTouch(int index) => index == 0 && s_TouchFrames > 0 ? s_Touch : throw new ArgumentException("Index out of bounds.");
    }
}
