/*
 * Gives static access to the game's single tools, each found by a scene-wide type search and
 * cached per type. A cached entry is reused while it still compares as live; once it is destroyed
 * or was never found, the next access searches again. GlobalGameSettings is loaded by name from
 * Resources instead of searched for. Every property runs this check on each access, so callers
 * need not hold references.
 */
using TalvaTix;
using TalvaTix.Dialog;
using TalvaTix.Mobile;
using TalvaTix.UI;
using TalvaTix.Utilities;
using UnityEngine;

/// <summary>
/// Finds the game's tools (the singletons of the persistent, UI and audio scenes) and keeps each
/// one while it lives.
/// </summary>
public static class MendelTools
{
    /// <summary>
    /// ContainsTool covers only these two; any other value gives false.
    /// </summary>
    public enum GameTools { UIManager, AudioManager }

    public static bool ContainsTool(GameTools tool)
    {
        switch (tool)
        {
            case GameTools.UIManager: return UIManager != null;
            case GameTools.AudioManager: return AudioManager != null;
            default: return false;
        }
    }

    private static readonly System.Collections.Generic.Dictionary<System.Type, Object> found = new System.Collections.Generic.Dictionary<System.Type, Object>();

    private static T Find<T>() where T : Object
    {
        Object tool;
        // A destroyed object compares equal to null through Unity's equality, so its cache entry
        // is searched for again.
        if (found.TryGetValue(typeof(T), out tool) && tool != null)
            return (T)tool;
        // FindObjectOfType skips inactive objects, so a disabled tool reads as null; that null is
        // cached but ignored on the next call.
        T current = Object.FindObjectOfType<T>();
        found[typeof(T)] = current;
        return current;
    }

    public static GlobalGameSettings GlobalGameSettings
    {
        get
        {
            Object settings;
            // A missing or destroyed entry is reloaded from Resources under "GlobalGameSettings".
            if (!found.TryGetValue(typeof(GlobalGameSettings), out settings) || settings == null)
                found[typeof(GlobalGameSettings)] = settings = Resources.Load<GlobalGameSettings>("GlobalGameSettings");
            return (GlobalGameSettings)settings;
        }
    }

    public static SceneLoader SceneLoader => Find<SceneLoader>();
    public static LoadingScreen LoadingScreen => Find<LoadingScreen>();
    public static DebugConsole DebugConsole => Find<DebugConsole>();
    public static SaveSystem SaveSystem => Find<SaveSystem>();
    public static AudioManager AudioManager => Find<AudioManager>();
    public static UIManager UIManager => Find<UIManager>();
    public static MenuViewController MenuViewController => Find<MenuViewController>();
    public static BehaviorRegister BehaviorRegister => Find<BehaviorRegister>();
    public static PowerSystem PowerSystem => Find<PowerSystem>();
    public static TouchControls TouchControls => Find<TouchControls>();
    public static MonitorSystem MonitorSystem => Find<MonitorSystem>();
    public static PlaySession PlaySession => Find<PlaySession>();
    public static GameViewController GameViewController => Find<GameViewController>();
    public static LevelObjectiveSystem LevelObjectiveSystem => Find<LevelObjectiveSystem>();
    public static ActorTracker ActorTracker => Find<ActorTracker>();
    public static DialogPlayer DialogPlayer => Find<DialogPlayer>();
    public static NightFallSystem NightFallSystem => Find<NightFallSystem>();
    public static LockdownSystem LockdownSystem => Find<LockdownSystem>();
    public static XenoCookies XenoCookies => Find<XenoCookies>();
    public static AchievementsTracker AchievementsTracker => Find<AchievementsTracker>();
}
