using TalvaTix.UI;

namespace TalvaTix
{
    /// <summary>
    /// Sent when another game view is shown.
    /// </summary>
    public class GameViewControllerEventArgs
    {
        public GameView View { get; private set; }

        public GameViewControllerEventArgs(GameView view)
        {
            View = view;
        }
    }
}
