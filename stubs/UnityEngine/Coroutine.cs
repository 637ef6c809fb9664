// Stand-in for the Unity engine (not the engine): a running coroutine, which another coroutine may yield to wait for it.
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal int resumeFrame;      // yield null / a number: the next frame
        internal float resumeTime;     // WaitForSeconds: scaled time
        internal Coroutine waitFor;    // yield another coroutine: its end
    }
}
