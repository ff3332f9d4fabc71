using System.Collections.Generic;
using UnityEngine;

namespace TalvaTix
{
    /// <summary>
    /// The ship's power and the machines it feeds. Night fall cuts the power.
    /// </summary>
    public class PowerSystem : ExtendedBehavior, IObserver<NightFallEventArgs>
    {
        public int MaxiniumPower;
        public List<PoweredDevice> Machines = new List<PoweredDevice>();

        public int Power { get; private set; }

        /// <summary>
        /// Fills the power up to MaxiniumPower; announce logs it.
        /// </summary>
        public void RegainPower(bool announce)
        {
            Power = MaxiniumPower;
            if (announce)
            {
                Debug.Log(LogText.Gameplay("Power regained: " + Power));
            }
        }

        public void FindAndInitializeMachines()
        {
            Machines = new List<PoweredDevice>(FindObjectsOfType<PoweredDevice>());
            Machines.ForEach(InitializeIfNotInitialized);
        }

        public void HandleEvent(object sender, NightFallEventArgs args)
        {
            Power = 0;
        }
    }
}
