using System.Collections.Generic;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The order of the levels: the main campaign and the main menu.
    /// </summary>
    public class LevelFlow : ScriptableObject
    {
        public List<LevelInfo> MainCampaign = new List<LevelInfo>();
        public LevelInfo MainMenu;

        /// <summary>
        /// 1-based position in MainCampaign (the first level is 1), -1 when absent.
        /// </summary>
        public int GetLevelIndexByName(string levelName)
        {
            int index = MainCampaign.FindIndex(level => level != null && level.name == levelName);
            return index < 0 ? -1 : index + 1;
        }
    }
}
