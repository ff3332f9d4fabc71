/*
 * Boots each scene at runtime by running a coroutine that freezes time and brings up the shared
 * MendelTools services in a fixed order. It waits for the scene loader to go idle and loads saves.
 * It makes sure the UI scene and, outside ENTRY_SCENE, the audio scene are loaded, then wires
 * observers between tools. It then branches on the active scene name: the menu and credits scenes
 * only set the play-session state, while any other scene runs GameSceneStart frame by frame, waits
 * for a pending save load, records the level, saves level start and starts the session. Finally it
 * restores time, raises onLevelInitialized and hides the loading screen a few frames later.
 */
using System.Collections;
using Articy.Unity;
using TalvaTix;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalvaTix
{
    /// <summary>
    /// Awake and Start also run in the editor, so each checks Application.isPlaying to pick between
    /// the runtime coroutine and EditorInitialization.
    /// </summary>
    [ExecuteInEditMode]
    public class GameInstance : ExtendedBehavior, IValidatable
    {
        /// <summary>
        /// Passed to the save system, turned into the GENERAL.CURRENT_LEVEL Articy variable and
        /// used for the level-start save; every use here checks it for null first.
        /// </summary>
        public LevelInfo CurrentLevel;

        /// <summary>
        /// Set only in Awake during play mode, so it stays unset in edit mode.
        /// </summary>
        public static GameInstance Current { get; private set; }

        /// <summary>
        /// Set to true at the very start of every initialization run; nothing here sets it back to
        /// false.
        /// </summary>
        public static bool wasInPlayModeSetOffWhenEditorScenesLoaded = false;

        /// <summary>
        /// Raised once near the end of initialization, after time scale is restored; an exception
        /// from a handler is logged and does not stop initialization.
        /// </summary>
        public static System.Action onLevelInitialized;

        private static int editorDelayTempVar;

        /// <summary>
        /// Holds Time.time from the moment the coroutine starts; -100 until the first run.
        /// </summary>
        public static float timeStampLastStartedOrEndedInit = -100;

        private void Awake()
        {
            if (Application.isPlaying)
            {
                Current = this;
                Initialize();
            }
        }

        private void Start()
        {
            if (!Application.isPlaying)
            {
                EditorInitialization();
            }
        }

        protected virtual void OnApplicationQuit()
        {
            ApplicationQuitting = true;
        }

        public override void Initialize()
        {
            // All initialization is spread across frames, so callers cannot rely on the tools
            // being ready when this returns.
            StartCoroutine(IntializationProcess());
        }

        IEnumerator IntializationProcess()
        {
            wasInPlayModeSetOffWhenEditorScenesLoaded = true;

            // Stops the device screen from dimming or sleeping while the game runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Freezes scaled time during setup; the `yield return null` waits below still advance
            // each frame because they do not depend on time scale, and ResetTimeScale undoes this
            // at the end.
            SetTimeScaleToZero();
            timeStampLastStartedOrEndedInit = Time.time;

            Debug.Log(typeof(DeviceInfoAndLogTailSender).ToString() + DeviceInfoAndLogTailSender.initialLogDone);

            InitializeIfNotInitialized(MendelTools.SceneLoader);
            InitializeIfNotInitialized(MendelTools.LoadingScreen);
            InitializeIfNotInitialized(MendelTools.DebugConsole);

            // The loading screen observes the scene loader, so it can follow loads started later
            // in this coroutine.
            MendelTools.SceneLoader.Attach(MendelTools.LoadingScreen);

            MendelTools.GlobalGameSettings.Initialize();

            try
            {
                // Debug output is turned back on only when this file exists in the persistent data
                // folder; a file-system exception is logged and setup continues.
                if (System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "enabledebug.txt")))
                {
                    MendelTools.GlobalGameSettings.disableAllDebugs = false;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e);
            }

            // Waits at least one frame, then until the scene loader is idle (no level load
            // running), before touching saves.
            yield return null;
            while (MendelTools.SceneLoader.State != LevelState.Idle)
            {
                yield return null;
            }

            // The save system is set up only after the loader is idle, and gets CurrentLevel
            // before any profiles are loaded.
            InitializeIfNotInitialized(MendelTools.SaveSystem);
            MendelTools.SaveSystem.CurrentLevel = CurrentLevel;

            // Player data and profiles are loaded only when missing, so data already held by the
            // save system is kept.
            if (MendelTools.SaveSystem.PlayerData == null)
            {
                MendelTools.SaveSystem.LoadPlayerData();
            }
            if (MendelTools.SaveSystem.ProgressList == null || MendelTools.SaveSystem.ProgressList.Count == 0)
            {
                var loadingSaves = MendelTools.SaveSystem.LoadAllProfiles();
                // The enumerator is stepped by hand, one step per frame; whatever it yields is
                // ignored, so each step lasts exactly one frame.
                while (loadingSaves.MoveNext())
                {
                    yield return null;
                }
            }

            // Captured before the additive UI and audio scenes load, so the switch below branches
            // on the scene that was active when setup began.
            var activeScene = SceneManager.GetActiveScene().name;

            if (!SceneLoader.IsSceneLoaded("UI_SCENE"))
            {
                var loadAccesoryScene = MendelTools.SceneLoader.LoadScene("UI_SCENE");
                // A null result from LoadScene skips the wait, and one extra frame follows either
                // way.
                if (loadAccesoryScene != null)
                    while (loadAccesoryScene.MoveNext())
                    {
                        yield return null;
                    }

                yield return null;
            }

            // There is no timeout: the coroutine keeps waiting while the UIManager tool is absent,
            // and the UI-dependent setup below cannot run before it is present.
            while (!MendelTools.ContainsTool(MendelTools.GameTools.UIManager))
            {
                yield return null;
            }


            // ENTRY_SCENE skips the audio scene, AudioManager and the audio settings menu
            // entirely.
            if (activeScene != "ENTRY_SCENE")
            {
                if (!SceneLoader.IsSceneLoaded("AUDIO_SCENE"))
                {
                    var loadAccesoryScene = MendelTools.SceneLoader.LoadScene("AUDIO_SCENE");
                    if (loadAccesoryScene != null)
                        while (loadAccesoryScene.MoveNext())
                        {
                            yield return null;
                        }

                    yield return null;
                }
                while (!MendelTools.ContainsTool(MendelTools.GameTools.AudioManager))
                {
                    yield return null;
                }

                if (MendelTools.AudioManager == null)
                {
                    // Only logs; initialization continues with the null tool.
                    Debug.Log("AudioManager was null");
                }

                InitializeIfNotInitialized(MendelTools.AudioManager);

                InitializeIfNotInitialized(MendelTools.UIManager.SettingsMenu.AudioSettingsMenu);
            }

            // These tools are initialized in every scene, after UI and audio, and before the
            // observer wiring that links them.
            InitializeIfNotInitialized(MendelTools.MenuViewController);
            InitializeIfNotInitialized(MendelTools.BehaviorRegister);
            InitializeIfNotInitialized(MendelTools.PowerSystem);
            InitializeIfNotInitialized(MendelTools.UIManager);
            InitializeIfNotInitialized(MendelTools.TouchControls);
            InitializeIfNotInitialized(MendelTools.MonitorSystem);
            InitializeIfNotInitialized(MendelTools.PlaySession);
            InitializeIfNotInitialized(MendelTools.GameViewController);
            InitializeIfNotInitialized(MendelTools.LevelObjectiveSystem);
            InitializeIfNotInitialized(MendelTools.ActorTracker);
            InitializeIfNotInitialized(MendelTools.DialogPlayer);
            InitializeIfNotInitialized(MendelTools.NightFallSystem);
            InitializeIfNotInitialized(MendelTools.LockdownSystem);
            InitializeIfNotInitialized(MendelTools.XenoCookies);
            InitializeIfNotInitialized(MendelTools.AchievementsTracker);

            // The casts select which observer interface is registered, since these tools are
            // attached by event type.
            MendelTools.GameViewController.Attach((IObserver<GameViewControllerEventArgs>)MendelTools.TouchControls);
            MendelTools.GameViewController.Attach((IObserver<GameViewControllerEventArgs>)MendelTools.UIManager);
            MendelTools.ActorTracker.Attach((IObserver<ActorEventArgs>)MendelTools.PlaySession);
            MendelTools.NightFallSystem.Attach(MendelTools.PowerSystem);

            switch (activeScene)
            {
                // The entry scene only resets the play session to Unstarted, with no view or
                // gameplay setup.
                case "ENTRY_SCENE":
                    {
                        if (MendelTools.PlaySession.CurrentState != PlaySessionState.Unstarted)
                        {
                            MendelTools.PlaySession.SetUnstarted();
                        }

                        Initialized = true;
                        break;
                    }
                case "MAIN_MENU":
                    {
                        if (MendelTools.PlaySession.CurrentState != PlaySessionState.MainMenu)
                        {
                            MendelTools.PlaySession.SetMainMenu();
                        }

                        // Articy global variables are reset on every entry to the main menu when
                        // they exist, so values from a previous playthrough do not carry over.
                        if (ArticyDatabase.DefaultGlobalVariables != null && ArticyDatabase.DefaultGlobalVariables.Variables != null)
                        {
                            Debug.Log(LogText.Gameplay("Articy global variables reseted"));
                            ArticyDatabase.DefaultGlobalVariables.ResetVariables();
                        }

                        MendelTools.GameViewController.ClearAndUpdateGameViewsList();
                        MendelTools.GameViewController.SetViewLocked(false);
                        MendelTools.GameViewController.FindAndSetStartView();

                        Initialized = true;
                        break;
                    }
                case "CREDITS":
                    {
                        if (MendelTools.PlaySession.CurrentState != PlaySessionState.Credits)
                        {
                            MendelTools.PlaySession.SetCredits();
                        }

                        MendelTools.GameViewController.ClearAndUpdateGameViewsList();
                        MendelTools.GameViewController.SetViewLocked(false);
                        MendelTools.GameViewController.FindAndSetStartView();

                        Initialized = true;
                        break;
                    }
                // Any scene name not matched above is treated as a gameplay level.
                default:
                    {
                        var sceneStart = GameSceneStart();

                        var increment = 0;
                        // GameSceneStart contains ten yields, so MoveNext returns true ten times,
                        // logging steps 0 to 9, and the eleventh call runs the final step and
                        // returns false.
                        while (sceneStart.MoveNext())
                        {
                            Debug.Log(LogText.System("Initializing Game Scene! steps: " + increment));
                            increment++;
                            yield return null;
                        }

                        // Initialized is set before any pending save load finishes.
                        Initialized = true;
                        Debug.Log(LogText.System("Game instance initialized!"));


                        bool saveApplied = false;

                        // When a save load is running, this waits for it and records that fact, so
                        // the level-start save further down does not overwrite the loaded
                        // progress.
                        if (MendelTools.SaveSystem.SaveLoadInProgress)
                        {
                            saveApplied = true;

                            increment = 0;
                            while (MendelTools.SaveSystem.SaveLoadInProgress)
                            {
                                Debug.Log(LogText.System("Checking save step: " + increment));
                                increment++;
                                yield return null;
                            }
                        }

                        if (CurrentLevel != null)
                        {
                            // The level's position in the level flow is looked up by the asset
                            // name and stored in Articy for dialogue logic.
                            int levelIndex = MendelTools.GlobalGameSettings.LevelFlow.GetLevelIndexByName(CurrentLevel.name);
                            ArticyDatabase.DefaultGlobalVariables.SetVariableByString("GENERAL.CURRENT_LEVEL", levelIndex);
                        }

                        // Runs after any save load has finished, so actor dead state matches the
                        // restored game state.
                        MendelTools.ActorTracker.SyncActorDeadStateAndGameState();

                        CheckLoadBalancer();

                        // Each of these checks gets its own frame before the level-start save.
                        yield return null;
                        CheckEventSystem();

                        yield return null;

                        Debug.Log(LogText.SaveSystem("Saving level start"));
                        if (CurrentLevel != null)
                        {
                            // Progress is saved at level start only when the save system is
                            // initialized and no save load was applied in this run.
                            if (MendelTools.SaveSystem.Initialized && !saveApplied)
                            {
                                MendelTools.SaveSystem.SaveProgressForLevel(CurrentLevel);
                            }
                        }

                        MendelTools.PlaySession.StartSession();

                        if (!MendelTools.DialogPlayer.AutoPlayDialogs)
                        {
                            // Dialogs are forced to autoplay once the gameplay session starts.
                            MendelTools.DialogPlayer.AutoPlayDialogs = true;
                        }

                        break;
                    }
            }

            // Runs for every scene branch and caches all MarkedObject components under root
            // objects, disabled ones included.
            MendelTools.BehaviorRegister.cachedAllEvenDisabledMarkedObjects = GetCompUtility.GetAllComponentsOfTypeFromRootGos<MarkedObject>(true);

            // Always sets the scale to 1, whatever it was before setup began.
            ResetTimeScale();

            try
            {
                if (onLevelInitialized != null)
                {
                    onLevelInitialized();
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }

            yield return null;

            // A new optimizer object is created on every initialization run.
            new GameObject("DrarenixRuntimeOptimizer").AddComponent<DrarenixRuntimeOptimizer>();

            ActorDebugGUI.TryCreate();

            if (DrarenixImportantLog.shouldNoticeablyDebugNav && CurrentLevel != null && CurrentLevel.IsGameplayLevel)
            {
                DrarenixImportantLog.Log("shouldNoticeablyDebugNav is ON!", 5);
            }

            // Five extra frames pass before the loading screen is hidden.
            int unstableFramesCountToWait = 5;
            for (int i = 0; i < unstableFramesCountToWait; i++)
            {
                yield return null;
            }

            MendelTools.LoadingScreen.Hide(false);
        }

        /// <summary>
        /// Finds and sets up the gameplay objects of a level, one group per frame. Behaviors are
        /// marked first, and power is restored when maximum power is zero before machines are
        /// found. Actors and alien reset points come before the game views, which are rebuilt,
        /// unlocked and set to their start view before the portable monitor, cookies and
        /// repellents. The UI is then reset and a HidingSpots object is created.
        /// </summary>
        public IEnumerator GameSceneStart()
        {
            MendelTools.BehaviorRegister.FindAndInitializeMarkedObjects();

            yield return null;
            
            if (MendelTools.PowerSystem.MaxiniumPower == 0)
            {
                MendelTools.PowerSystem.RegainPower(false);
            }

            MendelTools.PowerSystem.FindAndInitializeMachines();

            yield return null;

            MendelTools.LockdownSystem.FindAndInitializeMachines();

            yield return null;

            MendelTools.MonitorSystem.FindAndInitializeMonitorCameras();

            yield return null;

            MendelTools.LevelObjectiveSystem.FindAndInitializeLevelObjectives();

            yield return null;

            MendelTools.ActorTracker.FindAndInitializeActors();
            MendelTools.ActorTracker.FindAlienResetPoints();

            yield return null;

            MendelTools.GameViewController.ClearAndUpdateGameViewsList();

            yield return null;

            MendelTools.GameViewController.SetViewLocked(false);
            MendelTools.GameViewController.FindAndSetStartView();

            yield return null;
            MendelTools.GameViewController.FindAndInitializePortableMonitor();

            yield return null;

            MendelTools.XenoCookies.FindAndInitializeCookies();
            MendelTools.XenoCookies.FindAndInitializeRepellents();

            yield return null;

            if (MendelTools.UIManager != null)
            {
                MendelTools.UIManager.ResetToDefaults();
            }

            new GameObject("HidingSpotsMain").AddComponent<HidingSpots>();
        }

        /// <summary>
        /// In menu scenes this does nothing; elsewhere it creates a load balancer object when none
        /// exists in the loaded scenes.
        /// </summary>
        void CheckLoadBalancer()
        {
            if (IsMenuScene)
            {
                return;
            }

            var loadBalancer = FindObjectOfType<Apex.LoadBalancing.LoadBalancerComponent>();
            if (loadBalancer == null)
            {
                Debug.LogError(LogText.SystemError("Load balancer is missing. Adding one because NPC's act like idiots if one does not extist", true));
                var loadbalancerGO = new GameObject("LoadBalancerComponent");
                loadbalancerGO.AddComponent<Apex.LoadBalancing.LoadBalancerComponent>();
            }
        }

        /// <summary>
        /// When no EventSystem exists, this creates one with a StandaloneInputModule so that UI
        /// input can work.
        /// </summary>
        void CheckEventSystem()
        {
            var eventSystem = FindObjectOfType<EventSystem>();
            if (eventSystem == null)
            {
                Debug.LogError(LogText.SystemError("Could not find any EventSystem. This may cause problems with user interface", true));
                var eventSystemGO = new GameObject("EventSystem");
                eventSystemGO.AddComponent<EventSystem>();
                eventSystemGO.AddComponent<StandaloneInputModule>();
            }
        }

        public void SetTimeScaleToZero()
        {
            Debug.Log("###########################################SetTimeScaleToZero###########################################");
            Time.timeScale = 0;
        }
        public void ResetTimeScale()
        {
            Debug.Log("###########################################ResetTimeScale###########################################");
            Time.timeScale = 1;
        }

        /// <summary>
        /// Runs the global variable validation, then registers an issue when the active scene is
        /// not part of CurrentLevel.
        /// </summary>
        public void AssertVariableDataIsValid()
        {
            GlobalValidation.AssertVariableDataIsValid();

            var scene = SceneManager.GetActiveScene();
            if (CurrentLevel != null && !CurrentLevel.ConstainsScene(scene))
            {
                ValidatorIssue.CreateAndRegisterValidatorIssue("Current active scene is not included in CurrentLevel " + CurrentLevel.name + " level info, please add");
            }
        }

        /// <summary>
        /// Runs from Start only outside play mode, and has no body.
        /// </summary>
        public void EditorInitialization()
        {
        }

        /// <summary>
        /// True for the three scene names that the initialization switch handles without gameplay
        /// setup; it reads the active scene each time it is called.
        /// </summary>
        public bool IsMenuScene
        {
            get
            {
                var activeScene = SceneManager.GetActiveScene().name;
                if(activeScene == "MAIN_MENU"
                    || activeScene == "ENTRY_SCENE"
                    || activeScene == "CREDITS")
                {
                    return true;
                }
                return false;
            }
        }
    }
}
