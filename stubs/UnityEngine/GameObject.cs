// Stand-in for the Unity engine (not the engine): GameObject with components, activation and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_ActiveSelf = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool unused)
        {
            m_Name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !destroyed && (transform.m_Parent == null || transform.m_Parent.gameObject.activeInHierarchy); }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value) { ChangeActive(this, () => m_ActiveSelf = value); }
        public void SetActiveRecursively(bool state)
        {
            ChangeActive(this, () => { foreach (GameObject g in Subtree()) g.m_ActiveSelf = state; });
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++)
                foreach (Transform c in list[i].transform.children) list.Add(c.gameObject);
            return list;
        }

        // Runs a change of activity (SetActive, reparenting) and then Awake/OnEnable or OnDisable where it changed.
        internal static void ChangeActive(GameObject root, Action change)
        {
            List<GameObject> tree = root.Subtree();
            var before = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++) before[i] = tree[i].activeInHierarchy;
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i]) continue;
                foreach (Component c in tree[i].components.ToArray())
                {
                    if (!(c is Behaviour b) || b.destroyed || b.gameObject != tree[i]) continue;
                    if (now) b.Activate();
                    else
                    {
                        if (b.enabled && b.awoken) Messages.Call(b, "OnDisable");
                        if (b is MonoBehaviour mb) Engine.StopCoroutines(mb, null);
                    }
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            // The search goes breadth-first, level by level, so with matches at several depths the
            // shallowest one wins; Unity searches depth-first.
            foreach (GameObject g in Subtree())
            {
                if (!g.activeInHierarchy) continue;
                Component c = g.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            // Results come in breadth-first order of objects, where Unity lists them depth-first.
            foreach (GameObject g in Subtree())
                if (includeInactive || g.activeInHierarchy)
                    foreach (Component c in g.components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            int n = Messages.Send(this, methodName, value);
            Messages.CheckReceiver(n, methodName, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            int n = 0;
            for (Transform t = transform; t != null; t = t.m_Parent) n += Messages.Send(t.gameObject, methodName, value);
            Messages.CheckReceiver(n, methodName, options);
        }
    }
}
