using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// An overlay listing each actor's state and latest AI action while the detailed AI debug mode
    /// is on.
    /// </summary>
    public class ActorDebugGUI : MonoBehaviour
    {
        private static ActorDebugGUI current;

        /// <summary>
        /// Creates the overlay when the debug mode is on and there is none yet.
        /// </summary>
        public static void TryCreate()
        {
            if (!AIController.DetailedAIDebugMode || current != null)
            {
                return;
            }
            current = new GameObject("ActorDebugGUI").AddComponent<ActorDebugGUI>();
        }

        private void OnGUI()
        {
            if (!AIController.DetailedAIDebugMode || MendelTools.ActorTracker == null)
            {
                return;
            }
            foreach (ActorController actor in MendelTools.ActorTracker.Actors)
            {
                string action = actor.AIController != null ? actor.AIController.debugLatestExecutedAction.Key : "";
                GUILayout.Label(actor.name + (actor.IsAlive ? "" : " (dead)") + " nav:" + actor.hasHadNavDifficultiesForTimer.ToString("0.0") + " " + action);
            }
        }
    }
}
