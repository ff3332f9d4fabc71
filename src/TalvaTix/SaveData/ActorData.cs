using UnityEngine;

namespace TalvaTix.SaveData
{
    /// <summary>
    /// The saved state of one actor, matched to the actor by name.
    /// </summary>
    public class ActorData
    {
        public string actorName;
        public Vector3 position;
        public Quaternion rotation;
        public bool isAlive;
        public DetailedAIData detailedAIData;
    }
}
