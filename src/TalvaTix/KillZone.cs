using System.Collections.Generic;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// An area with set kill points: a victim in it is led to one of them before the kill.
    /// </summary>
    public class KillZone : MonoBehaviour
    {
        public List<Transform> killPositions = new List<Transform>();
    }
}
