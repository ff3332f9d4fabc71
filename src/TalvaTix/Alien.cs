using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The alien's mind. Its body is the ActorController on it or a parent. The AI sets the NPC it
    /// observes in _npcObservationTarget.
    /// </summary>
    public class Alien : ExtendedBehavior
    {
        public enum ChaseState { Idle, Chasing, HasKilledAndIsChilling }

        /// <summary>
        /// The alien last enabled; it stays set while that alien is disabled, until it is destroyed.
        /// </summary>
        public static Alien current;

        public ActorController _npcObservationTarget;
        public bool hibernating;

        private ActorController actor;

        public bool HasKilled { get; set; }

        public ActorController Actor
        {
            get
            {
                if (actor == null)
                {
                    actor = GetComponentInParent<ActorController>();
                }
                return actor;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (current == this)
            {
                current = null;
            }
        }

        public ChaseState GetChaseState()
        {
            if (HasKilled)
            {
                return ChaseState.HasKilledAndIsChilling;
            }
            return _npcObservationTarget != null ? ChaseState.Chasing : ChaseState.Idle;
        }

        public void ForgetChase(string reason)
        {
            Debug.Log(LogText.AI(name + " forgets its chase: " + reason), this);
            _npcObservationTarget = null;
        }
    }
}
