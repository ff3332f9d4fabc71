/*
 * One entry in the debug level list. SetLevel stores a level, and UpdateSlot either shows its
 * localized name or hides the slot when the level is null. A language change reruns UpdateSlot so
 * the name follows the current language. Pressing the button sets an analytics flag and loads the
 * attached level.
 */
using UnityEngine;
using UnityEngine.UI;
using Articy.Unity;

namespace TalvaTix.UI
{
    public class DebugLoadLevelSlot : ExtendedBehavior
    {
        public LevelInfo AttachedLevel { get; private set; }
        public Text LevelNameText;

        void Start()
        {
            Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.AddListener(OnLanguageChanged);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Articy.Unity.ArticyDatabase.Localization.OnLanguageChanged.RemoveListener(OnLanguageChanged);
        }

        public void SetLevel(LevelInfo level)
        {
            AttachedLevel = level;
            UpdateSlot();
        }

        private void UpdateSlot()
        {
            if (AttachedLevel != null)
            {
                // The key is Level. plus the level asset's name; SetLevelName then shows
                // underscores as spaces.
                var level = Articy.Unity.ArticyDatabase.Localization.Localize("Level." + AttachedLevel.name);
                SetLevelName(level);
                this.gameObject.SetActive(true);
            }
            else
            {
                // A null level leaves a dash as placeholder and deactivates the slot, so its
                // button can't be pressed.
                SetLevelName("-");
                this.gameObject.SetActive(false);
            }
        }

        private void SetLevelName(string levelName)
        {
            // Without a LevelNameText, nothing is written and an error is logged.
            if(LevelNameText != null)
            {
                LevelNameText.text = levelName.Replace('_',' ');
            }
            else
            {
                Debug.LogError(LogText.System("Unable to set level name. Missing reference to LevelNameText Text component"));
            }
        }

        public void OnLoadLevelPressed()
        {
            MendelAnalytics.hasUsedDebugLevelMenu = true;
            MendelTools.SceneLoader.LoadLevel(AttachedLevel);
        }

        private void OnLanguageChanged(string aOldLanguage, string aNewLanguage)
        {
            UpdateSlot();
        }
    }
}
