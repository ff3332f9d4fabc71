// Stand-in for Unity's built-in components and assets that the game reads or sets: Camera, Collider,
// Rigidbody, Renderer, MeshRenderer, SpriteMask, TextMesh, Animator, CanvasGroup and Mesh. Nothing
// is rendered or simulated; each keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Plain matrix: projection x view is identity here.</summary>
        public Matrix4x4 cullingMatrix { get; set; } = Matrix4x4.identity;

        public void ResetCullingMatrix() => cullingMatrix = Matrix4x4.identity;
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteMask : Renderer
    {
        public float alphaCutoff { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public sealed class Mesh : Object
    {
        public void Clear()
        {
        }
    }

    /// <summary>
    /// Keeps its parameters and the state last played or cross-faded; never in transition. The
    /// stand-in's own readers for the host and tests: CurrentState, CurrentStateTime, WasTriggered.
    /// </summary>
    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        readonly HashSet<int> triggers = new HashSet<int>();

        /// <summary>Name of the state last played or cross-faded (null before any).</summary>
        public string CurrentState { get; private set; }
        public float CurrentStateTime { get; private set; }

        /// <summary>Deterministic (FNV-1a); remembers the name so a played hash can be named.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name)
                {
                    h = (h ^ c) * 16777619;
                }
                lock (names)
                {
                    names[h] = name;
                }
                return h;
            }
        }

        public void SetTrigger(string name) => triggers.Add(StringToHash(name));
        public bool WasTriggered(string name) => triggers.Contains(StringToHash(name));
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => parameters.TryGetValue(id, out object v) && (bool)v;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            CurrentState = stateName;
            CurrentStateTime = normalizedTime;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f)
        {
            lock (names)
            {
                Play(names.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString(), layer, normalizedTime);
            }
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) => Play(stateName);

        public bool IsInTransition(int layerIndex) => false;
    }
}
