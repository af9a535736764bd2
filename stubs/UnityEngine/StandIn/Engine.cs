// The stand-in's own API for the host and tests (no Unity counterpart): reset, registries, the frame loop, live objects.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;

namespace UnityStandIn
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        /// <summary>Raised when a Resources path is first loaded (its asset built) since the last Reset.</summary>
        public static event Action<string> ResourceLoaded;
        internal static void RaiseResourceLoaded(string path) => ResourceLoaded?.Invoke(path);

        /// <summary>Exceptions that game code threw since the last Reset (Unity logs them and plays on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset(string persistentDataPath)
        {
            Exceptions.Clear();
            Lifecycle.Reset();
            Scenes.Reset();
            Resources.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            Animator.ResetEvents();
            InputHost.Reset();
            Time.Reset();
            UnityEngine.Random.InitState(UnityEngine.Random.DefaultSeed);
            Application.Reset(persistentDataPath);
            Screen.Reset();
            Physics2DWorld.Reset();
            UIHost.Reset();
            SdkHost.Reset();
            PlayerPrefs.Load();
        }

        public static void RegisterScene(string name, Action build) => Scenes.s_Builders[name] = build;
        public static void RegisterResource(string path, Func<UnityEngine.Object> build) => Resources.s_Builders[path] = build;
        public static T Asset<T>(Func<T> build) where T : UnityEngine.Object => Lifecycle.InAssetMode(build);
        public static void LoadFirstScene(string name) => Scenes.Load(name, LoadSceneMode.Single);

        public static void Step()
        {
            InputHost.BeginFrame();
            Time.Advance(FrameTime);
            Physics2DWorld.Step(Time.deltaTime);
            Lifecycle.RunStarts();
            Lifecycle.RunMessage("Update");
            Coroutines.Run(false);
            Invokes.Run();
            Animator.RunEvents();
            Lifecycle.RunMessage("LateUpdate");
            foreach (var cam in Lifecycle.LiveObjects<Camera>(false))
                if (cam.enabled)
                    foreach (var c in cam.gameObject.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_EnableSent && !mb.m_Destroyed) Messages.Call(mb, "OnPostRender");
            Coroutines.Run(true);
            Lifecycle.RunPendingDestroys();
            Scenes.RunPending();
            Resources.CompleteRequests();
            Lifecycle.Compact();
        }

        public static void Run(float seconds)
        {
            double end = Time.s_Unscaled + seconds - 1e-6;
            while (Time.s_Unscaled < end) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.s_Unscaled + maxSeconds - 1e-6;
            while (true)
            {
                if (condition()) return true;
                if (Time.s_Unscaled >= end) return false;
                Step();
            }
        }

        // As the app goes to the background (true) or comes back (false): OnApplicationPause to every behaviour that has woken.
        public static void Pause(bool paused)
        {
            foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Lifecycle.SendPause(mb, paused);
        }

        // As the player quits: OnApplicationQuit to every behaviour that has woken, then every scene object is destroyed.
        public static void Quit()
        {
            foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_Awoken) Messages.Call(mb, "OnApplicationQuit");
            foreach (var go in Lifecycle.s_Objects.ToArray())
                if (go.m_Transform.m_Parent == null) Lifecycle.DestroyNow(go);
            Lifecycle.Compact();
        }

        public static IEnumerable<T> Live<T>(bool includeInactive = false) => Lifecycle.LiveObjects<T>(includeInactive);

        public static void SetSystemLanguage(SystemLanguage language) => Application.s_Language = language;
        public static void SetPlatform(RuntimePlatform platform) => Application.s_Platform = platform;
        public static IReadOnlyList<string> OpenedUrls => Application.s_OpenedUrls;
    }
}
