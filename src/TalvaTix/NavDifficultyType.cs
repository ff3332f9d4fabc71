namespace TalvaTix
{
    /// <summary>
    /// Why an actor last had trouble navigating.
    /// </summary>
    public enum NavDifficultyType
    {
        None,
        NotMoving
    }
}
