namespace TalvaTix
{
    /// <summary>
    /// Sent by a subject whose state changed; the receiver reads the new state from the subject.
    /// </summary>
    public class StateUpdateEventArgs
    {
    }
}
