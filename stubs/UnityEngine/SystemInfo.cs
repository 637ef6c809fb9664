// Stand-in for the Unity engine (not the engine): device facts, settable by the host.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int systemMemorySize { get; set; } = 2048;
        public static string deviceModel { get; set; } = "PC";
    }
}
