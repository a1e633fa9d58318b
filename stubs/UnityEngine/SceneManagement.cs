// Stand-in for UnityEngine.SceneManagement (Unity is not on this machine): scenes are the ones the
// host registers with Engine.RegisterScene. LoadScene called during a frame is applied at the end
// of that frame; called between frames (host start, tests) it is applied at once. The old scene's
// objects are destroyed (not DontDestroyOnLoad ones), the new one is built, Awake/OnEnable run in
// creation order, then sceneLoaded fires; Start comes with the next frame.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        readonly int index;
        readonly string sceneName;
        internal Scene(int index, string name) { this.index = index; sceneName = name; }
        public int buildIndex => index;
        public string name => sceneName;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Engine.activeScene;

        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex, null);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(-1, sceneName);

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            var handlers = sceneLoaded;
            if (handlers == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> h in handlers.GetInvocationList())
            {
                try { h(scene, mode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}

