/*
 * Keeps the ship's defensive modules in the wanted state on each frame while the DefenseEnabled
 * setting is on. Hardeners and the bastion module are switched on whenever they are online and
 * idle. The armor repairer and shield extender are switched on or off by comparing missing hit
 * points from StatusController.ShipStats with what the module provides. Each module is looked up
 * on the live ship by the slot name stored in ModuleController.Modules.
 */
using EVE.ISXEVE;
using EVElution.Controllers;
using EVElution.Models;

namespace EVElution.Behaviors
{
    public class DefenseBehavior: BaseBehavior
    {
        private ModuleController ModuleController { get; set; }
        private StatusController StatusController { get; set; }

        public DefenseBehavior(ModuleController moduleController, StatusController statusController)
        {
            ModuleController = moduleController;
            StatusController = statusController;
        }

        public override void OnFrame()
        {

            if (Properties.Settings.Default.DefenseEnabled)
            {
                var myShip = new MyShip();

                // Modules of any other type fall through every branch and are left untouched.
                foreach (var module in ModuleController.Modules)
                {

                    if (module.ModuleType == ModuleType.ArmorHardener)
                    {
                        var eveModule = myShip.Module(module.ModuleSlot.ToString());

                        if (!eveModule.IsActive && eveModule.IsOnline)
                        {
                            eveModule.Activate();

                        }
                    }
                    else if (module.ModuleType == ModuleType.ArmorRepairer)
                    {

                        var eveModule = myShip.Module(module.ModuleSlot.ToString());

                        double currentArmor = StatusController.ShipStats.ArmorCurrent;
                        // missingArmor is total minus current. Example: total 5000 and current
                        // 4200 give 800, so with ArmorHPRepaired 400 the repairer
                        // is activated. At current 4800 (200 missing) an active repairer is
                        // deactivated. When the missing amount equals the repair amount, neither
                        // branch runs.
                        double missingArmor = StatusController.ShipStats.ArmorTotal - currentArmor;

                        // Modules already deactivating are skipped in both branches, so a pending
                        // deactivation is not met with a new command.
                        if (missingArmor > eveModule.ArmorHPRepaired && !eveModule.IsActive && !eveModule.IsDeactivating && eveModule.IsOnline)
                        {
                            eveModule.Activate();
                        }
                        else if (missingArmor < eveModule.ArmorHPRepaired && eveModule.IsActive && !eveModule.IsDeactivating && eveModule.IsOnline)
                        {
                            eveModule.Deactivate();
                        }
                    }
                    else if (module.ModuleType == ModuleType.Bastion)
                    {
                        var eveModule = myShip.Module(module.ModuleSlot.ToString());

                        // An online, idle module is activated and then left on, as a hardener is.
                        if (!eveModule.IsActive && eveModule.IsOnline)
                        {
                            eveModule.Activate();

                        }
                    }
                    else if (module.ModuleType == ModuleType.ShieldExtender)
                    {
                        var eveModule = myShip.Module(module.ModuleSlot.ToString());
                        double currentShield = StatusController.ShipStats.ShieldCurrent;
                        // Same rule as the repairer, with missingShield compared against
                        // ShieldBonus.
                        double missingShield = StatusController.ShipStats.ShieldTotal - currentShield;

                        if (missingShield > eveModule.ShieldBonus && !eveModule.IsActive && !eveModule.IsDeactivating && eveModule.IsOnline)
                        {
                            eveModule.Activate();
                        }
                        else if (missingShield < eveModule.ShieldBonus && eveModule.IsActive && !eveModule.IsDeactivating && eveModule.IsOnline)
                        {
                            eveModule.Deactivate();
                        }
                    }
                    else if (module.ModuleType == ModuleType.ShieldHardener)
                    {
                        var eveModule = myShip.Module(module.ModuleSlot.ToString());

                        if (!eveModule.IsActive && eveModule.IsOnline)
                        {
                            eveModule.Activate();

                        }
                    }

                }

            }
        }
    }
}
