/*
 * Carries what happened in a PlaySession and the session state at that moment, so observers need
 * not query the session.
 */
namespace TalvaTix
{
    public class PlaySessionEventArgs
    {
        public enum EventType
        {
            Initialized,
            StateChanged,
            LevelCompleted,
            GameOver,
        }

        public EventType Event { get; private set; }
        public PlaySessionState State { get; private set; }

        public PlaySessionEventArgs(EventType eventType, PlaySessionState state)
        {
            Event = eventType;
            State = state;
        }
    }
}
