// Stand-in for the Unity engine (not Unity's code): Transform, a GameObject's position, rotation and
// scale and its place among parents and children. A child keeps its local position and rotation, so it
// follows its parent's translation and rotation (scale does not carry over to children here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localScale { get { return ls; } set { ls = value; } }

        public Vector3 position
        {
            get { return p is null ? lp : p.position + p.rotation * lp; }
            set { lp = p is null ? value : Quaternion.Inverse(p.rotation) * (value - p.position); }
        }

        public Quaternion rotation
        {
            get { return p is null ? lr : p.rotation * lr; }
            set { lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Transform parent { get { return p; } set { SetParent(value); } }
        public Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];

        internal IEnumerable<Transform> Ancestry()
        {
            for (Transform t = this; !(t is null); t = t.p) yield return t;
        }

        /// <summary>Re-parents, keeping the world position and rotation.</summary>
        public void SetParent(Transform parent)
        {
            if (parent != null && parent.Ancestry().Contains(this)) return;
            Vector3 wp = position;
            Quaternion wr = rotation;
            gameObject.own = root.gameObject.own;
            p?.kids.Remove(this);
            p = parent;
            p?.kids.Add(this);
            position = wp;
            rotation = wr;
            EngineHost.Refresh(gameObject);
        }

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition != position) rotation = Quaternion.LookRotation(worldPosition - position);
        }

        /// <summary>Rotates by the Euler angles about its own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}
