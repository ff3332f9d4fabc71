namespace TalvaTix
{
    /// <summary>
    /// Sent when another game view is shown.
    /// </summary>
    public class GameViewControllerEventArgs
    {
    }
}
