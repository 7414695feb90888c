// Stand-in for UnityEngine.SceneManagement.SceneManager and UnityEngine.Resources: scenes are built by code
// that the host registers, and Resources.Load returns the prefabs the host registered under a path.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;
        /// <summary>While a scene's builder runs, Awake and the other messages wait.</summary>
        internal static bool building;

        public static string activeSceneName { get; private set; }

        public static void RegisterScene(string name, Action build)
        {
            builders[name] = build;
        }

        /// <summary>The scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                throw new ArgumentException("No scene is registered as '" + sceneName + "'");
            }
            pending = sceneName;
        }

        /// <summary>Destroys the current scene's objects, builds the pending scene, then Awake / OnEnable in creation order.</summary>
        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string scene = pending;
            pending = null;
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.transform.parent == null && !go.asset)
                {
                    go.DestroyTree();
                }
            }
            activeSceneName = scene;
            building = true;
            try
            {
                builders[scene]();
            }
            finally
            {
                building = false;
            }
            foreach (MonoBehaviour behaviour in EngineLoop.behaviours.ToArray())
            {
                behaviour.Refresh();
            }
        }

        internal static void Clear()
        {
            builders.Clear();
            pending = null;
            building = false;
            activeSceneName = null;
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The object registered under path when it is of that type, else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            return assets.TryGetValue(path, out Object found) && systemTypeInstance.IsInstanceOfType(found) ? found : null;
        }

        public static void Register(string path, Object obj)
        {
            assets[path] = obj;
        }

        internal static void Clear()
        {
            assets.Clear();
        }
    }
}
