/*
 * Game-over menu that observes the play session. A GameOver event shows it, and any other event
 * hides it unless that event's state is still GameOver. Showing fills ReasonText with a localized
 * message chosen from the session's game-over type, and the text is refreshed on language changes.
 * The retry and main-menu buttons store an action in OnHidden and hide the view; BecameHidden runs
 * that action once after the hide animation. ShowQuick brings the view back without the normal
 * transition and serves as the cancel path of the main-menu confirm dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace TalvaTix.UI
{
    public class GameOverView : AnimatedMenuView, IObserver<PlaySessionEventArgs>
    {
        public LevelInfo MainMenu;
        /// <summary>
        /// Hash of the animator state that ShowQuick plays on layer 0 from time 0.
        /// </summary>
        protected readonly int QUICK_PARAMETER = Animator.StringToHash("ShowQuick");
        /// <summary>
        /// Taken from the sender of the Initialized event.
        /// </summary>
        private PlaySession _playSession;
        public Text ReasonText;
              
        /// <summary>
        /// OnHidden is fired after hide animation
        /// </summary>
        private Action OnHidden;
       
        void Start()
        {
            Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.AddListener(OnLanguageChanged);
        }

        protected override void OnDestroy()
        {
            Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.RemoveListener(OnLanguageChanged);
            base.OnDestroy();
        }

        private void OnLanguageChanged(string aOldLanguage, string aNewLanguage)
        {
            UpdateText();
        }

        public override void Show()
        {
            base.Show();
            // Clears any queued action, so a hide that follows a show doesn't run an action queued
            // earlier.
            OnHidden = null;
            UpdateText();
        }

        private void UpdateText()
        {
            // Localize
            string reasonText = string.Empty;

            // The type is read from the global play session. None, and any type without a case,
            // leave the text empty, which selects the generic game-over label below.
            switch (MendelTools.PlaySession.GameOverType)
            {
                case GameOverType.None:
                    break;
                case GameOverType.AmandaDied:
                    reasonText = Localize.FromID("GameOver.AmandaDied");
                    break;
                case GameOverType.CrewIsDead:
                    reasonText = Localize.FromID("GameOver.CrewIsDead");
                    break;
                case GameOverType.Blackout:
                    reasonText = Localize.FromID("GameOver.BlackOut");
                    break;
                default:
                    break;
            }

            if (string.IsNullOrEmpty(reasonText))
            {
                reasonText = Localize.FromID("MenuLabel.GameOver");
            }

            SetReasonText(reasonText);
        }

        public void ShowQuick()
        {
            // The queued action is cleared even when the view is already visible and only the log
            // runs.
            OnHidden = null;

            // Opening the view sets the Visible animator flag, jumps straight into the quick state
            // and makes the canvas group non-interactable while it transitions.
            if (!Visible)
            {
                if (!this.gameObject.activeInHierarchy)
                {
                    this.gameObject.SetActive(true);
                }

                Debug.Log(LogText.UIEvent("Showing " + this.name + " Menuview"));

                // Normal transition animation
                ViewAnimator.SetBool(VISIBLE_PARAMETER, true);

                // Instant transision animation
                ViewAnimator.Play(QUICK_PARAMETER, 0, 0f);

                // Disable Canvasgroup interactability while it is in transition, back buttons should still work
                SetGroupToNotInterract();
            }
            else
            {
                Debug.Log(LogText.UIEvent(this.name + " MenuView is already visible"));
            }
        }

        public void RetryLevelPressed()
        {
            // RetryLevel runs from BecameHidden once the hide animation ends, not here.
            OnHidden = RetryLevel;

            Hide();
        }

        public void MainMenuPressed()
        {
            // The confirm dialog opens only after this view has finished hiding.
            OnHidden = ShowConfirmMainMenu;
            Hide();
        }

        public void SetReasonText(string text)
        {
            if (ReasonText != null)
            {
                ReasonText.text = text;
            }
        }

        public override void BecameHidden()
        {
            base.BecameHidden();

            // The action is cleared after it runs, so a later hide doesn't repeat it.
            if (OnHidden != null)
            {
                OnHidden();
                OnHidden = null;
            }
        }

        /// <summary>
        /// Show upp confirmdialog for returning to main menu
        /// </summary>
        public void ShowConfirmMainMenu()
        {
            // Localize
            var text = Localize.FromID("MenuLabel.BackToMainMenu");
            var trueText = Localize.FromID("MenuLabel.Yes");
            var falseText = Localize.FromID("MenuLabel.No");

            // Yes loads the main menu. No calls ShowQuick to bring this view back instantly.
            MendelTools.UIManager.ConfirmDialog.ShowDialog(text, LoadMainMenu, ShowQuick, trueText, falseText);
        }

        /// <summary>
        /// Retry current level
        /// </summary>
        public void RetryLevel()
        {
            // Retrying is done by loading the saved checkpoint.
            MendelTools.SaveSystem.LoadCheckpoint();
        }

        private void LoadMainMenu()
        {
            // Without a MainMenu level assigned, nothing loads and an error is logged.
            if (MainMenu != null)
            {
                MendelTools.SceneLoader.LoadLevel(MainMenu);
            }
            else
            {
                Debug.LogError(LogText.SystemError("Missing reference to MainMenu LevelInfo"));
            }
        }

        public void HandleEvent(object sender, PlaySessionEventArgs args)
        {
            // Initialized only records the session; the show or hide check below still runs for
            // it.
            switch (args.Event)
            {
                case PlaySessionEventArgs.EventType.Initialized:
                    _playSession = sender as PlaySession;
                    break;
                default:
                    break;
            }

            // For example, an event that isn't GameOver but carries the GameOver state leaves the
            // view as it is.
            if (args.Event == PlaySessionEventArgs.EventType.GameOver)
            {
                Show();
            }
            else if (args.State != PlaySessionState.GameOver)
            {
                Hide();
            }
        }
    }
}
