namespace TalvaTix.Utilities
{
    /// <summary>
    /// Counts time handed to Tick; Tick answers true once the started time is up.
    /// </summary>
    public class TickTimer
    {
        private float duration;
        private float elapsed;
        private bool running;

        public void Start(float seconds)
        {
            duration = seconds;
            elapsed = 0f;
            running = true;
        }

        public bool Tick(float deltaTime)
        {
            if (!running)
            {
                return false;
            }
            elapsed += deltaTime;
            return elapsed >= duration;
        }

        public void Reset()
        {
            elapsed = 0f;
            running = false;
        }
    }
}
