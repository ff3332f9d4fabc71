using System.Collections.Generic;
using Articy.Mendel;
using Articy.Unity;

namespace TalvaTix.Dialog
{
    /// <summary>
    /// Plays articy dialogues with the ArticyFlowPlayer on its GameObject. CurrentPlayData is set
    /// while a dialogue's flow runs; with AutoPlayDialogs the flow advances by itself.
    /// </summary>
    public class DialogPlayer : ExtendedBehavior, IArticyFlowPlayerCallbacks
    {
        public bool AutoPlayDialogs;

        /// <summary>
        /// Seconds a paused line stays before AutoPlayDialogs continues.
        /// </summary>
        public float AutoPlayDelay = 1f;

        private ArticyFlowPlayer flowPlayer;
        private bool flowEnds;

        public DialogPlayData CurrentPlayData { get; private set; }

        /// <summary>
        /// The crew NPCs still alive.
        /// </summary>
        public int ActorsAliveCount()
        {
            return MendelTools.ActorTracker.Actors.FindAll(x => x.Character.IsNPC() && x.IsAlive).Count;
        }

        public void Play(Dialogue dialogue)
        {
            flowPlayer = GetComponent<ArticyFlowPlayer>();
            CurrentPlayData = new DialogPlayData(dialogue);
            flowPlayer.StartOn = dialogue;
            flowPlayer.Play();
        }

        /// <summary>
        /// Goes on to the next pause of the flow; after its last one the dialogue ends.
        /// </summary>
        public void Continue()
        {
            if (CurrentPlayData == null)
            {
                return;
            }
            if (flowEnds)
            {
                CurrentPlayData = null;
                return;
            }
            flowPlayer.Play();
        }

        public void OnFlowPlayerPaused(IFlowObject aObject)
        {
        }

        public void OnBranchesUpdated(IList<Branch> aBranches)
        {
            flowEnds = aBranches.Count == 0;
            if (AutoPlayDialogs)
            {
                Invoke("Continue", AutoPlayDelay);
            }
        }
    }
}
