namespace TalvaTix
{
    /// <summary>
    /// A goal of the level, shown on the map. It is Completed when its task reaches progress 1 or
    /// its NPC area holds the required NPCs.
    /// </summary>
    public class LevelObjective : ExtendedBehavior, IObserver<TaskEventArgs>, IObserver<StateUpdateEventArgs>
    {
        public MapLocation Location;
        public ObjectiveTask ObjectiveTask;
        public NPCArea NPCArea;

        private readonly ObserverList<LevelObjectiveEventArgs> observers = new ObserverList<LevelObjectiveEventArgs>();
        private bool highlighted;

        public LevelObjectiveState State { get; private set; }

        /// <summary>
        /// A change sends HighlightChanged.
        /// </summary>
        public bool Highlighted
        {
            get { return highlighted; }
            set
            {
                if (highlighted == value)
                {
                    return;
                }
                highlighted = value;
                observers.Notify(this, new LevelObjectiveEventArgs(LevelObjectiveEventArgs.EventType.HighlightChanged));
            }
        }

        public void Attach(IObserver<LevelObjectiveEventArgs> observer) => observers.Attach(observer);

        public void Detach(IObserver<LevelObjectiveEventArgs> observer) => observers.Detach(observer);

        public override void Initialize()
        {
            base.Initialize();
            if (ObjectiveTask != null)
            {
                ObjectiveTask.Attach(this);
            }
            if (NPCArea != null)
            {
                NPCArea.Attach(this);
            }
            UpdateState();
        }

        public void HandleEvent(object sender, TaskEventArgs args)
        {
            UpdateState();
        }

        public void HandleEvent(object sender, StateUpdateEventArgs args)
        {
            UpdateState();
        }

        /// <summary>
        /// Completes the objective once its task or area is done, and sends StateChanged.
        /// </summary>
        private void UpdateState()
        {
            if (State == LevelObjectiveState.Completed)
            {
                return;
            }
            if ((ObjectiveTask != null && ObjectiveTask.NormalizedProgress >= 1f) ||
                (NPCArea != null && NPCArea.NpcCount >= NPCArea.RequiredCount))
            {
                State = LevelObjectiveState.Completed;
                observers.Notify(this, new LevelObjectiveEventArgs(LevelObjectiveEventArgs.EventType.StateChanged));
            }
        }
    }
}
