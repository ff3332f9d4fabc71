namespace TalvaTix
{
    /// <summary>
    /// SceneLoader state: Idle at rest, Loading while a level loads.
    /// </summary>
    public enum LevelState
    {
        Idle,
        Loading
    }
}
