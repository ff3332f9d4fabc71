/*
 * Declares the achievements tracker, an ExtendedBehavior with no members.
 */
namespace TalvaTix
{
    public class AchievementsTracker : ExtendedBehavior { }
}
