/*
 * Finds the modules fitted to the ship. On a frame where Modules is empty and the player is valid,
 * it reads every slot and lists each fitted module of a known group by its ModuleType. Once filled,
 * the list and its Module objects stay, so that behaviors can keep track of them across frames.
 */
using EVE.ISXEVE;
using EVElution.Models;
using System;
using System.Collections.Generic;

namespace EVElution.Controllers
{
    public class ModuleController
    {
        /// <summary>
        /// Holds one entry per fitted module of a known group, in enum slot order from HiSlot0 to
        /// LoSlot7. Behaviors share these Module objects, so an EngagedEntity set through one
        /// reference is seen through all.
        /// </summary>
        public List<Module> Modules = new List<Module>();

        public ModuleController(FrameActionScheduler frameActionScheduler)
        {
            frameActionScheduler.OnFrameAction += OnFrame;
        }

        private void OnFrame()
        {
            // An empty result leaves Modules empty, so a ship with no module of a known group is
            // scanned again on every frame.
            if (Modules.Count > 0 || !new Me().IsValid) return;

            var myShip = new MyShip();
            // Tries all 24 slot names, eight each of high, medium and low; any slot whose module
            // is not valid is skipped.
            foreach (ModuleSlot slot in Enum.GetValues(typeof(ModuleSlot)))
            {
                var eveModule = myShip.Module(slot.ToString());
                if (!eveModule.IsValid) continue;

                ModuleType moduleType;
                // Maps the game group ID to a kind. For example, group 509 gives MissleLauncher,
                // as do the seven other IDs in that case. A group that is not listed falls to
                // default, whose continue applies to the foreach, so that module is never
                // recorded.
                switch (eveModule.GroupID)
                {
                    case 53:
                        moduleType = ModuleType.EnergyTurret;
                        break;
                    case 55:
                        moduleType = ModuleType.ProjectileTurret;
                        break;
                    case 74:
                        moduleType = ModuleType.HybridTurret;
                        break;
                    case 506:
                    case 507:
                    case 508:
                    case 509:
                    case 510:
                    case 511:
                    case 771:
                    case 1245:
                        moduleType = ModuleType.MissleLauncher;
                        break;
                    case 1986:
                        moduleType = ModuleType.PrecursorWeapon;
                        break;
                    case 328:
                        moduleType = ModuleType.ArmorHardener;
                        break;
                    case 62:
                        moduleType = ModuleType.ArmorRepairer;
                        break;
                    case 515:
                        moduleType = ModuleType.Bastion;
                        break;
                    case 38:
                        moduleType = ModuleType.ShieldExtender;
                        break;
                    case 77:
                        moduleType = ModuleType.ShieldHardener;
                        break;
                    case 46:
                        moduleType = ModuleType.Afterburner;
                        break;
                    case 1122:
                        moduleType = ModuleType.Salvager;
                        break;
                    case 650:
                        moduleType = ModuleType.TractorBeam;
                        break;
                    default:
                        continue;
                }

                // EngagementRange is the optimal range read on this one frame; because the list is
                // not rebuilt, a later change to it is not picked up. EngagedEntity starts at 0.
                Modules.Add(new Module { ModuleSlot = slot, ModuleType = moduleType, EngagementRange = eveModule.OptimalRange });
            }
        }
    }
}
