namespace TalvaTix.SaveData
{
    /// <summary>
    /// The saved state of an actor's AI.
    /// </summary>
    public class DetailedAIData
    {
        public float speed;

        public static DetailedAIData FromAI(AIController ai)
        {
            return new DetailedAIData { speed = ai.Speed };
        }

        public void ApplyToAI(AIController ai)
        {
            ai.Speed = speed;
        }
    }
}
