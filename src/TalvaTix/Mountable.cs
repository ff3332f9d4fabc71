using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Something an actor can mount, such as a hiding place.
    /// </summary>
    public class Mountable : MonoBehaviour
    {
    }
}
