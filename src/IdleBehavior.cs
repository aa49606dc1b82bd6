/*
 * Stands for the idle state: its OnFrame does nothing, so while this behavior runs it neither
 * moves the ship nor gives module commands.
 */
using EVElution.Controllers;

namespace EVElution.Behaviors
{
    public class IdleBehavior: BaseBehavior
    {
        private DroneController DroneController;
        private MovementBehavior MovementBehavior;

        public IdleBehavior(DroneController droneController, MovementBehavior movementBehavior)
        {
            FriendlyName = "Chillin'";
            DroneController = droneController;
            MovementBehavior = movementBehavior;
        }

        public override void OnFrame()
        {

        }

    }
}
