using System;

namespace TalvaTix
{
    /// <summary>
    /// A node of a path the player drew as an instruction for an NPC.
    /// </summary>
    [Serializable]
    public class NavigableNode
    {
    }
}
