/*
 * On every enable, hands the main campaign levels in order to the debug slots under
 * LoadLevelSlotContainer, inactive slots included. Slots beyond the campaign's length get null,
 * which hides them.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TalvaTix.UI
{
    public class DebugLevelSelection : ExtendedBehavior
    {
        public GameObject LoadLevelSlotContainer;
        public DebugLoadLevelSlot[] Slots { get; private set; }
        
        protected override void OnEnable()
        {
            base.OnEnable();
            var flow = MendelTools.GlobalGameSettings.LevelFlow;
            Slots = LoadLevelSlotContainer.GetComponentsInChildren<DebugLoadLevelSlot>(true);

            for (int i = 0; i < Slots.Length; i++)
            {
                // With 3 campaign levels and 5 slots, slots 0 to 2 get levels and slots 3 and 4
                // get null.
                if (flow.MainCampaign.Count > i)
                {
                    Slots[i].SetLevel(flow.MainCampaign[i]);
                }
                else
                {
                    Slots[i].SetLevel(null);
                }
            }
        }
    }
}
