/*
 * Collects the scene's monitor cameras and initializes each one not yet initialized.
 */
using System.Collections.Generic;

namespace TalvaTix
{
    /// <summary>
    /// Keeps the level's monitor cameras.
    /// </summary>
    public class MonitorSystem : ExtendedBehavior
    {
        public List<MonitorCamera> MonitorCameras = new List<MonitorCamera>();

        public void FindAndInitializeMonitorCameras()
        {
            // The list is replaced rather than appended to, so a repeated call keeps only the
            // cameras found this time.
            MonitorCameras = new List<MonitorCamera>(FindObjectsOfType<MonitorCamera>());
            MonitorCameras.ForEach(InitializeIfNotInitialized);
        }
    }
}
