/*
 * Loots the first container in EntityController.LootContainers on each frame. Within 2000 the
 * container is opened, everything is taken through the inventory window, and the window is closed.
 * Farther away the ship approaches the container instead. Propulsion is refreshed first so the
 * afterburner runs while travelling.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Interfaces;
using EVElution.Controllers;
using System.Linq;

namespace EVElution.Behaviors
{
    public class LootBehavior: BaseBehavior
    {
        private EntityController EntityController { get; set; }
        private MovementBehavior MovementBehavior { get; set; }
        private LogController LogController { get; set; }
        private PropulsionBehavior PropulsionBehavior { get; set; }
        public LootBehavior(EntityController entityController, MovementBehavior movementBehavior, LogController logController, PropulsionBehavior propulsionBehavior)
        {
            FriendlyName = "Looting";
            LogController = logController;
            EntityController = entityController;
            MovementBehavior = movementBehavior;
            PropulsionBehavior = propulsionBehavior;
        }

        public override void OnFrame()
        {

            // With no containers listed nothing happens, not even the propulsion refresh.
            if (EntityController.LootContainers.Count > 0)
            {
                PropulsionBehavior.OnFrame();

                var lootContainer = EntityController.LootContainers.First();
                var container = new Entity(lootContainer.ID);

                if (container.Distance < 2000) {

                    // The inventory window reference is taken before Open; LootAll then acts on
                    // that window, and Close ends the loot step for this frame.
                    var inventory = EVEWindow.GetInventoryWindow();
                    container.Open();
                    inventory.LootAll();
                    inventory.Close();

                } else { 
                
                    MovementBehavior.Approach(container);
                }
                
                
            }

        }

           
    }
}
