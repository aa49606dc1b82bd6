/*
 * Wraps ship movement commands for the other behaviors. Each command first reads the ship's own
 * current mode through GetEntityMode. It issues the order, with a log line, only when the ship is
 * not already in that mode, so behaviors can call these methods every frame without re-sending the
 * same command.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Enums;
using EVElution.Controllers;
using System;

namespace EVElution.Behaviors
{
    public class MovementBehavior: BaseBehavior
    {
        private LogController LogController { get; set; }

        public MovementBehavior(LogController logController)
        {
            LogController = logController;
        }

        public void Approach(Entity entity)
        {

            var me = new Me();
            var currentMode = GetEntityMode(me.ToEntity);


            // The check is on the ship's mode, not on the entity, so while approaching one entity
            // a call to approach another is ignored.
            if (currentMode != EntityMode.Approaching)
            {
                entity.Approach();
                LogController.LogInfo("Approaching " + entity.Name);

            }

        }

        public void Orbit(Entity entity, int distance)
        {
            var me = new Me();

            var currentMode = GetEntityMode(me.ToEntity);

            if (currentMode != EntityMode.Orbiting)
            {
                entity.Orbit(distance);
                LogController.LogInfo("Orbiting " + entity.Name);


            }

        }



        public void Warp(Entity entity)
        {
            var me = new Me();

            var currentMode = GetEntityMode(me.ToEntity);


            // Stations and structures get warp-and-dock; every other category gets a plain warp.
            if (currentMode != EntityMode.Warping)
            {
                if (entity.CategoryType == CategoryType.Station || entity.CategoryType == CategoryType.Structure)
                {

                    entity.WarpToAndDock();
                }
                else
                {
                    entity.WarpTo();
                }

                LogController.LogInfo("Warping to " + entity.Name);
            }

        }

        public void EngageTarget(Entity target)
        {
            var me = new Me();

            var currentMode = GetEntityMode(me.ToEntity);

            // Engages only from stopped, approaching or aligned, so an orbit or warp already under
            // way is not replaced.
            if (currentMode == EntityMode.Stopped || currentMode == EntityMode.Approaching || currentMode == EntityMode.Aligned)
            {

                // EngagementMode 0 keeps the target at EngagementRange and 1 orbits at that range;
                // any other value issues no command.
                var distance = Convert.ToInt32(Properties.Settings.Default.EngagementRange);

                switch (Properties.Settings.Default.EngagementMode)
                {
                    case 0:
                        target.KeepAtRange(distance);
                        LogController.LogInfo("Keeping " + target.Name + " at range");
                        break;
                    case 1:
                        target.Orbit(distance);
                        LogController.LogInfo("Orbiting " + target.Name);
                        break;
                }

            }
        }

        public void Stop()
        {
            var me = new Me();
            var currentMode = GetEntityMode(me.ToEntity);

            // Stop goes through a client command rather than an entity, and is sent only when the
            // ship is not already stopped.
            if (currentMode != EntityMode.Stopped)
            {
                new EVE.ISXEVE.EVE().Execute(ExecuteCommand.CmdStopShip);
                LogController.LogInfo("Stopping Ship");
            }
        }

        public void AlignTo(Entity entity)
        {

            var me = new Me();
            if (GetEntityMode(me.ToEntity) != EntityMode.Aligned)
            {
                entity.AlignTo();
                LogController.LogInfo("Aligning to " + entity.Name);
            }

        }


        public EntityMode GetEntityMode(Entity entity)
        {
            // Maps the raw Mode number to EntityMode as listed; any other number throws, and the
            // exception reaches whichever movement method asked.
            switch (entity.Mode)
            {

                case 0:
                    return EntityMode.Aligned;
                    
                case 1:
                    return EntityMode.Approaching;
                case 2:
                    return EntityMode.Stopped;
  
                case 3:
                    return EntityMode.Warping;

                case 4:
                    return EntityMode.Orbiting;

                default:
                    throw new Exception("EntityMode was invalid");
            }




        }
    }
}
