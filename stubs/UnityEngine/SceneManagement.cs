// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): a load asked for during a
// frame happens at its end; the objects of the scene go, but those kept with DontDestroyOnLoad,
// and the loader that the host registers with its build order builds the new scene.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.Where(o => o.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static string[] buildOrder = new string[0];
        static Action<string> loader;
        static string pending, active;

        public static Scene GetActiveScene()
        {
            return new Scene { name = active };
        }

        /// <summary>The host's part: the scene names in build order and what builds each.</summary>
        public static void Register(string[] scenes, Action<string> build)
        {
            buildOrder = scenes;
            loader = build;
        }

        public static void LoadScene(string sceneName)
        {
            if (!buildOrder.Contains(sceneName))
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else
                pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(buildOrder[sceneBuildIndex]);
        }

        internal static bool LoadPending()
        {
            if (pending == null)
                return false;
            string scene = active = pending;
            pending = null;
            foreach (GameObject go in Engine.objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                Object.Destroy(go);
            Engine.Build(() => loader(scene));
            return true;
        }

        internal static void Reset()
        {
            pending = null;
        }
    }
}
