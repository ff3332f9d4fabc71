/*
 * Carries an ObjectiveTask's event kind and its new progress from 0 to 1, sent whenever that
 * progress changes.
 */
namespace TalvaTix
{
    public class TaskEventArgs
    {
        public enum EventType
        {
            ProgressUpdate,
        }

        public EventType Event { get; private set; }
        public float Progress { get; private set; }

        public TaskEventArgs(EventType eventType, float progress)
        {
            Event = eventType;
            Progress = progress;
        }
    }
}
