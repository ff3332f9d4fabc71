// Stand-in for the Unity engine (not Unity's code): UnityEngine.SceneManagement. A scene's content
// comes from the builder the host registered under its name (EngineHost.RegisterScene). Loads and
// unloads are applied at the start of the next frame, as in Unity; an async load takes two frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
    }

    internal sealed class SceneOp : AsyncOperation
    {
        public string name;
        public LoadSceneMode mode;
        public bool unload, async;
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;

        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return EngineHost.objects.Where(g => g.own == d && g.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object o) => o is Scene s && s.data == data;
        public override int GetHashCode() => data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneOp> ops = new List<SceneOp>();

        /// <summary>Loaded scenes (the DontDestroyOnLoad scene is not counted).</summary>
        public static int sceneCount => EngineHost.scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(EngineHost.scenes[index]);
        public static Scene GetActiveScene() => new Scene(EngineHost.active);

        /// <summary>The loaded scene of that name; an invalid, unloaded Scene when there is none.</summary>
        public static Scene GetSceneByName(string name) => new Scene(EngineHost.scenes.FirstOrDefault(s => s.name == name));

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.data == EngineHost.ddol) return false;
            EngineHost.active = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(new SceneOp { name = sceneName, mode = mode });
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(new SceneOp { name = sceneName, mode = mode, async = true });
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Queue(new SceneOp { name = sceneName, unload = true });

        private static AsyncOperation Queue(SceneOp op)
        {
            ops.Add(op);
            return op;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (scene.isLoaded) go.own = scene.data;
        }

        internal static SceneData Add(string name)
        {
            var s = new SceneData { name = name, loaded = true };
            EngineHost.scenes.Add(s);
            if (EngineHost.active == null) EngineHost.active = s;
            return s;
        }

        /// <summary>Applies the loads and unloads in order (an async load waits a frame at progress 0.9). A
        /// Single load first unloads every scene (DontDestroyOnLoad objects stay).</summary>
        internal static void Apply()
        {
            while (ops.Count > 0)
            {
                SceneOp op = ops[0];
                if (op.async && op.progress == 0f)
                {
                    op.progress = 0.9f;
                    return;
                }
                ops.RemoveAt(0);
                if (op.unload)
                    Unload(EngineHost.scenes.FirstOrDefault(s => s.name == op.name));
                else
                    Load(op.name, op.mode);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (!EngineHost.builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            if (mode == LoadSceneMode.Single) EngineHost.scenes.ToList().ForEach(Unload);
            SceneData s = Add(name);
            if (mode == LoadSceneMode.Single) EngineHost.active = s;
            EngineHost.Build(s, build);
        }

        /// <summary>OnDisable and OnDestroy for the scene's objects, then the scene is gone.</summary>
        private static void Unload(SceneData s)
        {
            if (s == null || !s.loaded) return;
            foreach (GameObject g in new Scene(s).GetRootGameObjects()) EngineHost.DestroyNow(g);
            s.loaded = false;
            EngineHost.scenes.Remove(s);
            if (EngineHost.active == s) EngineHost.active = EngineHost.scenes.FirstOrDefault();
        }
    }
}
