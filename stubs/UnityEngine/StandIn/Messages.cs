// The stand-in's message dispatch: instance methods found by name whatever their access (most-derived declaration), cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Cache = new Dictionary<(Type, string), MethodInfo[]>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Calls, on every MonoBehaviour of target, the instance method of that name (0 or 1 parameter).
        public static void Send(GameObject target, string method, object arg = null)
        {
            if (!Object.IsLive(target)) return;
            foreach (var c in target.m_Components.ToArray())
            {
                if (c is not MonoBehaviour mb || mb.m_Destroyed) continue;
                MethodInfo m = Pick(Find(mb.GetType(), method), arg);
                if (m != null) Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
        }

        // The methods of that name declared by the most-derived type that declares any, with 0 or 1 parameter.
        internal static MethodInfo[] Find(Type type, string name)
        {
            if (s_Cache.TryGetValue((type, name), out var found)) return found;
            found = Array.Empty<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                var list = new List<MethodInfo>();
                foreach (var m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                if (list.Count > 0) { found = list.ToArray(); break; }
            }
            return s_Cache[(type, name)] = found;
        }

        internal static bool Has(Type type, string name)
        {
            foreach (var m in Find(type, name)) if (m.GetParameters().Length == 0) return true;
            return false;
        }

        static MethodInfo Pick(MethodInfo[] methods, object arg)
        {
            MethodInfo none = null;
            foreach (var m in methods)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) none = m;
                else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) return m;
            }
            return none;
        }

        // Calls the parameterless method of that name, if any; returns its result.
        internal static object Call(object target, string name)
        {
            foreach (var m in Find(target.GetType(), name))
                if (m.GetParameters().Length == 0) return Invoke(target, m, null);
            return null;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }
}
