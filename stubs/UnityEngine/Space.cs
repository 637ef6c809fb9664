// Stand-in for the Unity engine (not the engine): world or local space for Translate and Rotate.
namespace UnityEngine
{
    public enum Space { World, Self }
}
