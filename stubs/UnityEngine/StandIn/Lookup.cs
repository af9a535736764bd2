// Stand-in component and object look-ups (GetComponent*, Find*), active objects only where Unity's defaults say so.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Lookup
    {
        internal static Component First(GameObject go, Type type)
        {
            foreach (var c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        internal static Component InChildren(GameObject go, Type type, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return null;
            var c = First(go, type);
            if (c != null) return c;
            foreach (var child in go.m_Transform.m_Children)
                if ((c = InChildren(child.m_GameObject, type, includeInactive)) != null) return c;
            return null;
        }

        internal static T[] AllInChildren<T>(GameObject go, bool includeInactive)
        {
            var list = new List<T>();
            Collect(go, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> into)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (!c.m_Destroyed && c is T t) into.Add(t);
            foreach (var child in go.m_Transform.m_Children) Collect(child.m_GameObject, includeInactive, into);
        }

        internal static Component InParent(GameObject go, Type type)
        {
            for (var t = go.m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var c = First(t.m_GameObject, type);
                if (c != null) return c;
            }
            return null;
        }

        static IEnumerable<GameObject> ActiveSceneObjects()
        {
            foreach (var go in Lifecycle.s_Objects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy) yield return go;
        }

        /// <summary>
        /// Only whole names are matched here, so a name containing '/' is never read as a hierarchy
        /// path, unlike Unity's GameObject.Find, which walks such a path.
        /// </summary>
        internal static GameObject FindByName(string name)
        {
            foreach (var go in ActiveSceneObjects()) if (go.m_Name == name) return go;
            return null;
        }

        internal static GameObject FindWithTag(string tag)
        {
            foreach (var go in ActiveSceneObjects()) if (go.CompareTag(tag)) return go;
            return null;
        }

        internal static GameObject[] FindAllWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in ActiveSceneObjects()) if (go.CompareTag(tag)) list.Add(go);
            return list.ToArray();
        }
    }
}
