/*
 * Locks targets and fires modules at them for combat and salvaging. Each targeting step first
 * drops from ActiveModules every module whose live module has stopped, then lists its targets
 * nearest first and locks each that is neither locked nor being locked.
 */
using EVE.ISXEVE;
using EVElution.Controllers;
using EVElution.Models;
using EVElution.Models.Entities.Loot;
using EVElution.Models.Entities.NPC;
using System.Collections.Generic;
using System.Linq;

namespace EVElution.Behaviors
{
    public class TargetingBehavior : BaseBehavior
    {
        private LogController LogController { get; set; }
        private EntityController EntityController { get; set; }

        /// <summary>
        /// Replaced with a new list, rather than cleared, on each TargetNPCEnemies call, nearest
        /// first: NPCs at 25000 and 9000 come out as [9000, 25000].
        /// </summary>
        public List<EnemyNPC> OptimalNPCTargets = new List<EnemyNPC>();
        public List<LootContainer> SalvagableWrecks = new List<LootContainer>();
        /// <summary>
        /// Modules fired through FireModuleAtTarget, kept until a later targeting step sees their
        /// live module inactive; a module fired twice before that appears twice.
        /// </summary>
        public List<Module> ActiveModules = new List<Module>();

        public TargetingBehavior(LogController logController, EntityController entityController)
        {
            LogController = logController;
            EntityController = entityController;
        }

        public void TargetNPCEnemies()
        {
            DropStoppedModules();
            OptimalNPCTargets = EntityController.EnemyNPCs.OrderBy(n => n.Distance).ToList();
            foreach (var npc in OptimalNPCTargets)
            {
                // Every listed NPC is locked however far away it is; LockTarget makes no range
                // check.
                LockTarget(new Entity(npc.ID));
            }
        }

        public void TargetSalvage()
        {
            DropStoppedModules();
            SalvagableWrecks = EntityController.Wrecks.OrderBy(w => w.Distance).ToList();
            foreach (var wreck in SalvagableWrecks)
            {
                LockTarget(new Entity(wreck.ID));
            }
        }

        public void FireModuleAtTarget(Module module, Entity target)
        {
            // Makes the target active only when it is not already, so the command is not repeated
            // on each firing.
            if (new Me().ActiveTarget.ID != target.ID)
            {
                target.MakeActiveTarget();
            }

            // Module keeps only the slot, so the live module is looked up by slot name each time.
            new MyShip().Module(module.ModuleSlot.ToString()).Activate(target.ID);
            module.EngagedEntity = target.ID;
            ActiveModules.Add(module);
            LogController.LogInfo(module.ModuleType + " in " + module.ModuleSlot + " fired at " + target.Name);
        }

        private void DropStoppedModules()
        {
            var myShip = new MyShip();
            // Each module is checked against a fresh lookup of its slot, so the list follows what
            // the game reports this frame.
            ActiveModules.RemoveAll(m => !myShip.Module(m.ModuleSlot.ToString()).IsActive);
        }

        private void LockTarget(Entity entity)
        {
            // Skips entities already locked or still locking, so a lock in progress is not
            // requested again each frame, and only new requests are logged.
            if (!entity.IsLockedTarget && !entity.BeingTargeted)
            {
                entity.LockTarget();
                LogController.LogInfo("Locking " + entity.Name);
            }
        }
    }
}
