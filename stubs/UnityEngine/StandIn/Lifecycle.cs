// Stand-in engine internals: object registry, deferred Awake during builds, activation, enabling, reparenting, destruction.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    internal static class Lifecycle
    {
        [ThreadStatic] internal static GameObject s_Constructing;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();        // scene objects, creation order
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> s_Deferred = new List<GameObject>();
        static readonly List<(Object obj, float due)> s_PendingDestroy = new List<(Object, float)>();
        static int s_BuildDepth;
        internal static int s_AssetDepth;
        static long s_Serial;
        internal static SceneData s_TargetScene;

        internal static long NextSerial() => ++s_Serial;

        internal static void Reset()
        {
            foreach (var go in s_Objects) MarkDestroyed(go);
            s_Objects.Clear(); s_Behaviours.Clear(); s_Deferred.Clear(); s_PendingDestroy.Clear();
            s_BuildDepth = s_AssetDepth = 0; s_TargetScene = null; s_Constructing = null;
        }

        internal static T InAssetMode<T>(Func<T> build)
        {
            s_AssetDepth++;
            try { return build(); } finally { s_AssetDepth--; }
        }

        // Awake/OnEnable of objects created between BeginBuild and the outermost EndBuild wait for the whole build.
        internal static void BeginBuild() => s_BuildDepth++;
        internal static void EndBuild()
        {
            if (--s_BuildDepth > 0) return;
            var batch = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (var go in batch)
            {
                if (!go.m_Deferred) continue;
                go.m_Deferred = false;
                if (Object.IsLive(go) && go.activeInHierarchy) ActivateObject(go);
            }
        }

        internal static void Register(GameObject go)
        {
            if (s_AssetDepth > 0) { go.m_IsAsset = true; return; }
            var scene = s_TargetScene ?? Scenes.Active;
            go.m_Scene = scene;
            scene.roots.Add(go);
            s_Objects.Add(go);
            if (s_BuildDepth > 0) { go.m_Deferred = true; s_Deferred.Add(go); }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            var outer = s_Constructing;
            s_Constructing = go;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            finally { s_Constructing = outer; }
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (!go.m_IsAsset && c is MonoBehaviour mb) s_Behaviours.Add(mb);
            return c;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            // A destroyed object makes this throw NullReferenceException, where Unity throws
            // MissingReferenceException with this message, so a handler that catches only
            // NullReferenceException behaves differently here.
            if (!Object.IsLive(go)) throw new NullReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == typeof(RectTransform) && go.m_Transform is not RectTransform) return ToRectTransform(go);
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            var c = CreateComponent(go, type);
            if (c is MonoBehaviour mb && !go.m_IsAsset && !go.m_Deferred && go.activeInHierarchy) AwakeAndEnable(mb);
            return c;
        }

        // As Unity: adding a RectTransform replaces the plain Transform, keeping hierarchy and local values.
        static RectTransform ToRectTransform(GameObject go)
        {
            var old = go.m_Transform;
            var rt = (RectTransform)CreateComponent(go, typeof(RectTransform));
            go.m_Components.Remove(rt);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var c in old.m_Children) { c.m_Parent = rt; rt.m_Children.Add(c); }
            rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale; rt.localPosition = old.m_LocalPosition;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            bool waking = !mb.m_Awoken;
            if (waking)
            {
                mb.m_Awoken = true;
                Messages.Call(mb, "Awake");
            }
            if (Object.IsLive(mb) && mb.m_Enabled && !mb.m_EnableSent && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableSent = true;
                Messages.Call(mb, "OnEnable");
            }
            // As Unity: each behaviour, once awake, hears OnApplicationPause(false), the app running.
            if (waking && Object.IsLive(mb)) SendPause(mb, false);
        }

        internal static void SendPause(MonoBehaviour mb, bool paused)
        {
            foreach (var m in Messages.Find(mb.GetType(), "OnApplicationPause"))
                if (m.GetParameters().Length == 1) Messages.Invoke(mb, m, new object[] { paused });
        }

        static void ActivateObject(GameObject go)
        {
            if (go.m_Deferred)
            {
                if (s_BuildDepth > 0) return;
                go.m_Deferred = false;
            }
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb && Object.IsLive(mb) && go.activeInHierarchy) AwakeAndEnable(mb);
        }

        static void DeactivateObject(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    if (mb.m_EnableSent) { mb.m_EnableSent = false; Messages.Call(mb, "OnDisable"); }
                }
        }

        static void Subtree(Transform t, List<GameObject> into)
        {
            into.Add(t.m_GameObject);
            foreach (var c in t.m_Children) Subtree(c, into);
        }

        // Runs the OnEnable/OnDisable side of any change of activeInHierarchy made by change().
        static void WithActivation(GameObject go, Action change)
        {
            if (go.m_IsAsset) { change(); return; }
            var nodes = new List<GameObject>();
            Subtree(go.m_Transform, nodes);
            var before = new bool[nodes.Count];
            for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].activeInHierarchy;
            change();
            for (int i = 0; i < nodes.Count; i++)
            {
                var n = nodes[i];
                if (!Object.IsLive(n)) continue;
                bool now = n.activeInHierarchy;
                if (now == before[i]) continue;
                if (now) ActivateObject(n); else DeactivateObject(n);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            WithActivation(go, () => go.m_ActiveSelf = value);
        }

        internal static void SetEnabled(Behaviour b, bool value)
        {
            if (b.m_Enabled == value) return;
            b.m_Enabled = value;
            if (b is not MonoBehaviour mb || b.m_GameObject == null || b.m_GameObject.m_IsAsset || !mb.m_Awoken) return;
            if (value && !mb.m_EnableSent && b.m_GameObject.activeInHierarchy) { mb.m_EnableSent = true; Messages.Call(mb, "OnEnable"); }
            else if (!value && mb.m_EnableSent) { mb.m_EnableSent = false; Messages.Call(mb, "OnDisable"); }
        }

        internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, t.m_Parent)) return;
            for (var p = parent; p != null; p = p.m_Parent)
                if (p == t) { Debug.LogError("Cannot parent a Transform to itself or to one of its children."); return; }
            var go = t.m_GameObject;
            Vector3 pos = t.position, scale = t.lossyScale;
            Quaternion rot = t.rotation;
            WithActivation(go, () =>
            {
                var oldScene = go.Root.m_Scene;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else oldScene?.roots.Remove(go);
                t.m_Parent = parent;
                if (parent != null) parent.m_Children.Add(t);
                else { go.m_Scene = oldScene; if (!go.m_IsAsset) oldScene?.roots.Add(go); }
                if (!worldPositionStays) return;
                t.position = pos;
                t.rotation = rot;
                t.m_LocalScale = parent == null ? scale : Vector3.InverseScale(scale, parent.lossyScale);
            });
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!Object.IsLive(obj)) return;
            if ((obj as GameObject ?? (obj as Component)?.m_GameObject)?.m_IsAsset == true && Lifecycle.s_AssetDepth == 0)
            { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
            s_PendingDestroy.Add((obj, Time.time + Math.Max(0f, t)));
        }

        /// <summary>
        /// The frame loop calls this after LateUpdate, OnPostRender and the end-of-frame
        /// coroutines, so an object destroyed during Update stays live through that rendering
        /// stage, unlike Unity, which finishes such destruction before rendering.
        /// </summary>
        internal static void RunPendingDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            var due = new List<Object>();
            s_PendingDestroy.RemoveAll(p => { if (!Object.IsLive(p.obj)) return true; if (p.due > Time.time) return false; due.Add(p.obj); return true; });
            foreach (var o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsLive(obj)) return;
            if (obj is GameObject go)
            {
                var nodes = new List<GameObject>();
                Subtree(go.m_Transform, nodes);
                foreach (var n in nodes) DeactivateObject(n);
                foreach (var n in nodes)
                    foreach (var c in n.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                if (!Object.IsLive(go)) return;
                var t = go.m_Transform;
                if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
                else go.m_Scene?.roots.Remove(go);
                foreach (var n in nodes) MarkDestroyed(n);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                if (c is MonoBehaviour mb)
                {
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                    if (mb.m_EnableSent) { mb.m_EnableSent = false; Messages.Call(mb, "OnDisable"); }
                    if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
                }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (var c in go.m_Components)
            {
                if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); mb.m_EnableSent = false; }
                c.m_Destroyed = true;
            }
            go.m_Destroyed = true;
        }

        internal static void Compact()
        {
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
        }

        // Components of type T (class or interface) on live scene objects, in creation order.
        internal static IEnumerable<T> LiveObjects<T>(bool includeInactive)
        {
            for (int i = 0; i < s_Objects.Count; i++)
            {
                var go = s_Objects[i];
                if (go.m_Destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
                var cs = go.m_Components;
                for (int j = 0; j < cs.Count; j++)
                    if (cs[j] is T t && !cs[j].m_Destroyed) yield return t;
            }
        }

        internal static void RunStarts()
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || mb.m_Started || !mb.m_EnableSent) continue;
                mb.m_Started = true;
                if (Messages.Call(mb, "Start") is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
        }

        internal static void RunMessage(string method)
        {
            foreach (var mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Started && mb.m_EnableSent && Messages.Has(mb.GetType(), method)) Messages.Call(mb, method);
        }
    }
}
