// Stand-in for the Unity engine (not the engine): the host's frame loop, the scene's objects, coroutines, deferred destroys.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();

        // One frame of dt seconds (scaled by Time.timeScale). Objects created during a frame get Start in the next one.
        public static void Step(float dt = 1f / 60)
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live) if (Runs(b) && !b.started) { b.started = true; Messages.Call(b, "Start"); }
            foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Messages.Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray()) if (!c.done && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Messages.Call(b, "LateUpdate");
            // OnGUI runs once per frame here, after LateUpdate; Unity may call it several times a
            // frame, once per GUI event.
            foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Messages.Call(b, "OnGUI");
            // This physics call comes once per frame, after OnGUI; Unity steps its physics on a
            // fixed timestep, ahead of Update.
            Physics.UpdateTriggers();
            Input.EndFrame();
            foreach (var d in destroyQueue.ToArray())
                if (d.Value <= Time.time + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.Key); }
        }

        public static void Run(float seconds, float dt = 1f / 60)
        {
            for (int i = 0, n = (int)Math.Round(seconds / dt); i < n; i++) Step(dt);
        }

        // Destroys the whole scene without messages; time, Input, PlayerPrefs and Resources start afresh.
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); destroyQueue.Clear(); coroutines.Clear();
            Time.frameCount = 0; Time.time = 0; Time.deltaTime = 0; Time.realtimeSinceStartup = 0; Time.timeScale = 1f;
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.registered.Clear();
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        static bool Runs(Behaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c); // the first step runs at once
            return c;
        }

        // Stops the owner's coroutines (started under that name, or all when name is null).
        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)owner && (methodName == null || c.methodName == methodName)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; return false; }
            if (c.waitFor != null) return c.waitFor.done;
            return Time.frameCount >= c.resumeFrame && Time.time + 1e-5f >= c.resumeTime;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e.ToString()); more = false; }
            if (!more || c.done) { c.done = true; return; }
            object y = c.routine.Current;
            // Any yielded value other than those handled below just waits for the next frame;
            // Unity gives its own yield instructions, such as WaitForEndOfFrame, their own timing.
            c.waitFor = null; c.resumeTime = 0f; c.resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) c.resumeTime = Time.time + w.seconds;
            else if (y is Coroutine other) c.waitFor = other;
            else if (y is IEnumerator nested) c.waitFor = StartCoroutine(c.owner, nested, null);
        }

        // ---- destroy ----
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                List<GameObject> tree = go.Subtree();
                foreach (GameObject g in tree)
                {
                    bool active = g.activeInHierarchy;
                    foreach (Component c in g.components.ToArray())
                        if (c is Behaviour b && b.awoken && !b.destroyed)
                        {
                            if (active && b.enabled) Messages.Call(b, "OnDisable");
                            Messages.Call(b, "OnDestroy");
                        }
                }
                Transform p = go.transform.m_Parent;
                if (p != null) { p.children.Remove(go.transform); go.transform.m_Parent = null; }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) { c.destroyed = true; if (c is MonoBehaviour mb) StopCoroutines(mb, null); }
                    objects.Remove(g);
                }
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component comp)
            {
                if (comp is Behaviour b && b.awoken)
                {
                    if (b.enabled && b.gameObject.activeInHierarchy) Messages.Call(b, "OnDisable");
                    Messages.Call(b, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                if (comp is MonoBehaviour mb) StopCoroutines(mb, null);
            }
            else obj.destroyed = true;
        }
    }
}
