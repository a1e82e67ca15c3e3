// Stand-in for the Unity engine's Input, Touch and KeyCode. There is no device: no touches and no
// keys unless the start or a test feeds touches with Input.SetTouches (stand-in only). As on a
// phone, the first touch also acts as the mouse (button 0 held, mousePosition).
using System;

namespace UnityEngine
{
    public enum KeyCode { Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    public static class Input
    {
        private static Touch[] _touches = Array.Empty<Touch>();

        /// <summary>Stand-in only: the touches the device reports from now on (none to lift them).</summary>
        public static void SetTouches(params Touch[] touches) => _touches = (Touch[]) touches.Clone();

        public static int touchCount => _touches.Length;
        public static Touch[] touches => (Touch[]) _touches.Clone();
        public static Touch GetTouch(int index) => _touches[index];
        public static Vector3 mousePosition => _touches.Length > 0 ? (Vector3) _touches[0].position : Vector3.zero;
        public static bool GetMouseButton(int button) => button == 0 && _touches.Length > 0;
        public static bool GetKeyDown(KeyCode key) => false;
    }
}
