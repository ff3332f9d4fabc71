using UnityEngine;

namespace TalvaTix.FSM
{
    /// <summary>
    /// Enters StartState on Start, runs the current state every frame and changes state with Exit
    /// then Enter.
    /// </summary>
    public class StateMachine : MonoBehaviour
    {
        public BaseState StartState;

        public BaseState CurrentState { get; private set; }

        void Start()
        {
            if (StartState != null)
            {
                ChangeState(StartState);
            }
        }

        void Update()
        {
            if (CurrentState != null)
            {
                CurrentState.Excecute();
            }
        }

        public void ChangeState(BaseState next)
        {
            if (CurrentState != null)
            {
                CurrentState.Exit();
            }
            CurrentState = next;
            next.CurrentFSM = this;
            next.Enter();
        }
    }
}
