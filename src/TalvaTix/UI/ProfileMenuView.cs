/*
 * Profile menu screen; declares no members beyond AnimatedMenuView's.
 */
namespace TalvaTix.UI
{
    public class ProfileMenuView : AnimatedMenuView
    {
    }
}
