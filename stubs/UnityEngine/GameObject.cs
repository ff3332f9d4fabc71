// Stand-in for the Unity engine (not Unity's code): GameObject (a named, activatable holder of components
// in a scene), Component and Behaviour (enabled). Engine messages (Awake, OnEnable, Update, ...) reach
// every component, stand-in ones too, through EngineHost.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal SceneData own;
        internal bool self = true, asset;

        /// <summary>A new active GameObject with a Transform, in the scene being built, else the active scene.</summary>
        public GameObject(string name)
        {
            this.name = name;
            own = EngineHost.TargetScene;
            transform = (Transform)Attach(typeof(Transform));
            EngineHost.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && !asset && (transform.p is null || transform.p.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.asset ? null : transform.root.gameObject.own);

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds the component (after the one its [RequireComponent] names, when missing). Awake and
        /// OnEnable run now on an active object, or once the scene builder returns.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!comps.Any(r.m_Type0.IsInstanceOfType)) AddComponent(r.m_Type0);
            Component c = Attach(componentType);
            EngineHost.Refresh(this);
            return c;
        }

        /// <summary>OnEnable/OnDisable run on its components and children as they turn on or off.</summary>
        public void SetActive(bool value)
        {
            self = value;
            EngineHost.Refresh(this);
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();

        public T GetComponentInParent<T>() =>
            transform.Ancestry().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.comps.OfType<T>()).FirstOrDefault();

        /// <summary>This object and its descendants, parents first.</summary>
        internal List<GameObject> Tree()
        {
            var list = new List<GameObject> { this };
            for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.kids.Select(k => k.gameObject));
            return list;
        }

        /// <summary>Calls the method of that name on each component that has one, with the value when it
        /// takes an argument.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in comps.ToList())
            {
                MethodInfo m = null;
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == methodName && x.GetParameters().Length < 2).OrderBy(x => x.GetParameters().Length == 1 ? 0 : 1).FirstOrDefault();
                if (m != null) EngineHost.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);

        /// <summary>Whether per-frame messages may reach it: Behaviour.enabled; other components always.</summary>
        internal virtual bool On { get { return true; } set { } }
    }

    public class Behaviour : Component
    {
        private bool on = true;

        /// <summary>On an active object, turning it on or off runs OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return on; }
            set { on = value; EngineHost.Refresh(go); }
        }

        internal override bool On { get { return on; } set { on = value; } }
    }
}
