/*
 * Keeps every afterburner running. Each call looks up the afterburner modules from
 * ModuleController.Modules on the live ship by slot and activates any that are online but idle.
 * Combat, looting and salvaging call it at the start of their own frame steps.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Enums;
using EVElution.Controllers;

namespace EVElution.Behaviors
{
    public class PropulsionBehavior : BaseBehavior
    {

        private LogController LogController { get; set; }
        private ModuleController ModuleController { get; set; }

        public PropulsionBehavior(LogController logController, ModuleController moduleController)
        {
            LogController = logController;
            ModuleController = moduleController;
        }

        public override void OnFrame()
        {

            var myShip = new MyShip();

            foreach (var module in ModuleController.Modules)
            {
                if (module.ModuleType == ModuleType.Afterburner)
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
