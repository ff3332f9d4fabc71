/*
 * Collects the scene's lockdown machines and initializes each one not yet initialized.
 */
using System.Collections.Generic;

namespace TalvaTix
{
    /// <summary>
    /// Keeps the level's lockdown machines.
    /// </summary>
    public class LockdownSystem : ExtendedBehavior
    {
        public List<LockdownMachine> Machines = new List<LockdownMachine>();

        public void FindAndInitializeMachines()
        {
            // The list is replaced rather than added to, so a second call drops machines no longer
            // found.
            Machines = new List<LockdownMachine>(FindObjectsOfType<LockdownMachine>());
            Machines.ForEach(InitializeIfNotInitialized);
        }
    }
}
