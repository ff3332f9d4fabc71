using System.Collections.Generic;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Finds the marked objects of the loaded scenes, disabled ones too, and looks them up by tag.
    /// </summary>
    public class BehaviorRegister : ExtendedBehavior
    {
        public List<MarkedObject> cachedAllEvenDisabledMarkedObjects = new List<MarkedObject>();

        public void FindAndInitializeMarkedObjects()
        {
            cachedAllEvenDisabledMarkedObjects = GetCompUtility.GetAllComponentsOfTypeFromRootGos<MarkedObject>(true);
            cachedAllEvenDisabledMarkedObjects.ForEach(InitializeIfNotInitialized);
        }

        /// <summary>
        /// The component T of the first object marked with the tag, or null.
        /// </summary>
        public T GetFirstComponentMarkedWith<T>(MarkedObjectTag tag) where T : Component
        {
            MarkedObject marked = cachedAllEvenDisabledMarkedObjects.Find(x => x != null && x.Tag == tag);
            return marked != null ? marked.GetComponent<T>() : null;
        }
    }
}
