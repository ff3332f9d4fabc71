using System.Globalization;
using Articy.Unity;

namespace TalvaTix.UI
{
    /// <summary>
    /// Sets the articy localization language and keeps it in the player data.
    /// </summary>
    public class LanguageSettingsMenu : ExtendedBehavior
    {
        /// <summary>
        /// The system's language, or English where the localization has no such language.
        /// </summary>
        public void SetSystemLanguage()
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            if (!ArticyDatabase.Localization.AvailableLanguages.Contains(language))
            {
                language = "en";
            }

            SetLanguage(language);
        }

        public void SetLanguage(string language)
        {
            ArticyDatabase.Localization.Language = language;
            MendelTools.SaveSystem.PlayerData.Language = language;
        }
    }
}
