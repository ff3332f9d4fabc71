namespace TalvaTix
{
    /// <summary>
    /// The AI of a crew member.
    /// </summary>
    public class NPC : AIController
    {
        /// <summary>
        /// The kill zone the NPC is in, or null; set by the kill zone's trigger logic.
        /// </summary>
        public KillZone myKillZone;
    }
}
