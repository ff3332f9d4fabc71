/*
 * An objective starts Active and, once Completed, never changes back.
 */
namespace TalvaTix
{
    public enum LevelObjectiveState
    {
        Active,
        Completed,
    }
}
