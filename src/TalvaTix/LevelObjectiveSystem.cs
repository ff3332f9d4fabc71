using System.Collections.Generic;

namespace TalvaTix
{
    /// <summary>
    /// Keeps the level's objectives and completes the level once all of them are Completed.
    /// </summary>
    public class LevelObjectiveSystem : ExtendedBehavior, IObserver<LevelObjectiveEventArgs>
    {
        public List<LevelObjective> Objectives = new List<LevelObjective>();
        private bool levelCompleted;

        public void FindAndInitializeLevelObjectives()
        {
            levelCompleted = false;
            Objectives = new List<LevelObjective>(FindObjectsOfType<LevelObjective>());
            foreach (LevelObjective objective in Objectives)
            {
                // Attached first, so an objective that is already done on initialization is heard.
                objective.Attach(this);
                InitializeIfNotInitialized(objective);
            }
        }

        public void HandleEvent(object sender, LevelObjectiveEventArgs args)
        {
            if (args.Event != LevelObjectiveEventArgs.EventType.StateChanged || levelCompleted ||
                !Objectives.TrueForAll(x => x.State == LevelObjectiveState.Completed))
            {
                return;
            }
            levelCompleted = true;
            MendelTools.PlaySession.CompleteLevel();
        }
    }
}
