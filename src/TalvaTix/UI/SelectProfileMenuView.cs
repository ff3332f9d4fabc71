/*
 * Profile selection screen; declares no members beyond AnimatedMenuView's.
 */
namespace TalvaTix.UI
{
    public class SelectProfileMenuView : AnimatedMenuView
    {
    }
}
