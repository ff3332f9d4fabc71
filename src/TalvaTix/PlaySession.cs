using System.Linq;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The state of the session: menus, playing a level, the level completed or lost. Each change
    /// is sent to the observers with the session as sender.
    /// </summary>
    public class PlaySession : ExtendedBehavior, IObserver<ActorEventArgs>
    {
        private readonly ObserverList<PlaySessionEventArgs> observers = new ObserverList<PlaySessionEventArgs>();

        public PlaySessionState CurrentState { get; private set; }
        public GameOverType GameOverType { get; private set; }

        public void Attach(IObserver<PlaySessionEventArgs> observer) => observers.Attach(observer);

        public override void Initialize()
        {
            base.Initialize();
            Notify(PlaySessionEventArgs.EventType.Initialized);
        }

        public void SetUnstarted() => SetState(PlaySessionState.Unstarted);

        public void SetMainMenu() => SetState(PlaySessionState.MainMenu);

        public void SetCredits() => SetState(PlaySessionState.Credits);

        /// <summary>
        /// Play starts in the loaded level.
        /// </summary>
        public void StartSession()
        {
            GameOverType = GameOverType.None;
            SetState(PlaySessionState.Playing);
        }

        public void CompleteLevel()
        {
            CurrentState = PlaySessionState.Completed;
            LevelInfo level = GameInstance.Current.CurrentLevel;
            Debug.Log(LogText.Gameplay("Level completed: " + level.name));
            Notify(PlaySessionEventArgs.EventType.LevelCompleted);

            MendelAnalytics.instance.RecordLeveCompleted(level.name);
            MendelAnalytics.instance.ResetRestartCOunt();

            // The 1-based index equals the count for the last level of the campaign.
            LevelFlow flow = MendelTools.GlobalGameSettings.LevelFlow;
            if (flow.GetLevelIndexByName(level.name) == flow.MainCampaign.Count)
            {
                MendelAnalytics.instance.RecordGameComplete();
            }
        }

        public void GameOver(GameOverType type)
        {
            GameOverType = type;
            CurrentState = PlaySessionState.GameOver;
            Debug.Log(LogText.Gameplay("Game over: " + type));
            Notify(PlaySessionEventArgs.EventType.GameOver);
        }

        /// <summary>
        /// Loads the campaign level after the current one; after the last, or outside the
        /// campaign, the main menu.
        /// </summary>
        public void ProgressToNextLevel()
        {
            LevelFlow flow = MendelTools.GlobalGameSettings.LevelFlow;
            // The 1-based index of this level is the 0-based index of the next one.
            int next = flow.GetLevelIndexByName(GameInstance.Current.CurrentLevel.name);
            MendelTools.SceneLoader.LoadLevel(next > 0 && next < flow.MainCampaign.Count ? flow.MainCampaign[next] : flow.MainMenu);
        }

        /// <summary>
        /// A death during play that leaves no crew member alive loses the level.
        /// </summary>
        public void HandleEvent(object sender, ActorEventArgs args)
        {
            if (args.Event == ActorEventArgs.EventType.ActorDied &&
                CurrentState == PlaySessionState.Playing &&
                !MendelTools.ActorTracker.Actors.Any(x => x.Character.IsNPC() && x.IsAlive))
            {
                GameOver(GameOverType.CrewIsDead);
            }
        }

        private void SetState(PlaySessionState state)
        {
            CurrentState = state;
            Notify(PlaySessionEventArgs.EventType.StateChanged);
        }

        private void Notify(PlaySessionEventArgs.EventType eventType)
        {
            observers.Notify(this, new PlaySessionEventArgs(eventType, CurrentState));
        }
    }
}
