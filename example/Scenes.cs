/*
 * Builds the world the game scripts expect, without scene files. Boot creates the in-memory assets
 * (a LevelInfo per playable scene, the level flow, settings, the tutorial tag and two dialogues),
 * records a builder for every scene name with EngineHost, and loads PERSISTENT_SCENE; Start then
 * loads the chosen scene beside it. Each builder creates GameObjects, adds components and fills
 * the fields the scripts read. The static Levels, dialogues and tag are read by the builders, so
 * Boot must run before Start or any scene load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Apex.LoadBalancing;
using Articy.Mendel;
using Articy.Unity;
using TalvaTix;
using TalvaTix.Dialog;
using TalvaTix.Mobile;
using TalvaTix.UI;
using TalvaTix.Utilities;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part, as the Unity project's scenes and assets would give it: a builder per scene
/// that creates only what the scripts look up, the Resources entries, and the boot.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Order matters: the first three are the support scenes that Program refuses as a start scene.
    /// </summary>
    public static readonly string[] Names = { "PERSISTENT_SCENE", "UI_SCENE", "AUDIO_SCENE", "MAIN_MENU", "ENTRY_SCENE", "CREDITS", "LEVEL_1", "LEVEL_2", "LEVEL_3" };

    /// <summary>The LevelInfo assets by scene name (LEVEL_1..3 are the MainCampaign).</summary>
    public static readonly Dictionary<string, LevelInfo> Levels = new Dictionary<string, LevelInfo>();
    /// <summary>
    /// Set in Boot and registered under the name that MendelTools.GlobalGameSettings loads.
    /// </summary>
    public static GlobalGameSettings Settings;
    /// <summary>Marks the task objective that the Amanda view tutorial waits for.</summary>
    public static MarkedObjectTag TutorialTag;
    /// <summary>The tutorial's WaitForDialog; DrarenixDebugPlayADialog's prefab plays DebugDialogue.</summary>
    public static Dialogue TutorialDialogue, DebugDialogue;

    /// <summary>
    /// Scene name to builder, kept so Start can put the plain builder back after its one-time
    /// wrapper.
    /// </summary>
    private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
    /// <summary>
    /// The tutorial of the last level built, switched on by ShowTutorial.
    /// </summary>
    private static AmandaViewButtonTutorial tutorial;

    /// <summary>A fresh world with its assets and scene builders; PERSISTENT_SCENE loaded.</summary>
    public static void Boot(string dataPath)
    {
        // Resetting first lets a repeated Boot start from an empty world.
        EngineHost.Reset();
        Application.persistentDataPath = dataPath;
        ArticyDatabase.Localization.Load(Path.Combine(AppContext.BaseDirectory, "Localization.json"));
        ArticyDatabase.Localization.Language = "en";
        TutorialTag = Asset<MarkedObjectTag>("AmandaViewTutorial");
        TutorialDialogue = Dialog("Amanda: The door is open.", "Crew: On our way.");
        DebugDialogue = Dialog("Debug line one", "Debug line two", "Debug line three");
        LevelFlow flow = Asset<LevelFlow>("LevelFlow");
        // Levels is static, so it is emptied; otherwise a second Boot would keep assets from the
        // first.
        Levels.Clear();
        foreach (string scene in Names)
        {
            // Skips the three support scenes; ENTRY_SCENE also ends in "_SCENE" but is a real
            // level, so six LevelInfos result: MAIN_MENU, ENTRY_SCENE, CREDITS and LEVEL_1 to 3.
            if (scene.EndsWith("_SCENE") && scene != "ENTRY_SCENE")
            {
                continue;
            }
            LevelInfo level = Asset<LevelInfo>(scene);
            level.Scenes.Add(scene);
            level.IsGameplayLevel = scene.StartsWith("LEVEL_");
            Levels[scene] = level;
            if (level.IsGameplayLevel)
            {
                // The campaign follows the order of Names; each lambda captures its own loop
                // variable, so LEVEL_2's builder builds LEVEL_2.
                flow.MainCampaign.Add(level);
                Register(scene, () => Level(scene));
            }
        }
        flow.MainMenu = Levels["MAIN_MENU"];
        Settings = Asset<GlobalGameSettings>("GlobalGameSettings");
        Settings.LevelFlow = flow;
        Resources.Register("GlobalGameSettings", Settings);
        Register("PERSISTENT_SCENE", Persistent);
        Register("UI_SCENE", UiScene);
        Register("AUDIO_SCENE", () => Add<AudioManager>("AudioManager"));
        Register("MAIN_MENU", MainMenuScene);
        Register("ENTRY_SCENE", () => Instance("ENTRY_SCENE"));
        Register("CREDITS", () => Instance("CREDITS"));
        // Removing before adding keeps exactly one subscription however often Boot runs.
        GameInstance.onLevelInitialized -= ShowTutorial;
        GameInstance.onLevelInitialized += ShowTutorial;
        // One engine frame is run so the persistent load is handled before Boot returns.
        SceneManager.LoadScene("PERSISTENT_SCENE", LoadSceneMode.Additive);
        EngineHost.RunFrame();
    }

    /// <summary>
    /// Loads the start scene next to the persistent one, active before its objects awake, as the
    /// editor opens both with the level active (GameInstance reads the active scene's name).
    /// </summary>
    public static void Start(string scene)
    {
        // A one-time wrapper makes the scene active before its builder runs, so objects created
        // during the build already see it as the active scene.
        EngineHost.RegisterScene(scene, () =>
        {
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(scene));
            // Throws KeyNotFoundException for a name that has no builder.
            builders[scene]();
        });
        SceneManager.LoadScene(scene, LoadSceneMode.Additive);
        EngineHost.RunFrame();
        // After that first frame the plain builder is registered again, so a later load of this
        // scene builds without the wrapper.
        EngineHost.RegisterScene(scene, builders[scene]);
    }

    /// <summary>
    /// Keeps the builder in both places: the dictionary for Start, EngineHost for loads.
    /// </summary>
    private static void Register(string scene, Action build)
    {
        builders[scene] = build;
        EngineHost.RegisterScene(scene, build);
    }

    /// <summary>The tools, the loading screen, analytics, and the Resources prefabs.</summary>
    public static void Persistent()
    {
        // One GameObject per tool, named after its type; MendelTools finds each of them by type
        // search.
        foreach (Type tool in new[] { typeof(SceneLoader), typeof(DebugConsole), typeof(SaveSystem), typeof(MenuViewController), typeof(BehaviorRegister),
            typeof(PowerSystem), typeof(TouchControls), typeof(MonitorSystem), typeof(PlaySession), typeof(GameViewController), typeof(LevelObjectiveSystem),
            typeof(ActorTracker), typeof(NightFallSystem), typeof(LockdownSystem), typeof(XenoCookies), typeof(AchievementsTracker), typeof(MendelAnalytics) })
        {
            new GameObject(tool.Name).AddComponent(tool);
        }
        // The dialog player's object also carries a flow player.
        Add<DialogPlayer>("DialogPlayer").gameObject.AddComponent<ArticyFlowPlayer>();
        LoadingScreen screen = Add<LoadingScreen>("LoadingScreen");
        screen.canvasGroup = screen.GetComponent<CanvasGroup>();
        screen.ProgressBar = Add<Slider>("ProgressBar", screen.transform);
        screen.LoadingText = Add<Text>("LoadingText", screen.transform);
        screen.BG = Add<Image>("BG", screen.transform);
        screen.OpeningLogo = Go("OpeningLogo", screen.transform);

        // These Resources entries are live objects in the persistent scene, registered under the
        // names the game loads them by; the first is registered as a component, the other two as
        // GameObjects.
        Resources.Register("XenoKillsHumanInteraction_template", Add<XenoKillsHumanInteraction>("XenoKillsHumanInteraction_template"));
        ArticyFlowPlayer player = Add<ArticyFlowPlayer>("DrarenixDebugPlayADialog");
        // This player's start is DebugDialogue, the three-line chain.
        player.StartOn = DebugDialogue;
        player.gameObject.AddComponent<DrarenixDebugPlayADialog>();
        Resources.Register("DrarenixDebugPlayADialog", player.gameObject);
        Resources.Register("fpsGraphCanvas", Add<StableFPSCounter>("fpsGraphCanvas").gameObject);
    }

    /// <summary>UIManager and its menus, dialog and level end screens (inactive).</summary>
    public static void UiScene()
    {
        // The EventSystem with an input module sits at the scene root, outside UIManager.
        Add<EventSystem>("EventSystem").gameObject.AddComponent<StandaloneInputModule>();
        UIManager ui = Add<UIManager>("UIManager");
        // Each View is created inactive, so a menu stays hidden until shown.
        ui.SettingsMenu = View<SettingsMenu>("SettingsMenu", ui.transform);
        ui.SettingsMenu.LanguageSettingsMenu = Add<LanguageSettingsMenu>("LanguageSettingsMenu", ui.SettingsMenu.transform);
        ui.SettingsMenu.AudioSettingsMenu = Add<AudioSettingsMenu>("AudioSettingsMenu", ui.SettingsMenu.transform);
        ui.PrivacyPolicy = View<PrivacyPolicyView>("PrivacyPolicy", ui.transform);
        ConfirmDialog dialog = ui.ConfirmDialog = View<ConfirmDialog>("ConfirmDialog", ui.transform);
        dialog.DialogText = Add<Text>("DialogText", dialog.transform);
        dialog.ConfirmText = Add<Text>("ConfirmText", dialog.transform);
        dialog.CancelText = Add<Text>("CancelText", dialog.transform);
        LevelCompleteView complete = ui.LevelCompleteView = View<LevelCompleteView>("LevelCompleteView", ui.transform);
        // Both end screens point their main menu target at the MAIN_MENU level asset.
        complete.MainMenu = Levels["MAIN_MENU"];
        complete.LevelCompleteText = Add<Text>("LevelCompleteText", complete.transform);
        // The cinematic view has no parent, so it sits at the scene root rather than under the
        // view.
        complete.GameView = Add<CinematicGameView>("LevelCompleteCinematic");
        GameOverView over = ui.GameOverView = View<GameOverView>("GameOverView", ui.transform);
        over.MainMenu = Levels["MAIN_MENU"];
        over.ReasonText = Add<Text>("ReasonText", over.transform);
    }

    /// <summary>The game instance and the main menu with its views and 4 debug level slots (one past the campaign).</summary>
    public static void MainMenuScene()
    {
        // The game instance for the menu carries the MAIN_MENU LevelInfo.
        Instance("MAIN_MENU");
        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.EntryView = View<MainMenuView>("EntryView", menu.transform);
        menu.SelectProfileMenu = View<SelectProfileMenuView>("SelectProfileMenu", menu.transform);
        menu.ProfileMenu = View<ProfileMenuView>("ProfileMenu", menu.transform);
        menu.LevelSelection = Add<DebugLevelSelection>("LevelSelection", menu.transform);
        // Level selection starts inactive; its slots are created under a container child.
        menu.LevelSelection.gameObject.SetActive(false);
        menu.LevelSelection.LoadLevelSlotContainer = Go("Slots", menu.LevelSelection.transform);
        // Four slots against a campaign of three levels (LEVEL_1 to 3), one slot more.
        for (int i = 1; i <= 4; i++)
        {
            DebugLoadLevelSlot slot = Add<DebugLoadLevelSlot>("Slot" + i, menu.LevelSelection.LoadLevelSlotContainer.transform);
            slot.LevelNameText = Add<Text>("LevelName", slot.transform);
        }
    }

    /// <summary>
    /// A gameplay level: three crew NPCs, the alien, its reset points, a kill zone, a task objective
    /// (the tutorial's) and an NPC area objective (2 required) with their map markers, the map view
    /// and the Amanda view tutorial (shown once the level is initialized).
    /// </summary>
    public static void Level(string scene)
    {
        Instance(scene);
        Add<LoadBalancerComponent>("LoadBalancer");
        Add<MapGameView>("MapGameView").StartView = true;
        // The crew stand at x = -4, 0 and 4 with z 6; the alien starts at (0, 0, -12).
        for (int i = 0; i < 3; i++)
        {
            Actor("Crew" + (i + 1), new Vector3(4 * i - 4, 0, 6), ActorCharacter.CharacterType.Crew).gameObject.AddComponent<NPC>();
        }
        ActorController alien = Actor("Alien", new Vector3(0, 0, -12), ActorCharacter.CharacterType.Alien);
        // The mind sits on a child: the movement test driver disables it and keeps the body running.
        alien.gameObject.AddComponent<XenoKillInteractionAutoStarter>().allen = Go("AlienMind", alien.transform).AddComponent<Alien>();
        Transform resets = Add<AlienResetPoints>("AlienResetPoints").transform;
        KillZone zone = Add<KillZone>("KillZone");
        // Reset points land at x = -10, 0, 10 with z -15; kill points sit at (10, 0, 0), (10, 0,
        // 4) and (10, 0, 8).
        for (int i = 0; i < 3; i++)
        {
            Add<Waypoint>("ResetPoint" + (i + 1), resets).transform.position = new Vector3(10 * i - 10, 0, -15);
            zone.killPositions.Add(Go("KillPoint" + (i + 1), zone.transform, new Vector3(10, 0, 4 * i)).transform);
        }

        // Only the task objective carries the tutorial tag; the area objective has a null tag and
        // needs 2 NPCs.
        LevelObjective task = Objective("TaskObjective", new Vector3(-8, 0, 14), TutorialTag);
        task.ObjectiveTask = task.gameObject.AddComponent<ObjectiveTask>();
        LevelObjective area = Objective("AreaObjective", new Vector3(8, 0, 14), null);
        area.NPCArea = area.gameObject.AddComponent<NPCArea>();
        area.NPCArea.RequiredCount = 2;
        // The area objective gets a trigger collider.
        area.gameObject.AddComponent<Collider>().isTrigger = true;
        // The map's owner (not in this code) points a marker at each objective.
        MapElement().SetTarget(task);
        MapElement().SetTarget(area);

        // The tutorial gets an Animator and two button images, and stays inactive until
        // onLevelInitialized calls ShowTutorial.
        tutorial = Add<AmandaViewButtonTutorial>("AmandaViewButtons");
        tutorial.gameObject.AddComponent<Animator>();
        Add<Image>("MapViewButton", tutorial.transform);
        Add<Image>("CameraViewButton", tutorial.transform);
        tutorial.amandaViewControllngObjectiveTag = TutorialTag;
        tutorial.WaitForDialog = new ArticyRef { Target = TutorialDialogue };
        tutorial.gameObject.SetActive(false);
    }

    /// <summary>The tutorial scans the marked objects that GameSceneStart registered.</summary>
    private static void ShowTutorial()
    {
        // Null while no level has been built, as after a MAIN_MENU start.
        if (tutorial != null)
        {
            tutorial.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for a scene without a LevelInfo, such as the support scenes.
    /// </summary>
    private static GameInstance Instance(string scene)
    {
        GameInstance instance = Add<GameInstance>("GameInstance");
        instance.CurrentLevel = Levels[scene];
        return instance;
    }

    /// <summary>
    /// Root agent with NavMeshAgent, Animator and ActorAnimation, plus a Body child at the same
    /// position that holds the collider and renderer.
    /// </summary>
    private static ActorController Actor(string name, Vector3 position, ActorCharacter.CharacterType type)
    {
        ActorController actor = Go(name, null, position).AddComponent<ActorController>();
        actor.Character.Type = type;
        actor.gameObject.AddComponent<NavMeshAgent>();
        actor.gameObject.AddComponent<Animator>();
        actor.gameObject.AddComponent<ActorAnimation>();
        GameObject body = Go("Body", actor.transform, position);
        body.AddComponent<Collider>();
        body.AddComponent<MeshRenderer>();
        return actor;
    }

    /// <summary>
    /// The Location child lands on the objective's position and is its own target, so
    /// ActorController.SetObjective sends actors there.
    /// </summary>
    private static LevelObjective Objective(string name, Vector3 position, MarkedObjectTag tag)
    {
        LevelObjective objective = Go(name, null, position).AddComponent<LevelObjective>();
        objective.gameObject.AddComponent<MarkedObject>().Tag = tag;
        objective.Location = Add<MapLocation>("Location", objective.transform);
        objective.Location.TargetTransform = objective.Location.transform;
        return objective;
    }

    /// <summary>
    /// A marker that follows a transform, with location, progress and NPC-count children filled in
    /// for the objective it is pointed at.
    /// </summary>
    private static LevelObjectiveMapElement MapElement()
    {
        LevelObjectiveMapElement element = Add<LevelObjectiveMapElement>("ObjectiveMarker");
        element.gameObject.AddComponent<FollowTransform>();
        element.LocationElement = Go("Location", element.transform);
        element.LocationElement.AddComponent<Animator>();
        element.ProgressElement = Go("Progress", element.transform);
        element.ProgressElement.AddComponent<SpriteMask>();
        element.ProgressElement.AddComponent<GradientFill>();
        element.NPCAreaElement = Add<NPCAreaElement>("NPCCount", element.transform);
        element.NPCAreaElement.CountText = element.NPCAreaElement.gameObject.AddComponent<Text>();
        return element;
    }

    /// <summary>
    /// SetParent keeps the world position; a child then takes its parent's position unless one is
    /// given. For example, DialogText is created at ConfirmDialog's position. An explicit zero
    /// under a parent counts as not given.
    /// </summary>
    private static GameObject Go(string name, Transform parent = null, Vector3 position = default(Vector3))
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = parent != null && position == default(Vector3) ? parent.position : position;
        return go;
    }

    private static T Add<T>(string name, Transform parent = null) where T : Component => Go(name, parent).AddComponent<T>();

    /// <summary>An inactive menu view with the Animator and CanvasGroup it reads.</summary>
    private static T View<T>(string name, Transform parent) where T : MenuView
    {
        T view = Add<T>(name, parent);
        view.gameObject.AddComponent<Animator>();
        view.gameObject.AddComponent<CanvasGroup>();
        view.gameObject.SetActive(false);
        return view;
    }

    /// <summary>
    /// An in-memory asset whose name is the key used for it, such as "LevelFlow".
    /// </summary>
    private static T Asset<T>(string name) where T : ScriptableObject
    {
        T asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    /// <summary>A dialogue whose fragments follow each other and end in a flow fragment.</summary>
    private static Dialogue Dialog(params string[] lines)
    {
        Dialogue dialogue = new Dialogue();
        List<ArticyObject> next = dialogue.Children;
        foreach (string line in lines)
        {
            DialogueFragment fragment = new DialogueFragment { Text = line };
            next.Add(fragment);
            next = fragment.Targets;
        }
        next.Add(new FlowFragment { Text = "End of dialogue" });
        return dialogue;
    }
}
