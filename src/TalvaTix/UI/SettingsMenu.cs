namespace TalvaTix.UI
{
    /// <summary>
    /// The settings screen with its language and audio parts.
    /// </summary>
    public class SettingsMenu : MenuView
    {
        public LanguageSettingsMenu LanguageSettingsMenu;
        public AudioSettingsMenu AudioSettingsMenu;
    }
}
