// Stand-in for the Unity engine (not the engine): base of the things a coroutine yields to wait.
namespace UnityEngine
{
    public class YieldInstruction { }
}
