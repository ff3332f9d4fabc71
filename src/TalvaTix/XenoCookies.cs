/*
 * Gathers the scene's XenoCookie and XenoRepellent components into lists and runs
 * InitializeIfNotInitialized on each.
 */
using System.Collections.Generic;

namespace TalvaTix
{
    /// <summary>
    /// Keeps the level's xeno cookies and repellents.
    /// </summary>
    public class XenoCookies : ExtendedBehavior
    {
        public List<XenoCookie> Cookies = new List<XenoCookie>();
        public List<XenoRepellent> Repellents = new List<XenoRepellent>();

        public void FindAndInitializeCookies()
        {
            // A new list replaces the old one, so entries from an earlier search are dropped.
            Cookies = new List<XenoCookie>(FindObjectsOfType<XenoCookie>());
            Cookies.ForEach(InitializeIfNotInitialized);
        }

        public void FindAndInitializeRepellents()
        {
            Repellents = new List<XenoRepellent>(FindObjectsOfType<XenoRepellent>());
            Repellents.ForEach(InitializeIfNotInitialized);
        }
    }
}
