/*
 * The program's start, called by the host. It creates the classes and joins them, then returns;
 * the host goes on raising frames. On each frame the controllers refresh first, then drones and
 * safety run, then one behavior: combat while enemy NPCs are on grid, else looting while loot is
 * listed, else salvaging while wrecks are listed, else idle.
 */
using EVElution.Behaviors;
using EVElution.Controllers;

namespace EVElution
{
    public class Program
    {
        public static void Main()
        {
            var frameActionScheduler = new FrameActionScheduler();
            var logController = new LogController();
            var audioController = new AudioController();
            var entityController = new EntityController(frameActionScheduler);
            var moduleController = new ModuleController(frameActionScheduler);
            var statusController = new StatusController(frameActionScheduler);
            var droneController = new DroneController(logController, frameActionScheduler);
            new SafetyBehavior(frameActionScheduler, audioController, logController);

            var movementBehavior = new MovementBehavior(logController);
            var targetingBehavior = new TargetingBehavior(logController, entityController);
            var propulsionBehavior = new PropulsionBehavior(logController, moduleController);
            var defenseBehavior = new DefenseBehavior(moduleController, statusController);
            var combatBehavior = new CombatBehavior(logController, moduleController, droneController, entityController, propulsionBehavior, defenseBehavior, targetingBehavior, movementBehavior);
            var lootBehavior = new LootBehavior(entityController, movementBehavior, logController, propulsionBehavior);
            var salvagingBehavior = new SalvagingBehavior(targetingBehavior, moduleController, movementBehavior, defenseBehavior, propulsionBehavior, logController, frameActionScheduler);
            var idleBehavior = new IdleBehavior(droneController, movementBehavior);

            BaseBehavior currentBehavior = null;
            frameActionScheduler.OnFrameAction += () =>
            {
                BaseBehavior behavior = idleBehavior;
                if (entityController.EnemyNPCs.Count > 0) behavior = combatBehavior;
                else if (entityController.LootContainers.Count > 0) behavior = lootBehavior;
                else if (entityController.Wrecks.Count > 0) behavior = salvagingBehavior;

                if (behavior != combatBehavior) droneController.DronesReturn();
                if (behavior != currentBehavior) logController.LogInfo("Behavior: " + behavior.FriendlyName);
                currentBehavior = behavior;
                currentBehavior.OnFrame();
            };
        }
    }
}
