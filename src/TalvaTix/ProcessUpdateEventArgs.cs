namespace TalvaTix
{
    /// <summary>
    /// Progress of a running process (a level load): 0..1 and the name of the current step.
    /// </summary>
    public class ProcessUpdateEventArgs
    {
        public enum EventType { Initialized, ProcessUpdate }

        public EventType Event { get; private set; }
        public float Progress { get; private set; }
        public string ProcessName { get; private set; }

        public ProcessUpdateEventArgs(EventType eventType, float progress, string processName)
        {
            Event = eventType;
            Progress = progress;
            ProcessName = processName;
        }
    }
}
