using System;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// Game-wide settings asset, loaded from Resources.
    /// </summary>
    public class GlobalGameSettings : ScriptableObject
    {
        public LevelFlow LevelFlow;
        public bool NpcWaitAtStart;

        /// <summary>
        /// Debug output starts disabled; enabledebug.txt in the persistent data folder turns it back on.
        /// </summary>
        public bool DisableDebugsAtStart = true;

        [NonSerialized]
        public bool disableAllDebugs;

        /// <summary>
        /// Resets the runtime values from the asset's values on every game instance start.
        /// </summary>
        public void Initialize()
        {
            disableAllDebugs = DisableDebugsAtStart;
        }
    }
}
