// Stand-in for the Unity engine (not the engine): frame time, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
    }
}
