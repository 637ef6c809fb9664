// Stand-in for the Unity engine (not the engine): the screen's size and sleep timeout.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; } = 640;
        public static int height { get; } = 1136;
        public static int sleepTimeout { get; set; }
    }
}
