/*
 * Keeps ShipStats, the ship's armor and shield, current on every frame.
 */
using EVE.ISXEVE;
using EVElution.Models;

namespace EVElution.Controllers
{
    public class StatusController
    {
        /// <summary>
        /// Updated in place, so every holder of this reference sees new values; all four read zero
        /// until the first frame with a valid player.
        /// </summary>
        public ShipStats ShipStats = new ShipStats();

        public StatusController(FrameActionScheduler frameActionScheduler)
        {
            frameActionScheduler.OnFrameAction += OnFrame;
        }

        private void OnFrame()
        {
            // With no valid player, the values from the last read stay.
            if (!new Me().IsValid) return;

            var myShip = new MyShip();
            ShipStats.ArmorCurrent = myShip.Armor;
            ShipStats.ArmorTotal = myShip.MaxArmor;
            ShipStats.ShieldCurrent = myShip.Shield;
            ShipStats.ShieldTotal = myShip.MaxShield;
        }
    }
}
