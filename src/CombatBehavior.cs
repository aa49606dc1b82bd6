/*
 * Runs one combat step per frame while enemy NPCs are present. Each step refreshes the defensive
 * and propulsion modules, locks NPC enemies, and switches the active target to the first entry of
 * TargetingBehavior.OptimalNPCTargets. It then fires weapons or moves into range, and launches
 * combat drones. Targeting has to run before CorrectActiveTarget and AttackTargets, because both
 * read the target list and the active target it produces. Drone launches are only queued here;
 * DroneController's own frame handler launches them one per frame.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Enums;
using EVElution.Controllers;
using EVElution.Models;
using EVElution.Models.Entities.Loot;
using EVElution.Models.Entities.NPC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVElution.Behaviors
{
    public class CombatBehavior : BaseBehavior
    {
        private LogController LogController { get; set; }
        private ModuleController ModuleController { get; set; }
        private EntityController EntityController { get; set; }
        private TargetingBehavior TargetingBehavior { get; set; }
        private MovementBehavior MovementBehavior { get; set; }
        private DefenseBehavior DefenseBehavior { get; set; }
        private PropulsionBehavior PropulsionBehavior { get; set; }
        private DroneController DroneController { get; set; }


        public CombatBehavior(LogController logController, ModuleController moduleController, DroneController droneController, EntityController entityController, PropulsionBehavior propulsionBehavior, DefenseBehavior defenseBehavior, TargetingBehavior targetingBehavior, MovementBehavior movementBehavior)
        {
            LogController = logController;
            ModuleController = moduleController;
            EntityController = entityController;
            TargetingBehavior = targetingBehavior;
            MovementBehavior = movementBehavior;
            DefenseBehavior = defenseBehavior;
            PropulsionBehavior = propulsionBehavior;
            DroneController = droneController;
            FriendlyName = "Combat";
        }

        public override void OnFrame()
        {
            // With no enemy NPCs the whole step is skipped, including defense and propulsion.
            if (EntityController.EnemyNPCs.Count > 0)
            {
                DefenseBehavior.OnFrame();
                PropulsionBehavior.OnFrame();
                TargetingBehavior.TargetNPCEnemies();
                CorrectActiveTarget();
                AttackTargets();
                HandleDrones();
            }
        }

        private void HandleDrones() { 
        
            // Once drones are marked deployed, no new launch is requested until DronesReturn
            // clears the flag.
            if (DroneController.DronesDeployed) return;

            // Only bay drones classified as Combat are launched; drones of other types stay in the
            // bay.
            var combatDrones = DroneController.DronesInBay.Where(d => d.Value == DroneType.Combat);

            if (combatDrones.Count() > 0)
            {
                var idsToLaunch = new List<long>();
                foreach (var drone in combatDrones)
                {
                    idsToLaunch.Add(drone.Key.ID);

                }

                DroneController.DronesLaunch(idsToLaunch);
                
            }

        }

        private void CorrectActiveTarget()
        {
            var me = new Me();
            // Re-targets only when the active target differs from the first optimal target, so a
            // correct lock is not re-issued every frame.
            if (me.ActiveTarget.ID != TargetingBehavior.OptimalNPCTargets[0].ID)
            {
                var entity = new Entity(TargetingBehavior.OptimalNPCTargets[0].ID);
                entity.MakeActiveTarget();
            }
        }

        private void AttackTargets()
        {
            var me = new Me();
            var myShip = new MyShip();
            var target = me.ActiveTarget;

            // An invalid active target means nothing is locked yet, so weapons and drones wait for
            // a later frame.
            if (!target.IsValid) return;

            var weaponModules = GetWeaponModules(ModuleController.Modules);

            foreach (var module in weaponModules)
            {
                // Modules that TargetingBehavior already lists as engaged are left alone. Any
                // other module fires only when it is idle and the target is strictly inside its
                // EngagementRange. A target farther away triggers an approach, and a target at
                // exactly that range does neither.
                if (!TargetingBehavior.ActiveModules.Contains(module))
                {
                    if (!myShip.Module(module.ModuleSlot.ToString()).IsActive && target.Distance < module.EngagementRange)
                    {
                        MovementBehavior.EngageTarget(target);
                        TargetingBehavior.FireModuleAtTarget(module, target);
                    }
                    
                    if (target.Distance > module.EngagementRange)
                    {
                        MovementBehavior.Approach(target);
                    }
                }
            }

            if (DroneController.DronesDeployed)
            {
                // DronesEngage itself sends the engage command only when some active drone has no
                // valid target.
                DroneController.DronesEngage();
            }
        }

        public List<Module> GetWeaponModules(List<Module> modules)
        {
            // Filters by module type alone; a null list yields an empty list rather than an
            // exception.
            if(modules == null) return new List<Module>();

            var weaponModules = new List<Module>();

            foreach(var module in modules) {
                if (    module.ModuleType == ModuleType.MissleLauncher ||
                        module.ModuleType == ModuleType.HybridTurret ||
                        module.ModuleType == ModuleType.ProjectileTurret ||
                        module.ModuleType == ModuleType.EnergyTurret ||
                        module.ModuleType == ModuleType.PrecursorWeapon
                )
                {
                    weaponModules.Add(module);
                }

            }

            return weaponModules;
        
        }


    }
}
