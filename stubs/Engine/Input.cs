// Stand-in for UnityEngine.Input: the host sets the pointer and presses keys and buttons.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        D = 100,
        E = 101,
        R = 114
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressedKeys = new HashSet<KeyCode>();
        private static readonly HashSet<int> pressedButtons = new HashSet<int>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static readonly HashSet<int> buttonsDown = new HashSet<int>();

        public static Vector3 mousePosition { get; set; }

        // The phone's location device; the host sets what it reports.
        public static LocationService location { get; private set; } = new LocationService();

        // The key reads as pressed down during the next frame only.
        public static void PressKey(KeyCode key) { pressedKeys.Add(key); }

        public static void PressMouseButton(int button) { pressedButtons.Add(button); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        internal static void BeginFrame()
        {
            keysDown.UnionWith(pressedKeys);
            buttonsDown.UnionWith(pressedButtons);
            pressedKeys.Clear();
            pressedButtons.Clear();
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            buttonsDown.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            pressedKeys.Clear();
            pressedButtons.Clear();
            mousePosition = Vector3.zero;
            location = new LocationService();
        }
    }
}
