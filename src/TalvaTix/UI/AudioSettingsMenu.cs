namespace TalvaTix.UI
{
    /// <summary>
    /// The audio part of the settings; initialized once the AudioManager is there.
    /// </summary>
    public class AudioSettingsMenu : ExtendedBehavior
    {
    }
}
