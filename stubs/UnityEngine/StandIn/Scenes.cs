// Stand-in scene registry: loaded scenes and their roots, the DontDestroyOnLoad scene, and loads/unloads applied at the end of the frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    internal sealed class SceneData
    {
        internal string name;
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal bool loaded = true;
        internal SceneData(string name) { this.name = name; }
    }

    internal static class Scenes
    {
        internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static SceneData s_Active, s_DontDestroy;
        static readonly List<(bool load, string name, LoadSceneMode mode, AsyncOperation op)> s_Pending = new List<(bool, string, LoadSceneMode, AsyncOperation)>();

        internal static void Reset()
        {
            foreach (var s in s_Loaded) s.loaded = false;
            s_Loaded.Clear(); s_Pending.Clear(); s_Active = null; s_DontDestroy = null;
        }

        // The active scene; objects created with no scene loaded go to an unnamed one.
        internal static SceneData Active
        {
            get
            {
                if (s_Active == null) { s_Active = new SceneData(""); s_Loaded.Add(s_Active); }
                return s_Active;
            }
        }
        internal static SceneData ActiveOrNull => s_Active;

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (!Object.IsLive(go) || go.m_IsAsset) return;
            if (go.m_Transform.m_Parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            if (s_DontDestroy == null) s_DontDestroy = new SceneData("DontDestroyOnLoad");
            if (go.m_Scene == s_DontDestroy) return;
            go.m_Scene?.roots.Remove(go);
            go.m_Scene = s_DontDestroy;
            s_DontDestroy.roots.Add(go);
        }

        internal static void SetRootSiblingIndex(GameObject go, int index)
        {
            var roots = go.m_Scene?.roots;
            if (roots == null || !roots.Remove(go)) return;
            roots.Insert(Mathf.Clamp(index, 0, roots.Count), go);
        }

        internal static void QueueLoad(string name, LoadSceneMode mode) => s_Pending.Add((true, name, mode, null));

        internal static AsyncOperation QueueUnload(string name)
        {
            bool known = s_Loaded.Exists(s => s.name == name) || s_Pending.Exists(p => p.load && p.name == name);
            if (!known) { Debug.LogError("Scene to unload is invalid"); return null; }
            var op = new AsyncOperation();
            s_Pending.Add((false, name, LoadSceneMode.Single, op));
            return op;
        }

        internal static void RunPending()
        {
            // A load asked for while a scene loads (an additive scene from an Awake) is in place before that scene's first Start.
            while (s_Pending.Count > 0)
            {
                var batch = s_Pending.ToArray();
                s_Pending.Clear();
                foreach (var p in batch)
                    if (p.load) Load(p.name, p.mode); else Unload(p.name, p.op);
            }
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (!s_Builders.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (var s in s_Loaded.ToArray()) Close(s);
                s_Loaded.Clear();
                s_Active = null;
            }
            var scene = new SceneData(name);
            s_Loaded.Add(scene);
            if (s_Active == null) s_Active = scene;
            var outer = Lifecycle.s_TargetScene;
            Lifecycle.BeginBuild();
            try
            {
                Lifecycle.s_TargetScene = scene;
                try { build(); } catch (Exception e) { Debug.LogException(e); }
            }
            finally { Lifecycle.s_TargetScene = outer; Lifecycle.EndBuild(); }
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }

        /// <summary>
        /// Any loaded scene is closed here, even the last one, which leaves no scene loaded and
        /// s_Active null; Unity refuses to unload the last loaded scene. No sceneUnloaded event is
        /// raised either, though Unity raises SceneManager.sceneUnloaded after an unload.
        /// </summary>
        static void Unload(string name, AsyncOperation op)
        {
            var scene = s_Loaded.Find(s => s.name == name);
            if (scene != null)
            {
                Close(scene);
                s_Loaded.Remove(scene);
                if (s_Active == scene) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            }
            op.m_Done = true;
        }

        static void Close(SceneData s)
        {
            foreach (var go in s.roots.ToArray()) Lifecycle.DestroyNow(go);
            s.roots.Clear();
            s.loaded = false;
        }
    }
}
