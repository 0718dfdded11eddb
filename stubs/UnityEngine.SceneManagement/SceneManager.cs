// Stands in for UnityEngine.SceneManagement: scenes made by builders the host registers (Host.RegisterScene).
using StandIn;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Additive = 1
    }

    public struct Scene
    {
        internal Host.SceneData data;

        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.live; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene()
        {
            return new Scene { data = Host.ActiveScene };
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { data = Host.Scenes.Find(s => s.name == name) };
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.live)
                return false;
            var old = GetActiveScene();
            Host.ActiveScene = scene.data;
            if (old.data != scene.data)
                activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        // Built and activated at the start of the next frame.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Host.QueueScene(sceneName, true);
        }

        // The scene's objects are destroyed at the start of the next frame.
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Host.QueueScene(sceneName, false);
        }

        internal static void ClearEvents()
        {
            activeSceneChanged = null;
        }
    }
}
