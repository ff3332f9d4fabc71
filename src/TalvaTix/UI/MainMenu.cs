/*
 * Root of the main menu. On enable it activates the entry view object, deactivates the level
 * selection and profile menus, and registers itself as the static Current. Start runs a coroutine
 * that waits until the scene loader is idle and the game instance exists and is initialized, then
 * half a second more. It then opens the privacy settings when no language is saved or the privacy
 * policy hasn't been accepted, and the entry view otherwise.
 */
using System.Collections;
using UnityEngine;

namespace TalvaTix.UI
{
    public class MainMenu : ExtendedBehavior
    {
        public static MainMenu Current { get; private set; }
        public MainMenuView EntryView;
        public DebugLevelSelection LevelSelection;
        public SelectProfileMenuView SelectProfileMenu;
        public ProfileMenuView ProfileMenu;
        public ConfirmDialog ConfirmDialog;
        public GameView GameView;

        protected override void OnEnable()
        {
            base.OnEnable();

            if (EntryView != null)
            {
                EntryView.gameObject.SetActive(true);
            }

            if (LevelSelection != null)
            {
                LevelSelection.gameObject.SetActive(false);
            }

            if (SelectProfileMenu != null)
            {
                SelectProfileMenu.gameObject.SetActive(false);
            }

            if (ProfileMenu != null)
            {
                ProfileMenu.gameObject.SetActive(false);
            }

            // Set on every enable, so the most recently enabled instance is Current. It isn't
            // cleared on disable.
            Current = this;
        }

        void Start()
        {
            StartCoroutine( WaitForGameInstance());
        }

        public IEnumerator WaitForGameInstance()
        {
            // Each wait polls once per frame. The checks run in order, so a later condition is
            // tested only after the earlier ones hold.
            while (MendelTools.SceneLoader == null || MendelTools.SceneLoader.State != LevelState.Idle)
            {
                yield return null;
            }            

            while (GameInstance.Current == null)
            {
                yield return null;
            }

            while (!GameInstance.Current.Initialized)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);

            var lang = MendelTools.SaveSystem.PlayerData.Language;
            var askPrivacyPolicy = !MendelTools.SaveSystem.PlayerData.AcceptedPrivacyPolicy;

            // An empty saved language alone is enough to route through the privacy settings.
            if(string.IsNullOrEmpty(lang) || askPrivacyPolicy)
            {
                ShowPrivacySettings();
            }
            else
            {
                ShowEntryView();
            }
        }

        private void ShowPrivacySettings()
        {
            MendelTools.MenuViewController.ClearTransitionHistroyAndCurrentView();
            // The system language is applied before the privacy view is shown.
            MendelTools.UIManager.SettingsMenu.LanguageSettingsMenu.SetSystemLanguage();
            MendelTools.UIManager.PrivacyPolicy.ShowMenuView();
        }

        public void ShowEntryView()
        {
            // Both paths clear the view controller's history and current view first.
            MendelTools.MenuViewController.ClearTransitionHistroyAndCurrentView();

            if (EntryView != null)
            {
                EntryView.ShowMenuView();
            }
            else
            {
                Debug.LogError(LogText.SystemError("Missing entry View!"));
            }
        }
    }
}
