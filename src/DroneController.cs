/*
 * Tracks the ship's drones and launches them. On each frame raised by FrameActionScheduler it
 * rebuilds DronesInBay by group ID and launches at most one drone from a queue filled by
 * DronesLaunch. DronesDeployed links the calls: DronesLaunch sets it, DronesEngage requires it,
 * and DronesReturn clears it together with the queue.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Interfaces;
using EVElution.Controllers;
using EVElution.Models.Entities.NPC;
using InnerSpaceAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EVElution.Behaviors
{
    public class DroneController : BaseBehavior
    {
        private LogController LogController;
        private FrameActionScheduler FrameActionScheduler;
        public bool DronesDeployed;
        /// <summary>
        /// Rebuilt from scratch every frame and keyed by the drone item; drones whose group ID
        /// matches no case are left out.
        /// </summary>
        public Dictionary<IItem, DroneType> DronesInBay = new Dictionary<IItem, DroneType>();

        /// <summary>
        /// EnqueuedDrones holds every ID queued since the last DronesReturn, so the same drone is
        /// never queued twice, even after it has been dequeued.
        /// </summary>
        private Queue<long> DronesToLaunch = new Queue<long>();
        private HashSet<long> EnqueuedDrones = new HashSet<long>();

        public DroneController(LogController logController, FrameActionScheduler frameActionScheduler)
        {
            LogController = logController;
            FrameActionScheduler = frameActionScheduler;
            FrameActionScheduler.OnFrameAction += OnFrame;
     
        }

        public override void OnFrame()
        {
            var me = new Me();

            if (!me.IsValid) return;

            try
            {
                var myShip = new MyShip();
                DronesInBay.Clear();
                foreach (var drone in myShip.GetDrones())
                {
                    switch (drone.GroupID)
                    {
                        case 100:
                            DronesInBay.Add(drone, DroneType.Combat);
                            break;
                        case 544:
                            DronesInBay.Add(drone, DroneType.EWAR);
                            break;
                        case 555:
                            DronesInBay.Add(drone, DroneType.EWAR);
                            break;
                        case 101:
                            DronesInBay.Add(drone, DroneType.Mining);
                            break;
                        case 1159:
                            DronesInBay.Add(drone, DroneType.Salvage);
                            break;
                    }

                }

                // Only one drone is dequeued per frame, so launching five drones takes five
                // frames. A queued ID no longer found in the bay is dropped without a retry.
                if (DronesToLaunch.Count > 0)
                {
                    var droneIdToLaunch = DronesToLaunch.Dequeue();

                    var drone = myShip.GetDrones().Where(d => d.ID == droneIdToLaunch).FirstOrDefault();

                    if (drone != null && drone.IsValid)
                    {

                        drone.LaunchForSelf();
                    }
                }
            }
            catch (Exception e) {
                InnerSpace.Echo(e.ToString());
            }

        }

        public void DronesLaunch(List<long> droneIds)
        {
            if (DronesDeployed) return;

            foreach (var drone in droneIds)
            {
                if (EnqueuedDrones.Add(drone))
                {
                    DronesToLaunch.Enqueue(drone);
                }
            }
            // Set even if every ID was a duplicate, which blocks further launch requests until
            // DronesReturn.
            DronesDeployed = true;

        }

        public void DronesEngage()
        {

            if (!DronesDeployed) return;

            var me = new Me();

            var activeDrones = me.GetActiveDrones();

            if (activeDrones == null) return;

            // The engage command is sent only when at least one active drone lacks a valid target,
            // so drones already attacking are not re-ordered every frame.
            bool Engage = activeDrones.Any(d => d.Target.IsValid == false);
            if (Engage)
            {
                new EVE.ISXEVE.EVE().Execute(ExecuteCommand.CmdDronesEngage);
                LogController.LogInfo("Drones engaging target");
            }

        }


        public void DronesReturn()
        {
            if (!DronesDeployed) return;

            new EVE.ISXEVE.EVE().Execute(ExecuteCommand.CmdDronesReturnToBay);
            LogController.LogInfo("Drones returning");

            DronesDeployed = false;
            DronesToLaunch.Clear();
            EnqueuedDrones.Clear();
        }
    }
}
