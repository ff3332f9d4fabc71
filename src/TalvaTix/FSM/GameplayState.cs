/*
 * Ties a scene object's active flag to this state's lifetime: the object is hidden when the
 * component is enabled, shown on Enter and hidden again on Exit.
 */
using TalvaTix.FSM;
using UnityEngine;

namespace TalvaTix.FSM
{
    public class GameplayState : BaseState
    {
        public GameObject StateActive;

        /// <summary>
        /// Hiding here means the object starts inactive until the state machine enters this state.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            // A missing reference is only logged, tagged with this component.
            if(StateActive != null)
            {
                StateActive.SetActive(false);
            }
            else
                Debug.LogError(LogText.SystemError("StateActive missing reference"), this);
            
        }

        public override void Enter()
        {
            if(StateActive != null)
            {
                StateActive.SetActive(true);
            }
            else
                Debug.LogError(LogText.SystemError("StateActive missing reference"), this);
        }

        public override void Exit()
        {
            if(StateActive != null)
            {
                StateActive.SetActive(false);
            }
            else
                Debug.LogError(LogText.SystemError("StateActive missing reference"), this);
        }
    }

}
