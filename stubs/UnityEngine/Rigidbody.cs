// Stand-in for the Unity engine (not the real engine): Rigidbody, a body that its object's colliders (and its children's) move with; only trigger messages look at it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
    }
}
