using System;

namespace TalvaTix
{
    /// <summary>
    /// What ActorTracker tells its observers, and the actor it concerns (null for Initialized).
    /// </summary>
    public class ActorEventArgs : EventArgs
    {
        public enum EventType { Initialized, ActorSelected, ActorDeselected, ObjectiveChanged, ActorDied }

        public EventType Event { get; private set; }
        public ActorController Actor { get; private set; }

        public ActorEventArgs(EventType eventType, ActorController actor)
        {
            Event = eventType;
            Actor = actor;
        }
    }
}
