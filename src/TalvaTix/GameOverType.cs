/*
 * Lists the kinds of game over, with None as the default value.
 */
namespace TalvaTix
{
    public enum GameOverType
    {
        None,
        AmandaDied,
        CrewIsDead,
        Blackout,
    }
}
