// Stand-in for the Unity engine (not the engine): base of every engine object, with Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string m_Name = "";
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        /// <summary>
        /// Uses the short type name, as in "Player (GameObject)"; Unity prints the
        /// namespace-qualified type name.
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object o) { return o is Object other ? this == other : base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate ----
        public static Object Instantiate(Object original) { return Clone(original, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }

        static Object Clone(Object original, Vector3? pos, Quaternion? rot)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Other objects get a shallow copy here, so their reference fields stay shared with
            // the original; Unity copies such objects through serialization.
            if (src == null) { var o = (Object)original.MemberwiseClone(); o.m_Name = original.m_Name + "(Clone)"; return o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(src, null, map);
            copy.m_Name = src.m_Name + "(Clone)";
            if (pos.HasValue) { copy.transform.position = pos.Value; copy.transform.rotation = rot.Value; }
            foreach (var pair in map)
                if (pair.Value is Component c && !(c is Transform)) RemapFields(c, c.GetType(), map);
            // Unlike Unity, where a clone of an inactive object stays inactive, every clone here
            // ends up active, so its behaviours get their activation calls from SetActive.
            copy.m_ActiveSelf = false;
            copy.SetActive(true); // the host keeps its prefabs inactive; a clone is active
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.m_Name, false);
            go.m_ActiveSelf = src.m_ActiveSelf; go.tag = src.tag; go.layer = src.layer;
            Transform t = go.transform, st = src.transform;
            t.m_Parent = parent; if (parent != null) parent.children.Add(t);
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[src] = go; map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)c.MemberwiseClone();
                n.gameObject = go;
                if (n is Behaviour b) { b.awoken = false; b.started = false; }
                go.components.Add(n); map[c] = n;
            }
            foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
            return go;
        }

        static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static void RemapFields(object obj, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.FieldType.IsValueType) f.SetValue(obj, CopyValue(f.GetValue(obj), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
            Type t = v.GetType();
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic") return Activator.CreateInstance(t, v); // own copy of a HashSet/Dictionary
            if (!t.IsValueType && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object n = memberwise.Invoke(v, null);
                RemapFields(n, t, map);
                return n;
            }
            return v;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj) Engine.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the root object alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- Find ----
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
            }
            return list.ToArray();
        }
        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }
}
