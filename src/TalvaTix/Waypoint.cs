using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Marks a point in the level, such as an alien reset point or an animation anchor.
    /// </summary>
    public class Waypoint : MonoBehaviour
    {
    }
}
