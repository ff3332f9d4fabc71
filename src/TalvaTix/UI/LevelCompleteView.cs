/*
 * Level-complete menu driven by play-session events. A LevelCompleted event shows it, and any
 * other event hides it unless its state is still Completed. Showing first shows the game view,
 * then sets a localized message picked by the current level's index in the level flow, and the
 * text is refreshed on language changes. Continue queues ProgressToNextLevel in OnHidden and
 * hides; BecameHidden runs the queued action once the hide animation ends.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TalvaTix.UI
{
    /// <summary>
    /// LevelCompleteView
    /// </summary>
    public class LevelCompleteView : AnimatedMenuView, IObserver<PlaySessionEventArgs>
    {
        /// <summary>
        /// Static, so all instances share it. It is true between OnEnable and OnDisable, meaning
        /// while the object is active, not while the show animation plays.
        /// </summary>
        public static bool levelCompleteViewISVisible = false;
        public LevelInfo MainMenu;
        public CinematicGameView GameView;
        /// <summary>
        /// Triggers after hiding is complete
        /// </summary>
        public Action OnHidden;
        public Text LevelCompleteText;
        
        protected override void OnEnable()
        {
            base.OnEnable();
            levelCompleteViewISVisible = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            levelCompleteViewISVisible = false;
        }               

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

        private void UpdateText()
        {
            // If any of the four references is missing, the generic level-complete label is used
            // instead.
            if (GameInstance.Current != null &&
                GameInstance.Current.CurrentLevel != null &&
                MendelTools.GlobalGameSettings != null &&
                MendelTools.GlobalGameSettings.LevelFlow != null)
            {
                var level = GameInstance.Current.CurrentLevel;
                // The index is looked up by the level asset's name, and LevelMessage maps it to
                // text.
                var levelIndex = MendelTools.GlobalGameSettings.LevelFlow.GetLevelIndexByName(level.name);

                var msg = LevelMessage(levelIndex);
                SetCompleteText(msg);                
            }
            else
            {
                string completeText = Localize.FromID("MenuLabel.LevelComplete");
                SetCompleteText(completeText);
            }
        }

        /// <summary>
        /// The game view is shown and the text set before the base show starts.
        /// </summary>
        public override void Show()
        {
            if (GameView != null)
            {
                GameView.ShowGameView();
            }

            UpdateText();
            base.Show();            
        }

        private string LevelMessage(int index)
        {

            string msg = string.Empty;

            // Only indices 1 to 6 have their own keys; for example, 3 gives Complete.Level3. Any
            // other index, such as 0 or 7, falls through with an empty message.
            switch (index)
            {
                case 1:
                    msg = Localize.FromID("Complete.Level1");
                    break;
                case 2:
                    msg = Localize.FromID("Complete.Level2");
                    break;
                case 3:
                    msg = Localize.FromID("Complete.Level3");
                    break;
                case 4:
                    msg = Localize.FromID("Complete.Level4");
                    break;
                case 5:
                    msg = Localize.FromID("Complete.Level5");
                    break;
                case 6:
                    msg = Localize.FromID("Complete.Level6");
                    break;
                default:
                    break;
            }

            // This also catches a key whose lookup returns an empty string.
            if (string.IsNullOrEmpty(msg))
            {
                msg = Localize.FromID("MenuLabel.LevelComplete");
            }

            return msg;
        }

        private void SetCompleteText(string text)
        {
            if(LevelCompleteText != null)
            {
                LevelCompleteText.text = text;
            }
            else
            {
                // Logs with this view as the context object.
                Debug.LogError(LogText.SystemError("LevelCompleteText"),this);
            }
        }

        /// <summary>
        /// Publicly callable to hide the level complete screen
        /// </summary>
        public void ContinuePressed()
        {
            OnHidden = ProgressToNextLevel;
            Hide();
        }

        /// <summary>
        /// Publicly callable to show a confirmdialog for leaving loadlevel to the MainMenu
        /// </summary>
        public void ConfirmMainMenu()
        {
            // The view starts hiding and the dialog opens right away. Cancel calls Show, which
            // shows the game view, refreshes the text and shows this view again.
            Hide();
            MendelTools.UIManager.ConfirmDialog.ShowDialog("Exit to main menu?", LoadMainMenu, Show, "CONFIRM","CANCEL");
        }

        /// <summary>
        /// Load the MainMenu
        /// </summary>
        public void LoadMainMenu()
        {
            // Does nothing when MainMenu isn't assigned.
            if(MainMenu != null)
            {
                MendelTools.SceneLoader.LoadLevel(MainMenu);
            }
        }        

        /// <summary>
        /// Go to next level
        /// </summary>
        public void ProgressToNextLevel()
        {
            MendelTools.PlaySession.ProgressToNextLevel();
        }

        public override void BecameHidden()
        {
            base.BecameHidden();

            // The action is cleared after it runs, so it fires only once.
            if (OnHidden != null)
            {
                OnHidden();
                OnHidden = null;
            }
        }

        public void HandleEvent(object sender, PlaySessionEventArgs args)
        {
            // For example, an update that isn't LevelCompleted but is still in the Completed state
            // leaves the view visible.
            if (args.Event == PlaySessionEventArgs.EventType.LevelCompleted)
            {
                Show();
            }
            else if (args.State != PlaySessionState.Completed)
            {
                Hide();
            }
        }

    }
}
