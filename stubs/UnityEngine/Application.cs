// Stand-in for the Unity engine (not the engine): facts about the running application.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor { get { return false; } }
    }
}
