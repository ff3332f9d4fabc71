using System;

namespace TalvaTix
{
    /// <summary>
    /// An actor's use of a mountable: the one it heads for or uses, and the phase of that.
    /// </summary>
    [Serializable]
    public class ActorMounter
    {
        public ActorMountingPhase currentMountingPhase;
        public Mountable targetMountable;
    }
}
