// Stand-in for the Unity engine (not Unity's code): input as the engine's frame loop feeds it.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's KeyCode has a value for every key, while this stub defines only None and Escape.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase { get; internal set; }
        public Vector2 position { get; internal set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool leftButton;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => button == 0 && leftButton;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }
}
