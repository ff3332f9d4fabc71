using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The level's hiding spots, created at the end of each gameplay scene start.
    /// </summary>
    public class HidingSpots : MonoBehaviour
    {
    }
}
