namespace TalvaTix.UI
{
    /// <summary>
    /// The hub of the UI scene: its menus, dialogs and the level end screens.
    /// </summary>
    public class UIManager : ExtendedBehavior, IObserver<GameViewControllerEventArgs>
    {
        public SettingsMenu SettingsMenu;
        public PrivacyPolicyView PrivacyPolicy;
        public ConfirmDialog ConfirmDialog;
        public LevelCompleteView LevelCompleteView;
        public GameOverView GameOverView;

        /// <summary>
        /// The level end screens follow the play session from here on.
        /// </summary>
        public override void Initialize()
        {
            MendelTools.PlaySession.Attach(LevelCompleteView);
            MendelTools.PlaySession.Attach(GameOverView);
            base.Initialize();
        }

        /// <summary>
        /// Closes every menu and screen left open, without running their hide actions.
        /// </summary>
        public void ResetToDefaults()
        {
            foreach (MenuView view in new MenuView[] { SettingsMenu, PrivacyPolicy, ConfirmDialog, LevelCompleteView, GameOverView })
            {
                if (view != null)
                {
                    view.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Attached for game view changes; no menu here depends on the game view.
        /// </summary>
        public void HandleEvent(object sender, GameViewControllerEventArgs args)
        {
        }
    }
}
