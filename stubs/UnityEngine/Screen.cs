// Stand-in for the Unity engine (not the engine): the screen's size (set by the host) and sleep timeout.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static int sleepTimeout { get; set; }
    }
}
