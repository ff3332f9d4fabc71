namespace TalvaTix
{
    /// <summary>
    /// Where an actor is in using a mountable; only None and NavigatingTo let the alien start a kill.
    /// </summary>
    public enum ActorMountingPhase
    {
        None,
        NavigatingTo,
        Mounting
    }
}
