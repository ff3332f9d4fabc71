using System.Collections;
using System.Collections.Generic;
using TalvaTix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TalvaTix
{
    /// <summary>
    /// Loads levels and additive accessory scenes and reports level load progress to its
    /// observers (the loading screen).
    /// </summary>
    public class SceneLoader : ExtendedBehavior
    {
        /// <summary>
        /// Scenes that stay loaded when a level changes.
        /// </summary>
        private static readonly string[] keptScenes = { "PERSISTENT_SCENE", "UI_SCENE", "AUDIO_SCENE", "DontDestroyOnLoad" };

        private readonly ObserverList<ProcessUpdateEventArgs> observers = new ObserverList<ProcessUpdateEventArgs>();

        public LevelState State { get; private set; }

        public void Attach(IObserver<ProcessUpdateEventArgs> o) => observers.Attach(o);

        public static bool IsSceneLoaded(string sceneName)
        {
            return SceneManager.GetSceneByName(sceneName).isLoaded;
        }

        /// <summary>
        /// Loads one scene additively. The caller steps it (MoveNext once a frame) until done.
        /// </summary>
        public IEnumerator LoadScene(string sceneName)
        {
            var operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            if (operation == null)
            {
                yield break;
            }
            while (!operation.isDone)
            {
                yield return null;
            }
        }

        public void LoadLevel(LevelInfo level)
        {
            State = LevelState.Loading;
            StartCoroutine(LoadingLevel(level));
        }

        /// <summary>
        /// Shows the loading screen, unloads the scenes of the current level and loads the new
        /// level's scenes, the first one active. The new scene's GameInstance hides the screen.
        /// </summary>
        private IEnumerator LoadingLevel(LevelInfo level)
        {
            Debug.Log(LogText.System("Loading level " + level.name));
            var loadingScreen = MendelTools.LoadingScreen;
            loadingScreen.SetLoadingScreen(LoadingScreenBG.Default);
            loadingScreen.Show();
            observers.Notify(this, new ProcessUpdateEventArgs(ProcessUpdateEventArgs.EventType.Initialized, 0f, level.name));

            yield return null;
            while (loadingScreen.visibilityState == LoadingScreenState.InTransition)
            {
                yield return null;
            }

            var unloaded = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                string sceneName = SceneManager.GetSceneAt(i).name;
                if (System.Array.IndexOf(keptScenes, sceneName) < 0)
                {
                    unloaded.Add(sceneName);
                }
            }
            foreach (string sceneName in unloaded)
            {
                var operation = SceneManager.UnloadSceneAsync(sceneName);
                while (operation != null && !operation.isDone)
                {
                    yield return null;
                }
            }

            for (int i = 0; i < level.Scenes.Count; i++)
            {
                string sceneName = level.Scenes[i];
                var operation = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
                while (operation != null && !operation.isDone)
                {
                    observers.Notify(this, new ProcessUpdateEventArgs(ProcessUpdateEventArgs.EventType.ProcessUpdate, (i + operation.progress) / level.Scenes.Count, sceneName));
                    yield return null;
                }
                observers.Notify(this, new ProcessUpdateEventArgs(ProcessUpdateEventArgs.EventType.ProcessUpdate, (i + 1f) / level.Scenes.Count, sceneName));
                if (i == 0)
                {
                    SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
                }
            }

            State = LevelState.Idle;
        }
    }
}
