using System;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Where an animation should bring its actor; a struct, so it is never missing.
    /// </summary>
    [Serializable]
    public struct MatchTargetParams
    {
        public Transform targetAnchor;
    }
}
