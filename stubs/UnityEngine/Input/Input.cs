// Stand-in for Unity's UnityEngine.Input: key and mouse state fed by the input stand-in (ScreenInput), one frame at a time.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127,
        KeypadEnter = 271, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329
    }

    public static class Input
    {
        enum State { Down, Held, Up }
        static readonly Dictionary<KeyCode, State> s_Keys = new Dictionary<KeyCode, State>();
        static readonly HashSet<KeyCode> s_Holding = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static Vector2 mouseScrollDelta { get; internal set; }

        public static bool GetKey(KeyCode key) => s_Keys.TryGetValue(key, out var s) && s != State.Up;
        public static bool GetKeyDown(KeyCode key) => s_Keys.TryGetValue(key, out var s) && s == State.Down;
        public static bool GetKeyUp(KeyCode key) => s_Keys.TryGetValue(key, out var s) && s == State.Up;
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        // A press is down (and held) for the next frame and up the frame after, unless held until Release.
        internal static void Press(KeyCode key, bool hold = false)
        {
            s_Keys[key] = State.Down;
            if (hold) s_Holding.Add(key); else s_Holding.Remove(key);
            Hook();
        }

        internal static void Release(KeyCode key)
        {
            s_Holding.Remove(key);
            if (s_Keys.ContainsKey(key)) s_Keys[key] = State.Up;
            Hook();
        }

        internal static void Scroll(Vector2 delta) { mouseScrollDelta = delta; Hook(); }

        static void Hook() { EngineLoop.FrameEnded -= FrameEnded; EngineLoop.FrameEnded += FrameEnded; }

        static void FrameEnded()
        {
            foreach (var k in s_Keys.Keys.ToList())
            {
                var s = s_Keys[k];
                if (s == State.Up) s_Keys.Remove(k);
                else if (s == State.Down) s_Keys[k] = s_Holding.Contains(k) ? State.Held : State.Up;
            }
            mouseScrollDelta = Vector2.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Starts at a fixed 1920 by 1080 and changes only through SetResolution, unlike Unity,
        /// where width and height report the actual window size.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static Texture2D current { get; private set; }
        /// <summary>
        /// The hotspot and cursor mode are ignored and only the texture is kept, while Unity uses
        /// the hotspot as the click point of the cursor image and the mode to choose how it is
        /// drawn.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) => current = texture;
    }
}
