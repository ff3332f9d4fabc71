using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// An AI thought on an NPC that wants to hide; destroying it makes the NPC forget it.
    /// </summary>
    public class WantsToHideThought : MonoBehaviour
    {
    }
}
