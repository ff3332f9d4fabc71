using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The animation of an actor, driving the Animator on it or its children.
    /// </summary>
    public class ActorAnimation : MonoBehaviour
    {
        private static readonly int DEAD_PARAMETER = Animator.StringToHash("Dead");

        /// <summary>
        /// The alien's racing brains switch, set by XenoMovementIntegrationTestTargetDriver.
        /// </summary>
        public bool enableXenoRacingBrains;

        private Animator animator;
        private float timeLastKeepCodeRotationPulse = -100;

        public Animator Animator
        {
            get
            {
                if (animator == null)
                {
                    animator = GetComponentInChildren<Animator>(true);
                }
                return animator;
            }
        }

        /// <summary>
        /// True within a tenth of a second of the last pulse: the rotation stays with code, not the
        /// animation.
        /// </summary>
        public bool KeepCodeRotation => Time.time - timeLastKeepCodeRotationPulse < 0.1f;

        public void KeepCodeRotationOnSpecialCasePulse()
        {
            timeLastKeepCodeRotationPulse = Time.time;
        }

        public void PlayDeath()
        {
            if (Animator == null)
            {
                return;
            }
            Animator.SetBool(DEAD_PARAMETER, true);
            Animator.CrossFade("Death", 0.2f);
        }
    }
}
