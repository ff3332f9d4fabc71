using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Base of the game's tools and components: an initialization step run once.
    /// </summary>
    public class ExtendedBehavior : MonoBehaviour
    {
        public bool Initialized { get; protected set; }

        protected static bool ApplicationQuitting;

        public virtual void Initialize()
        {
            Initialized = true;
        }

        protected void InitializeIfNotInitialized(ExtendedBehavior tool)
        {
            if (tool != null && !tool.Initialized)
                tool.Initialize();
        }

        protected virtual void OnEnable() { }

        protected virtual void OnDisable() { }

        protected virtual void OnDestroy() { }
    }
}
