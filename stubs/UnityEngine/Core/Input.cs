// Stand-in for the engine's Input: answers from the keys, buttons and mouse position the start feeds it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector2 mouseScrollDelta { get; private set; }
        public static string inputString { get; private set; } = "";
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static bool mousePresent => true;
        public static bool touchSupported => false;
        /// <summary>
        /// Fixed values in this stub: the mouse is always reported present and there are never any
        /// touches, whatever the device.
        /// </summary>
        public static int touchCount => 0;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => held.Contains(Parse(name));
        public static bool GetKeyDown(string name) => down.Contains(Parse(name));
        public static bool GetKeyUp(string name) => up.Contains(Parse(name));
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
        public static bool GetButton(string name) => GetAxisRaw(name) != 0f;
        /// <summary>
        /// Gives the raw value in this stub, with no gradual smoothing toward the target such as
        /// Unity applies to keyboard axes.
        /// </summary>
        public static float GetAxis(string name) => GetAxisRaw(name);
        public static float GetAxisRaw(string name)
        {
            if (axes.TryGetValue(name, out var v)) return v;
            switch (name)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
                case "Vertical": return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                case "Mouse X": return mouseDelta.x * 0.1f; // the engine's default mouse sensitivity
                case "Mouse Y": return mouseDelta.y * 0.1f;
                // Any other name gives 0 in this stub unless SimulateAxis set it, including
                // default inputs such as Jump or Fire1; Unity throws ArgumentException for a name
                // not set up in the Input Manager.
                default: return 0f;
            }
        }

        static KeyCode Parse(string name)
        {
            name = name.Trim().ToLowerInvariant();
            switch (name)
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
            }
            if (name.Length == 1 && name[0] >= 'a' && name[0] <= 'z') return KeyCode.A + (name[0] - 'a');
            if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
            if (name.Length == 3 && name[0] == '[' && name[2] == ']' && char.IsDigit(name[1])) return KeyCode.Keypad0 + (name[1] - '0');
            // An unknown name gives KeyCode.None in this stub, so GetKey answers false, whereas
            // Unity throws ArgumentException for an unknown key name.
            return System.Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
        }

        // ---- fed by the start and tests; GetKeyDown/Up answer true during the next Step only ----
        public static void SimulateKeyDown(KeyCode key) { if (held.Add(key)) down.Add(key); }
        public static void SimulateKeyUp(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        public static void SimulateMouseButton(int button, bool isDown)
        {
            if (isDown) SimulateKeyDown(KeyCode.Mouse0 + button); else SimulateKeyUp(KeyCode.Mouse0 + button);
        }
        public static void SimulateMousePosition(Vector3 position) { mouseDelta += position - mousePosition; mousePosition = position; }
        static Vector3 mouseDelta; // the mouse's move during the coming frame (the Mouse X and Y axes)
        public static void SimulateScroll(Vector2 delta) => mouseScrollDelta = delta;
        public static void SimulateInputString(string text) => inputString = text;
        /// <summary>Overrides GetAxis(name) until cleared by Reset.</summary>
        public static void SimulateAxis(string name, float value) => axes[name] = value;

        internal static void EndFrame() { mouseDelta = Vector3.zero; down.Clear(); up.Clear(); mouseScrollDelta = Vector2.zero; inputString = ""; }
        internal static void Clear() { EndFrame(); held.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
    }
}
