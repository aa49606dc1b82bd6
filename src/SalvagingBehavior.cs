/*
 * Drives salvager and tractor beam modules on each frame. TargetingBehavior.TargetSalvage locks
 * wrecks first, and propulsion is refreshed before the module loop. For each such module, the
 * nearest wreck that its slot is not already working on is chosen and either fired at or
 * approached. Tractor beams prefer a different wreck from the one a salvager is already on, so
 * both kinds work on separate wrecks.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Interfaces;
using EVElution.Controllers;
using EVElution.Models;
using EVElution.Models.Entities.Loot;
using EVElution.Models.Entities.NPC;
using System;
using System.Linq;

namespace EVElution.Behaviors
{
    public class SalvagingBehavior : BaseBehavior
    {
        private TargetingBehavior TargetingBehavior { get; set; }
        private ModuleController ModuleController { get; set; }
        private MovementBehavior MovementBehavior { get; set; }
        private DefenseBehavior DefenseBehavior { get; set; }
        private PropulsionBehavior PropulsionBehavior { get; set; }
        private LogController LogController { get; set; }
        private FrameActionScheduler FrameActionScheduler { get; set; }
        public SalvagingBehavior(TargetingBehavior targetingBehavior, ModuleController moduleController, MovementBehavior movementBehavior, DefenseBehavior defenseBehavior, PropulsionBehavior propulsionBehavior, LogController logController, FrameActionScheduler frameActionScheduler)
        {
            FriendlyName = "Salvaging";
            TargetingBehavior = targetingBehavior;
            ModuleController = moduleController;
            MovementBehavior = movementBehavior;
            DefenseBehavior = defenseBehavior;
            LogController = logController;
            PropulsionBehavior = propulsionBehavior;
            FrameActionScheduler = frameActionScheduler;

        }

        public override void OnFrame()
        {
            TargetingBehavior.TargetSalvage();
            var myShip = new MyShip();

            PropulsionBehavior.OnFrame();

            // The wreck list and active-module list are read inside the loop, once per module.
            foreach (var moduleObject in ModuleController.Modules.Where(m => m.ModuleType == ModuleType.Salvager || m.ModuleType == ModuleType.TractorBeam))
            {
                var wrecks = TargetingBehavior.SalvagableWrecks;
                var activeModules = TargetingBehavior.ActiveModules;

                // Excludes only wrecks engaged by this same slot; a wreck engaged by another
                // module stays eligible. The remaining wrecks are ordered nearest first.
                var orderedWrecks = wrecks
                    .Where(wreck => !activeModules.Any(m =>
                        m.EngagedEntity == wreck.ID &&
                        m.ModuleSlot == moduleObject.ModuleSlot
                    ))
                    .OrderBy(t => t.Distance);

                // A module with no wreck left to take leaves the frame to the next module.
                var nearestWreck = orderedWrecks.FirstOrDefault();
                if (nearestWreck == null) continue;
                var target = new Entity(nearestWreck.ID);

                // A wreck that is still being locked ends the whole frame, not just this module,
                // so the remaining modules wait for the next frame.
                if (target.BeingTargeted) return;

                if (moduleObject.ModuleType == ModuleType.Salvager)
                {
                    var module = myShip.Module(moduleObject.ModuleSlot.ToString());

                    // Fires when the module is idle, online and the wreck is strictly inside
                    // optimal range. Beyond that range the ship approaches, and at exactly optimal
                    // range neither happens.
                    if (!module.IsActive && module.IsOnline && target.Distance < module.OptimalRange)
                    {
                        TargetingBehavior.FireModuleAtTarget(moduleObject, target);


                    }

                    if (!module.IsActive && module.IsOnline && target.Distance > module.OptimalRange)
                    {
                        MovementBehavior.Approach(target);
                    }


                }
                 
                if (moduleObject.ModuleType == ModuleType.TractorBeam)
                {

                    // Example: wrecks lie at 3 km and 8 km and a salvager is on the 3 km one, so
                    // the tractor beam is pointed at the 8 km wreck instead. With a single wreck
                    // it keeps the nearest.
                    if (activeModules.Where(m => m.ModuleType == ModuleType.Salvager).Any(m => m.EngagedEntity == target.ID))
                    {
                        if (orderedWrecks.Count() > 1)
                        {
                            var secondaryWreck = orderedWrecks.Where(t => t.ID != target.ID).First();

                            target = new Entity(secondaryWreck.ID);

                        }
                    }

                    var module = myShip.Module(moduleObject.ModuleSlot.ToString());

                    // Same fire-or-approach rule as the salvager, using the tractor beam's optimal
                    // range.
                    if (!module.IsActive && module.IsOnline && target.Distance < module.OptimalRange)
                    {
                        TargetingBehavior.FireModuleAtTarget(moduleObject, target);



                    }

                    if (!module.IsActive && module.IsOnline && target.Distance > module.OptimalRange)
                    {
                        MovementBehavior.Approach(target);
                    }
                }
            }


        }
    }
}
