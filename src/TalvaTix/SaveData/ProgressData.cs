using System.Collections.Generic;

namespace TalvaTix.SaveData
{
    /// <summary>
    /// The saved state of one level: an entry per actor.
    /// </summary>
    public class ProgressData
    {
        public string LevelName;
        public List<ActorData> Actors = new List<ActorData>();
    }
}
