/*
 * The states a PlaySession moves through; observers receive each change.
 */
namespace TalvaTix
{
    public enum PlaySessionState
    {
        Unstarted,
        MainMenu,
        Playing,
        Completed,
        GameOver,
        Credits,
    }
}
