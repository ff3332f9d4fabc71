namespace TalvaTix.UI
{
    /// <summary>
    /// Asks the player to accept the privacy policy before the main menu opens.
    /// </summary>
    public class PrivacyPolicyView : MenuView
    {
        /// <summary>
        /// Records and saves the acceptance, then opens the main menu's entry view.
        /// </summary>
        public void Accept()
        {
            MendelTools.SaveSystem.PlayerData.AcceptedPrivacyPolicy = true;
            MendelTools.SaveSystem.SavePlayerData();
            Hide();
            MainMenu.Current.ShowEntryView();
        }
    }
}
