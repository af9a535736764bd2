// Stand-in for UnityEngine.SceneManagement: SceneManager, Scene, LoadSceneMode (scenes come from the host's registered builders).
using System;
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData m_Data;
        internal Scene(SceneData data) { m_Data = data; }
        public string name => m_Data?.name;
    }

    public class SceneManager
    {
        /// <summary>
        /// This event takes a System.Action. Unity's SceneManager.sceneLoaded takes a
        /// UnityAction&lt;Scene, LoadSceneMode&gt;, so code that passes a UnityAction variable does
        /// not compile here; method groups and lambdas still work.
        /// </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode) => sceneLoaded?.Invoke(scene, mode);

        public static int sceneCount => Scenes.s_Loaded.Count;
        public static Scene GetSceneAt(int index) => new Scene(Scenes.s_Loaded[index]);
        public static Scene GetActiveScene() => new Scene(Scenes.ActiveOrNull);
        public static void LoadScene(string sceneName) => Scenes.QueueLoad(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Scenes.QueueLoad(sceneName, mode);
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Scenes.QueueUnload(sceneName);
    }
}
