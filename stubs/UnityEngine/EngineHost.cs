// Stand-in for the Unity engine (not Unity's code): EngineHost, the stand-in's own surface for the host
// (no part of Unity). It registers scene builders and runs the frame loop, sending the messages Unity
// would. A message is found by name on each component (public or private, on its class or a base),
// cached per type; an exception thrown by one is logged with Debug.LogException and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static int World = 1;
        /// <summary>The engine's main thread: the one that first used it, then the one that last reset it.</summary>
        internal static int mainThread = Environment.CurrentManagedThreadId;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData active, ddol, building;
        internal static List<GameObject> deferred;
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Tuple<MonoBehaviour, string, double>> invokes = new List<Tuple<MonoBehaviour, string, double>>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> cache = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>Unscaled seconds per frame (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;

        /// <summary>The GUILayout.Label texts of the last OnGUI pass.</summary>
        public static List<string> GuiLabels { get; } = new List<string>();

        /// <summary>The builder creates the scene's objects when it loads; their Awake/OnEnable wait until it returns.</summary>
        public static void RegisterScene(string name, Action build) => builders[name] = build;

        /// <summary>Scene loads/unloads, Time, Start, FixedUpdate per 0.02 s of scaled time, Update, Invoke calls,
        /// coroutines, LateUpdate, OnPreCull (camera objects), OnGUI, end-of-frame coroutines, destroys.</summary>
        public static void RunFrame()
        {
            SceneManager.Apply();
            Time.frameCount++;
            Time.dt = FrameTime * Time.timeScale;
            Time.ut += FrameTime;
            Time.t += Time.dt;
            for (List<Component> fresh; (fresh = Live(null).Where(c => !c.started).ToList()).Count > 0;)
                foreach (Component c in fresh)
                    if (c.live && !c.started) { c.started = true; Send(c, "Start"); }
            for (Time.inFixed = true; Time.ft + Time.fixedDeltaTime <= Time.t + 1e-7; Time.ft += Time.fixedDeltaTime)
                Broadcast("FixedUpdate", null);
            Time.inFixed = false;
            Broadcast("Update", null);
            foreach (var i in invokes.Where(i => i.Item3 <= Time.t).ToList())
            {
                invokes.Remove(i);
                MethodInfo m = Find(i.Item1.GetType(), i.Item2);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.Item1.GetType().Name + "." + i.Item2 + " couldn't be called.");
                else Call(i.Item1, m, null);
            }
            StepRoutines(false);
            Broadcast("LateUpdate", null);
            Broadcast("OnPreCull", g => g.comps.Any(c => c is Camera cam && cam.enabled));
            GuiLabels.Clear();
            foreach (Component c in Live(null)) if (c.live) Send(c, "OnGUI");
            StepRoutines(true);
            foreach (var d in destroys.Where(d => d.Value <= Time.t).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Key);
            }
            Input.keys.Clear();
        }

        /// <summary>Runs frames until that many unscaled seconds have passed.</summary>
        public static void RunSeconds(float seconds)
        {
            for (double end = Time.ut + seconds - 1e-6; Time.ut < end;) RunFrame();
        }

        /// <summary>A fresh world: scenes, objects (now equal to null), builders and pending work dropped without
        /// messages; Time, Resources, GuiLabels, Input, Screen, PlayerPrefs cache and the articy language
        /// listeners reset. FrameTime and Application.persistentDataPath stay.</summary>
        public static void Reset()
        {
            World++;
            mainThread = Environment.CurrentManagedThreadId;
            objects.Clear();
            scenes.Clear();
            active = ddol = building = null;
            deferred = null;
            destroys.Clear();
            invokes.Clear();
            routines.Clear();
            builders.Clear();
            SceneManager.ops.Clear();
            GuiLabels.Clear();
            Time.t = Time.ut = Time.ft = Time.dt = Time.frameCount = 0;
            Time.timeScale = 1f;
            Resources.registry.Clear();
            Input.keys.Clear();
            Input.touchCount = 0;
            Screen.SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
            PlayerPrefs.cache = null;
            Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.RemoveAllListeners();
        }

        /// <summary>Sends OnApplicationQuit to every awake component.</summary>
        public static void Quit()
        {
            foreach (Component c in objects.SelectMany(g => g.comps).Where(c => c.awoken).ToList()) Send(c, "OnApplicationQuit");
        }

        internal static SceneData TargetScene => building ?? active ?? SceneManager.Add("Untitled");

        internal static SceneData DontDestroyScene => ddol = ddol ?? new SceneData { name = "DontDestroyOnLoad", loaded = true };

        private static List<Component> Live(Func<GameObject, bool> filter) =>
            objects.Where(g => filter == null || filter(g)).SelectMany(g => g.comps).Where(c => c.live).ToList();

        private static void Broadcast(string message, Func<GameObject, bool> filter)
        {
            foreach (Component c in Live(filter))
                if (c.live && c.started) Send(c, message);
        }

        /// <summary>One that waits for a coroutine that ends in this pass goes on in the same frame.</summary>
        private static void StepRoutines(bool endOfFrame)
        {
            for (bool again = true; again; again = again && !endOfFrame)
            {
                again = false;
                foreach (Coroutine c in routines.ToList())
                    if (c.Ready(endOfFrame)) { c.Step(); again = true; }
            }
            routines.RemoveAll(c => c.done);
        }

        /// <summary>Awake when first active in a loaded scene, OnEnable/OnDisable as a component turns on or off;
        /// for the object and its children. Deferred while a scene builder runs.</summary>
        internal static void Refresh(GameObject go)
        {
            if (deferred != null) deferred.AddRange(go.Tree());
            else go.Tree().ForEach(RefreshOne);
        }

        private static bool Active(GameObject g, Component c) => !g.destroyed && !c.destroyed && g.world == World && g.activeInHierarchy && g.scene.isLoaded;

        private static void RefreshOne(GameObject g)
        {
            foreach (Component c in g.comps.ToList())
            {
                if (Active(g, c) && !c.awoken)
                {
                    c.awoken = true;
                    Send(c, "Awake");
                }
                bool act = Active(g, c), want = act && c.On;
                if (want != c.live)
                {
                    c.live = want;
                    Send(c, want ? "OnEnable" : "OnDisable");
                }
                if (!act) (c as MonoBehaviour)?.StopAllCoroutines();
            }
        }

        /// <summary>Runs a builder, then Awake/OnEnable of what it made, in creation order.</summary>
        internal static void Build(SceneData scene, Action build)
        {
            building = scene;
            deferred = new List<GameObject>();
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            List<GameObject> made = deferred;
            building = null;
            deferred = null;
            made.Distinct().OrderBy(g => g.id).ToList().ForEach(RefreshOne);
        }

        /// <summary>OnDisable, then OnDestroy; then the object is gone (equals null).</summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.Dead(obj) || obj is Transform) return;
            GameObject go = obj as GameObject;
            List<Component> comps = go?.Tree().SelectMany(g => g.comps).ToList() ?? new List<Component> { obj as Component };
            if (comps[0] is null)
            {
                Send(obj, "OnDisable");
                Send(obj, "OnDestroy");
            }
            else
            {
                comps.Where(c => c.live).ToList().ForEach(c => { c.live = false; Send(c, "OnDisable"); });
                comps.Where(c => c.awoken).ToList().ForEach(c => Send(c, "OnDestroy"));
                foreach (Component c in comps)
                {
                    c.destroyed = true;
                    c.go.comps.Remove(c);
                    invokes.RemoveAll(i => ReferenceEquals(i.Item1, c));
                    (c as MonoBehaviour)?.StopAllCoroutines();
                }
            }
            obj.destroyed = true;
            if (go is null) return;
            go.Tree().ForEach(g => { g.destroyed = true; objects.Remove(g); });
            go.transform.p?.kids.Remove(go.transform);
        }

        /// <summary>The parameterless method of that name on the type or a base, public or not.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (!cache.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                cache[key] = m;
            }
            return m;
        }

        internal static void Send(object target, string message)
        {
            MethodInfo m = Find(target.GetType(), message);
            if (m != null) Call(target, m, null);
        }

        /// <summary>Logs what it throws; an IEnumerator it returns runs as a coroutine.</summary>
        internal static void Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
