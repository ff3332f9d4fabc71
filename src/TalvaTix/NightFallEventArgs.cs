namespace TalvaTix
{
    /// <summary>
    /// Sent by the NightFallSystem when night falls.
    /// </summary>
    public class NightFallEventArgs
    {
    }
}
