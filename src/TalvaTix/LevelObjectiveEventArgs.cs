/*
 * Tells a LevelObjective's observers whether its highlight or its state changed;
 * LevelObjectiveSystem acts only on StateChanged.
 */
namespace TalvaTix
{
    public class LevelObjectiveEventArgs
    {
        public enum EventType
        {
            HighlightChanged,
            StateChanged,
        }

        public EventType Event { get; private set; }

        public LevelObjectiveEventArgs(EventType eventType)
        {
            Event = eventType;
        }
    }
}
