using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// A tag asset; objects are marked with it through MarkedObject and found by it.
    /// </summary>
    public class MarkedObjectTag : ScriptableObject
    {
    }
}
