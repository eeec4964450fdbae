// Stand-in for Unity's Input and Screen: pointer state and screen size, both set by the host.
namespace UnityEngine
{
    public static class Input
    {
        private static Vector3 position;
        private static bool held, wasHeld;

        public static Vector3 mousePosition => position;

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

        /// <summary>Host API: the pointer (left button or finger) for the coming frame, in screen pixels.</summary>
        public static void SetMouse(Vector2 screenPos, bool held)
        {
            position = screenPos;
            Input.held = held;
        }

        /// <summary>Frame end: this frame's state becomes the previous one, so Down and Up last one frame.</summary>
        internal static void EndFrame() { wasHeld = held; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
