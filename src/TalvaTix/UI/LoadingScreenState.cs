/*
 * Enum naming three loading screen states: invisible, in transition, visible.
 */
namespace TalvaTix.UI
{
    public enum LoadingScreenState
    {
        FullyInVisible,
        InTransition,
        FullyVisible
    }
}
