using System.Collections.Generic;
using TalvaTix.SaveData;

namespace TalvaTix
{
    /// <summary>
    /// Knows the level's actors and the selected one, and tells its observers of selection,
    /// objective changes and deaths.
    /// </summary>
    public class ActorTracker : ExtendedBehavior
    {
        private readonly ObserverList<ActorEventArgs> observers = new ObserverList<ActorEventArgs>();

        public List<ActorController> Actors { get; private set; } = new List<ActorController>();
        public ActorController SelectedActor { get; private set; }
        public AlienResetPoints AlienResetPoints { get; private set; }

        public void Attach(IObserver<ActorEventArgs> observer) => observers.Attach(observer);

        public void Detach(IObserver<ActorEventArgs> observer) => observers.Detach(observer);

        public void FindAndInitializeActors()
        {
            Actors = new List<ActorController>(FindObjectsOfType<ActorController>());
            foreach (ActorController actor in Actors)
            {
                InitializeIfNotInitialized(actor);
            }
            SelectedActor = null;
            Notify(ActorEventArgs.EventType.Initialized, null);
        }

        public void FindAlienResetPoints()
        {
            AlienResetPoints = FindObjectOfType<AlienResetPoints>();
        }

        /// <summary>
        /// Selects the actor, or none for null; the old one is deselected first.
        /// </summary>
        public void SelectActor(ActorController actorOrNull)
        {
            if (SelectedActor == actorOrNull)
            {
                return;
            }
            ActorController old = SelectedActor;
            SelectedActor = actorOrNull;
            if (old != null)
            {
                Notify(ActorEventArgs.EventType.ActorDeselected, old);
            }
            if (actorOrNull != null)
            {
                Notify(ActorEventArgs.EventType.ActorSelected, actorOrNull);
            }
        }

        public void NotifyObjectiveChanged(ActorController actor)
        {
            Notify(ActorEventArgs.EventType.ObjectiveChanged, actor);
        }

        /// <summary>
        /// A dead actor is deselected before the death is told.
        /// </summary>
        public void NotifyActorDied(ActorController actor)
        {
            if (SelectedActor == actor)
            {
                SelectActor(null);
            }
            Notify(ActorEventArgs.EventType.ActorDied, actor);
        }

        /// <summary>
        /// Kills each actor that the progress just loaded by the save system saved as dead.
        /// </summary>
        public void SyncActorDeadStateAndGameState()
        {
            ProgressData progress = MendelTools.SaveSystem.LoadedProgress;
            if (progress == null)
            {
                return;
            }
            foreach (ActorData data in progress.Actors)
            {
                ActorController actor = Actors.Find(a => a.name == data.actorName);
                if (!data.isAlive && actor != null && actor.IsAlive)
                {
                    actor.Die();
                }
            }
        }

        private void Notify(ActorEventArgs.EventType eventType, ActorController actor)
        {
            observers.Notify(this, new ActorEventArgs(eventType, actor));
        }
    }
}
