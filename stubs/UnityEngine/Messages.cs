// Stand-in for the Unity engine (not the engine): finds and calls message methods by name through reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived declaration (private included) with at most one parameter, up to MonoBehaviour.
        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    { found = m; if (m.GetParameters().Length == 0) break; }
            return cache[(type, name)] = found;
        }

        // Calls a lifecycle message on one behaviour; false if it has none.
        internal static bool Call(Component target, string name, object arg = null)
        {
            if (!(target is MonoBehaviour)) return false;
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        internal static void Invoke(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
                    arg = Convert.ChangeType(arg, pt); // e.g. OnHurt(float) receiving an int
                else if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                args = new[] { arg };
            }
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }

        // SendMessage: every MonoBehaviour of an active object, disabled ones too. Returns the number of receivers.
        internal static int Send(GameObject go, string name, object value)
        {
            if (go == null || !go.activeInHierarchy) return 0;
            int n = 0;
            foreach (Component c in go.components.ToArray())
                if (!c.destroyed && Call(c, name, value)) n++;
            return n;
        }

        internal static void CheckReceiver(int receivers, string name, SendMessageOptions options)
        {
            if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
