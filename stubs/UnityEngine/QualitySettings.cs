// Stand-in for the Unity engine (not the engine): the current quality level.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int currentLevel { get; set; } = 3;
        public static void SetQualityLevel(int index) { currentLevel = index; }
    }
}
