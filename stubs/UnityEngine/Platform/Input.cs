// Stand-in for UnityEngine.Input (Unity engine input): a desktop player with no input device. Nothing is ever
// pressed or touched, the pointer rests at the screen's corner and the device orientation is unknown.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
        public static bool mousePresent { get { return true; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }

        public static bool anyKey { get { return false; } }
        public static bool anyKeyDown { get { return false; } }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }

        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        // As in Unity, asking for a touch that is not there throws.
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
            return default(Touch);
        }

        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
        public static Vector3 acceleration { get { return Vector3.zero; } }
    }
}
