/*
 * Checks every pilot in local on each frame while the player is valid and in space. For each pilot
 * whose standing falls below the MinimumStanding setting, it sounds an alarm and logs a warning.
 * It subscribes itself to FrameActionScheduler.OnFrameAction in its constructor, so it is called
 * whenever the scheduler raises that event.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Enums;
using EVElution.Controllers;

namespace EVElution.Behaviors
{
    public class SafetyBehavior : BaseBehavior
    {
        private FrameActionScheduler FrameActionScheduler { get; set; }
        private AudioController AudioController { get; set; }
        private LogController LogController { get; set; }

        public SafetyBehavior(FrameActionScheduler frameActionScheduler, AudioController audioController, LogController logController)
        {
            FrameActionScheduler = frameActionScheduler;
            AudioController = audioController;
            LogController = logController;
            FrameActionScheduler.OnFrameAction += OnFrame;
        }

        public override void OnFrame()
        {
            var me = new Me();

            if (me.IsValid && me.InSpace)
            {
                var eve = new EVE.ISXEVE.EVE();
                var localPilots = eve.GetLocalPilots();


                // A null pilot list is skipped. The alarm and warning repeat on every frame for as
                // long as a flagged pilot stays in local.
                if (localPilots != null)
                {

                    foreach (var localPilot in localPilots)
                    {
                        var standing = localPilot.Standing;

                        if (CheckStanding(standing, localPilot))
                        {
                            AudioController.PlayAlarmSound();
                            LogController.LogWarning(localPilot.Name + " in local has a bad standing!");

                        }

                    }

                }
                
            }
        }

        private bool CheckStanding(Standing standing, Pilot localPilot)
        {
            // Returns true when any one of the nine alliance, corp and personal standings is
            // strictly below the minimum. Example: with a minimum of 0, a single MeToPilot of -5
            // flags the pilot even when every other standing is positive.
            var hasBadStanding = false;
            int minimumStanding = Properties.Settings.Default.MinimumStanding;

            if (standing.AllianceToAlliance < minimumStanding ||
                    standing.AllianceToCorp < minimumStanding ||
                    standing.AllianceToPilot < minimumStanding ||
                    standing.CorpToAlliance < minimumStanding ||
                    standing.CorpToCorp < minimumStanding ||
                    standing.CorpToPilot < minimumStanding ||
                    standing.MeToAlliance < minimumStanding ||
                    standing.MeToCorp < minimumStanding ||
                    standing.MeToPilot < minimumStanding
                )
            {
                hasBadStanding = true;
            }


            return hasBadStanding;
        }
    }
}
