/*
 * A GameView subclass adding no members; GameViewController sets it like any view.
 */
namespace TalvaTix.UI
{
    public class CinematicGameView : GameView
    {
    }
}
