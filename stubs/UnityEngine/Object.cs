// Stand-in for the Unity engine (not Unity's code): UnityEngine.Object, the base of every engine object,
// with Unity's "destroyed equals null" comparison, Instantiate (clones a GameObject tree), Destroy,
// DontDestroyOnLoad and FindObjectOfType(s); and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int lastId;
        internal readonly int id = ++lastId, world = EngineHost.World;
        internal bool destroyed;
        private string objName = "";

        /// <summary>A component shares the name of its GameObject.</summary>
        public string name
        {
            get { return this is Component c ? c.go.name : objName; }
            set { if (this is Component c) c.go.name = value; else objName = value; }
        }

        internal static bool Dead(Object o) => (object)o == null || o.destroyed || o.world != EngineHost.World;

        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !Dead(exists);
        public override bool Equals(object other) => ReferenceEquals(this, other) || other == null && Dead(this);
        public override int GetHashCode() => id;
        public override string ToString() => Dead(this) ? "null" : name + " (" + GetType().FullName + ")";

        /// <summary>Clones a GameObject (or a component's) with its children and components into the active scene
        /// and returns the clone of the original. Fields Unity serializes (public or [SerializeField]; all of a
        /// stand-in type) are copied, references into the tree remapped, lists, arrays and [Serializable]
        /// classes copied. The clone gets Awake/OnEnable as a new object.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject root = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Clone(root, null, map);
            copy.name += "(Clone)";
            copy.transform.lp = root.transform.position;
            copy.transform.lr = root.transform.rotation;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                Copy(pair.Key, pair.Value, map, 0);
                ((Component)pair.Value).On = ((Component)pair.Key).On;
            }
            EngineHost.Refresh(copy);
            return (T)map[original];
        }

        private static GameObject Clone(GameObject og, Transform parent, Dictionary<Object, Object> map)
        {
            var ng = new GameObject(og.name) { layer = og.layer, self = og.self };
            map[og] = ng;
            foreach (Component oc in og.comps)
                map[oc] = oc is Transform ? ng.transform : ng.Attach(oc.GetType());
            Transform nt = ng.transform, ot = og.transform;
            nt.lp = ot.lp;
            nt.lr = ot.lr;
            nt.ls = ot.ls;
            nt.p = parent;
            parent?.kids.Add(nt);
            foreach (Transform child in ot.kids) Clone(child.gameObject, nt, map);
            return ng;
        }

        private static void Copy(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (stub || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(to, Remap(f.GetValue(from), map, depth));
            }
        }

        private static object Remap(object v, Dictionary<Object, Object> map, int depth)
        {
            Type t = v?.GetType();
            if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(Remap(item, map, depth));
                return copy;
            }
            if (depth > 8 || t == null || v is Delegate || !t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("System"))
                return v;
            object made = Activator.CreateInstance(t, true);
            Copy(v, made, map, depth + 1);
            return made;
        }

        /// <summary>Destroys the object at the end of the frame (after t scaled seconds when given).</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t) => EngineHost.destroys.Add(new KeyValuePair<Object, double>(obj, Time.t + t));

        /// <summary>Moves the object's root GameObject to the "DontDestroyOnLoad" scene, which is never unloaded.</summary>
        public static void DontDestroyOnLoad(Object target) =>
            ((target as GameObject)?.transform ?? (target as Component).transform).root.gameObject.own = EngineHost.DontDestroyScene;

        /// <summary>The first component (or GameObject) of type T on an active object of a loaded scene, enabled or not.</summary>
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            EngineHost.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
    }

    /// <summary>A data object outside scenes. CreateInstance runs its Awake and OnEnable.</summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var so = (T)Activator.CreateInstance(typeof(T), true);
            EngineHost.Send(so, "Awake");
            EngineHost.Send(so, "OnEnable");
            return so;
        }
    }
}
