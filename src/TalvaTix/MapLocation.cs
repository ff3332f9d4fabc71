using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// A place on the map; actors sent here walk to TargetTransform.
    /// </summary>
    public class MapLocation : MonoBehaviour
    {
        public Transform TargetTransform;
    }
}
