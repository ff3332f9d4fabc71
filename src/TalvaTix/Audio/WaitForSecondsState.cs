/*
 * Counts down WaitTime seconds from Enter, advancing by frame time in Excecute, then hands control
 * to the configured next state; Exit resets the timer so re-entry starts fresh.
 */
using TalvaTix.FSM;
using TalvaTix.Utilities;
using UnityEngine;

namespace TalvaTix.Audio
{
    public class WaitForSecondsState : BaseState
    {
        public StateSettings Settings;
        public float WaitTime = 3f;
        protected TickTimer _timer = new TickTimer();

        public override void Enter()
        {
            _timer.Start(WaitTime);
        }

        public override void Excecute()
        {
            if(_timer.Tick(Time.deltaTime))
            {
                // With no next state set, the state simply stays active after the wait ends.
                if(Settings.ChangeStateOnFinished != null)
                {
                    CurrentFSM.ChangeState(Settings.ChangeStateOnFinished);
                }
            }
        }

        public override void Exit()
        {
            _timer.Reset();
        }
    }
}
