/*
 * Counts the NPCs inside a trigger collider from enter and exit events and tells the attached
 * observers each time the count changes. The event carries no data, so observers read NpcCount
 * from the sender.
 */
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// An area that counts the NPCs inside it; its objective is done when RequiredCount are there.
    /// </summary>
    public class NPCArea : MonoBehaviour
    {
        public int RequiredCount;

        private readonly ObserverList<StateUpdateEventArgs> observers = new ObserverList<StateUpdateEventArgs>();
        private int npcCount;

        /// <summary>
        /// NPCs inside the area. A change sends StateUpdateEventArgs.
        /// </summary>
        public int NpcCount
        {
            get { return npcCount; }
            set
            {
                // Setting the same value notifies no one, so observers hear only of real changes.
                if (npcCount == value)
                {
                    return;
                }
                npcCount = value;
                observers.Notify(this, new StateUpdateEventArgs());
            }
        }

        public void Attach(IObserver<StateUpdateEventArgs> observer) => observers.Attach(observer);

        public void Detach(IObserver<StateUpdateEventArgs> observer) => observers.Detach(observer);

        private void OnTriggerEnter(Collider other)
        {
            if (IsNPC(other))
            {
                // Enter and exit come in pairs per collider, so the count falls back once every
                // NPC collider has left.
                NpcCount++;
            }
        }

        private void OnTriggerExit(Collider other)
        {
            if (IsNPC(other))
            {
                NpcCount--;
            }
        }

        private static bool IsNPC(Collider other)
        {
            // Searches the collider's own object and its parents, so a collider on a child object
            // of an actor counts too.
            ActorController actor = other.GetComponentInParent<ActorController>();
            return actor != null && actor.Character.IsNPC();
        }
    }
}
