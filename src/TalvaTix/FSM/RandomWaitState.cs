/*
 * Waits a random time drawn on each Enter, then moves the state machine to the target held in
 * StateSettings.
 */
using TalvaTix.Utilities;
using UnityEngine;

namespace TalvaTix.FSM
{
    public class RandomWaitState : BaseState
    {
        public StateSettings Settings;
        public float    RangeMin = 1f,
                        RangeMax = 3f;
        TickTimer _timer = new TickTimer();

        public override void Enter()
        {
            // Unity's float Random.Range includes both ends, so RangeMin 1 and RangeMax 3 give
            // waits from 1 to 3 seconds; a new value is drawn on every entry.
            float nextWaitTime = Random.Range(RangeMin, RangeMax);
            _timer.Start(nextWaitTime);
        }

        public override void Excecute()
        {
            if(_timer.Tick(Time.deltaTime))
            {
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

    [System.Serializable]
    public class StateSettings
    {
        [Tooltip("State where this state will transition if song is no longer playing")]
        public BaseState ChangeStateOnFinished;
    }

}
