// Stand-in for the Unity engine (not the real engine): legacy Animation, Animator, AnimationCurve. Nothing is animated;
// states keep what is set, and a non-looping state counts as playing for its length (Time.time).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;   // set by the host
        public WrapMode wrapMode;
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float time, speed = 1f;
        public WrapMode wrapMode;
        public bool enabled;
        internal float startTime;

        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        WrapMode wrap;

        public WrapMode wrapMode
        {
            set { wrap = value; foreach (AnimationState s in states.Values) s.wrapMode = value; }
        }

        public AnimationState this[string name] { get { AnimationState s; states.TryGetValue(name, out s); return s; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { clip = clip, wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrap };
        }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState o in states.Values) o.enabled = false;
            s.enabled = true;
            s.startTime = Time.time - s.time / (s.speed == 0f ? 1f : s.speed);
            return true;
        }

        public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; } }
        /// <summary>
        /// Does nothing here, while Unity applies the current state's pose to the object at once.
        /// </summary>
        public void Sample() { }

        public bool IsPlaying(string name)
        {
            AnimationState s = this[name];
            return s != null && s.enabled && (s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever
                                              || (Time.time - s.startTime) * s.speed < s.length);
        }
    }

    public struct AnimatorStateInfo
    {
        internal string state;

        /// <summary>
        /// Exact match with the name passed to Play. Unity's IsName also accepts the
        /// layer-qualified state name.
        /// </summary>
        public bool IsName(string name) { return state == name; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> param = new Dictionary<string, object>();
        string state = "";

        public void SetTrigger(string name) { param[name] = true; }
        public bool GetBool(string name) { object v; return param.TryGetValue(name, out v) && v is bool b && b; }
        public void SetInteger(string name, int value) { param[name] = value; }
        public int GetInteger(string name) { object v; return param.TryGetValue(name, out v) && v is int i ? i : 0; }

        // sets the current state (the host plays the state machine)
        public void Play(string stateName, int layer = -1) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { state = state }; }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys;

        public int length { get { return keys.Length; } }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        // linear between keys, clamped outside
        public float Evaluate(float time)
        {
            // Unity interpolates with each key's tangents, so keys built with Keyframe(time,
            // value), whose tangents are zero, ease in and out. Only a curve from Linear matches
            // this stub.
            if (keys == null || keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time < keys[i].time)
                    return Mathf.Lerp(keys[i - 1].value, keys[i].value, (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time));
            return keys[keys.Length - 1].value;
        }
    }
}
