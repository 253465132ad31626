// Stand-in for Unity's engine: calling script methods by name (engine callbacks, SendMessage, StartCoroutine by name).
// One most-derived method per object, private methods of base classes included, with or without the argument.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            m = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (MethodInfo x in t.GetMethods(Flags))
                    if (x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    {
                        if (m == null || x.GetParameters().Length > m.GetParameters().Length) m = x;
                    }
            return cache[(type, name)] = m;
        }
        internal static bool Has(Type type, string name) => Find(type, name) != null;

        /// <summary>Calls the method on one behaviour; a coroutine method is started. Exceptions are logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object[] args = Args(m, arg);
                object result = m.Invoke(mb, args);
                if (result is IEnumerator e) Coroutines.Start(mb, e, null);
            }
            catch (Exception e) { Engine.Error(e, mb.GetType().Name + "." + name + " on " + SafeName(mb)); }
            return true;
        }
        static string SafeName(Component c) { try { return c.gameObject.name; } catch { return "?"; } }

        static object[] Args(MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0) return null;
            Type pt = ps[0].ParameterType;
            if (arg == null) return new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
            if (!pt.IsInstanceOfType(arg))
            {
                try { arg = Convert.ChangeType(arg, pt); }
                catch { arg = pt.IsValueType ? Activator.CreateInstance(pt) : null; }
            }
            return new[] { arg };
        }

        /// <summary>SendMessage to every behaviour on the object (disabled ones too).</summary>
        internal static bool Send(GameObject g, string name, object arg, bool includeDisabled)
        {
            bool any = false;
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (includeDisabled || mb.enabled))
                    any |= Call(mb, name, arg);
            return any;
        }

        internal static IEnumerator InvokeCoroutine(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Engine.Warn("Coroutine '" + name + "' couldn't be started on " + mb.GetType().Name);
                return null;
            }
            try { return (IEnumerator)m.Invoke(mb, Args(m, arg)); }
            catch (Exception e) { Engine.Error(e, mb.GetType().Name + "." + name); return null; }
        }
    }
}
