/*
 * Runs the whole program against an in-memory World that each test builds. A test fits modules,
 * places entities, drones and pilots, starts the program as the host would, then plays frames and
 * checks both the world's state and the lines printed. Start calls World.Start before Program.Main
 * because World.Start detaches every OnFrame handler; in the other order the new program's
 * handlers would be removed, and in this order a previous test's handlers never run. Tests run one
 * at a time because the world, the LavishScript events, the console and Settings.Default are
 * static and shared, and Dispose reloads Settings so that a changed setting does not carry over.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Enums;
using EVElution.Behaviors;
using EVElution.Controllers;
using EVElution.Models;
using EVElution.Properties;
using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EVElution.Tests
{
    /// <summary>Each test starts the program on a world built here and plays frames, as the host does.</summary>
    public class BotTests : IDisposable
    {
        /// <summary>
        /// Starts in space with full armor (5000) and full shield (1000), so the ship has no damage
        /// unless a test lowers them.
        /// </summary>
        private readonly World world = new World { InSpace = true, Armor = 5000, MaxArmor = 5000, Shield = 1000, MaxShield = 1000 };
        /// <summary>
        /// Frame number printed by World.PlayFrame; it counts on across Play calls within one test.
        /// </summary>
        private int frame;

        public void Dispose() => Settings.Default.Reload();

        /// <summary>
        /// Fitted modules start online and inactive. The group ID decides the ModuleType that
        /// ModuleController gives them; for example, 74 gives HybridTurret.
        /// </summary>
        private ShipModule Fit(string slot, int groupId, double optimalRange = 0)
        {
            var module = new ShipModule { Slot = slot, GroupID = groupId, IsOnline = true, OptimalRange = optimalRange };
            world.Modules.Add(module);
            return module;
        }

        private EntityData Put(long id, CategoryType category, int groupId, double distance)
        {
            // The name follows the ID, so entity 1 is E1, the name the tests look for in printed
            // lines such as "approach E1".
            var entity = new EntityData { ID = id, Name = "E" + id, Category = category, GroupID = groupId, Distance = distance };
            world.Entities.Add(entity);
            return entity;
        }

        private void Start()
        {
            World.Start(world);
            Program.Main();
        }

        /// <summary>Plays frames and returns what the program and the world printed.</summary>
        private string Play(int frames = 1) => Printed(() =>
        {
            for (int i = 0; i < frames; i++) World.PlayFrame(++frame);
        });

        private static string Printed(Action action)
        {
            var console = Console.Out;
            var output = new StringWriter();
            // InnerSpace.Echo and World.Say both write to Console, so redirecting Console.Out
            // captures the program's log and the world's command lines together.
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                // Restored in finally so that an exception inside action does not leave the
                // console captured for later tests.
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void Start_RunsCombatThenLootingThenSalvagingThenIdle()
        {
            // A turret with 10000 range, a salvager and one drone face an NPC at 5000, a container
            // still holding loot at 1000, and an emptied wreck at 3000.
            Fit("HiSlot0", 74, 10000);
            Fit("HiSlot1", 1122, 5000);
            world.Drones.Add(new Drone { ID = 501, GroupID = 100 });
            var npc = Put(1, CategoryType.Entity, 550, 5000);
            var container = Put(2, CategoryType.Celestial, 12, 1000);
            var wreck = Put(3, CategoryType.Celestial, 186, 3000);
            // An empty wreck goes only to Wrecks, not to LootContainers, so once the container is
            // looted the wreck is left for salvaging.
            wreck.Empty = true;
            Start();

            // Two frames are played because, as the combat test shows, no drone is out after the
            // first frame.
            Assert.Contains("[Info] Behavior: Combat", Play(2));
            Assert.True(world.Drones[0].InSpace);

            // With the NPC gone, the next frame lists no enemy, so looting is chosen and Program's
            // loop calls DronesReturn.
            world.Entities.Remove(npc);
            var log = Play();
            Assert.Contains("[Info] Behavior: Looting", log);
            Assert.Contains("Drones returning", log);
            Assert.False(world.Drones[0].InSpace);
            // At 1000 the container is near enough to be looted on that same frame.
            Assert.True(container.Empty);

            // The first of the two frames locks wreck 3 and the second fires the salvager, fitted
            // second and so at index 1, at it.
            Assert.Contains("[Info] Behavior: Salvaging", Play(2));
            Assert.Equal(3, world.Modules[1].Target);

            // Out of space, EntityController lists nothing even with the NPC back, so idle runs;
            // its name is logged once over two frames because Program logs only when the behavior
            // changes.
            world.InSpace = false;
            world.Entities.Add(npc);
            log = Play(2);
            Assert.Equal(1, log.Split('\n').Count(l => l.Contains("Behavior: Chillin'")));
            // With the drone already in the bay, no return is logged.
            Assert.DoesNotContain("Drones returning", log);
        }

        [Fact]
        public void Combat_LocksEnemiesFiresInRangeAndLaunchesCombatDronesOnePerFrame()
        {
            var weapon = Fit("HiSlot0", 55, 12000);
            var afterburner = Fit("MedSlot0", 46);
            world.Drones.Add(new Drone { ID = 501, GroupID = 100 });
            world.Drones.Add(new Drone { ID = 502, GroupID = 100 });
            // Drone 503 has a group different from the others; within these four frames only 501
            // and 502 launch, one per frame.
            world.Drones.Add(new Drone { ID = 503, GroupID = 101 });
            // far is added before near, so it is the nearest-first ordering, not list order, that
            // puts E1 first.
            var far = Put(2, CategoryType.Entity, 550, 25000);
            var near = Put(1, CategoryType.Entity, 550, 9000);
            Start();

            Play();
            // After one frame both locks are only pending; World.PlayFrame completes them at the
            // start of the next frame.
            Assert.True(far.BeingTargeted && near.BeingTargeted);
            // The weapon fires at once anyway, because E1 at 9000 is inside the turret's 12000
            // range; E1 also becomes the active target.
            Assert.Equal(1, world.ActiveTarget);
            Assert.True(weapon.IsActive);
            Assert.Equal(1, weapon.Target);
            // Mode 1 is what the stub's Approach and KeepAtRange set, so the ship moves in with
            // the afterburner on.
            Assert.Equal(1, world.Me.Mode);
            Assert.True(afterburner.IsActive);
            Assert.DoesNotContain(world.Drones, d => d.InSpace);

            // The weapon is turned off by hand, and the next frame must fire it again.
            weapon.IsActive = false;
            var log = Play();
            Assert.Contains("Drones engaging target", log);
            // Both NPCs are already locking or locked, so no new lock is requested or logged.
            Assert.DoesNotContain("Locking", log);
            Assert.True(weapon.IsActive);
            Assert.Equal(new long[] { 501 }, world.Drones.Where(d => d.InSpace).Select(d => d.ID));
            // The launched drone engages the active target, E1.
            Assert.Equal(1, world.Drones[0].TargetID);

            Play(2);
            Assert.Equal(new long[] { 501, 502 }, world.Drones.Where(d => d.InSpace).Select(d => d.ID));
            Assert.True(near.IsLockedTarget);
        }

        [Fact]
        public void Combat_ApproachesTargetBeyondWeaponRangeWithoutFiring()
        {
            // Group 509 is one of the MissleLauncher IDs; its 5000 range falls short of the NPC at
            // 9000, so the ship approaches and the launcher stays off.
            var launcher = Fit("HiSlot0", 509, 5000);
            Put(1, CategoryType.Entity, 550, 9000);
            Start();

            Assert.Contains("approach E1", Play());
            Assert.False(launcher.IsActive);
            Assert.Equal(1, world.Me.Mode);
        }

        [Fact]
        public void Defense_SwitchesModulesByMissingHitPointsOnlyWhileEnabled()
        {
            // 800 armor is missing, twice the repairer's 400. At 4800 below, only 200 are missing
            // and the repairer is turned off.
            world.Armor = 4200;
            var repairer = Fit("LoSlot0", 62);
            repairer.ArmorHPRepaired = 400;
            var hardener = Fit("LoSlot1", 328);
            var bastion = Fit("LoSlot2", 515);
            var extender = Fit("MedSlot0", 38);
            // The shield is full at 1000 of 1000, so the extender that is already running is
            // switched off on the first frame.
            extender.ShieldBonus = 300;
            extender.IsActive = true;
            Put(1, CategoryType.Entity, 550, 9000);
            Start();

            Play();
            Assert.True(repairer.IsActive);
            Assert.True(hardener.IsActive);
            Assert.False(extender.IsActive);

            world.Armor = 4800;
            Play();
            Assert.False(repairer.IsActive);
            Assert.True(bastion.IsActive);

            // This changes the shared Settings.Default, and Dispose's Reload undoes it. With
            // defense off, even 4000 missing armor does not turn the repairer on.
            Settings.Default["DefenseEnabled"] = false;
            world.Armor = 1000;
            Play();
            Assert.False(repairer.IsActive);
        }

        [Fact]
        public void Looting_LootsContainerWithinRange()
        {
            // At 1500 the container is opened, looted and closed in one frame; at 2500, as in the
            // next test, it is approached instead.
            var container = Put(1, CategoryType.Celestial, 12, 1500);
            Start();

            var log = Play();
            Assert.True(container.Empty);
            Assert.Null(world.OpenContainer);
            Assert.Contains("inventory closed", log);
        }

        [Fact]
        public void Looting_ApproachesDistantContainerWithAfterburnerOn()
        {
            var afterburner = Fit("MedSlot0", 46);
            var wreck = Put(1, CategoryType.Celestial, 186, 2500);
            Start();

            // The wreck is not empty, so it counts as a loot container and is approached with the
            // afterburner on, not looted.
            Assert.Contains("[Info] Approaching E1", Play());
            Assert.False(wreck.Empty);
            Assert.True(afterburner.IsActive);
        }

        [Fact]
        public void Salvaging_LocksWrecksThenPutsSalvagerAndTractorOnSeparateWrecks()
        {
            var salvager = Fit("HiSlot0", 1122, 5000);
            var tractor = Fit("HiSlot1", 650, 20000);
            // Wreck 2 is put first, at 8000; wreck 1 at 3000 is nearer and gets the salvager.
            Put(2, CategoryType.Celestial, 186, 8000).Empty = true;
            Put(1, CategoryType.Celestial, 186, 3000).Empty = true;
            Start();

            Play();
            Assert.True(world.Entities.All(e => e.BeingTargeted));
            // Nothing fires on the frame in which the locks are only requested.
            Assert.False(salvager.IsActive || tractor.IsActive);

            Play();
            // The salvager, with 5000 range, takes the nearer wreck 1 and the tractor, with 20000,
            // takes wreck 2. The tractor fires last, so wreck 2 ends as the active target.
            Assert.Equal(1, salvager.Target);
            Assert.Equal(2, tractor.Target);
            Assert.Equal(2, world.ActiveTarget);
        }

        [Fact]
        public void Salvaging_ServesTractorWhileSalvagerWorksOnTheOnlyWreck()
        {
            var salvager = Fit("HiSlot0", 1122, 5000);
            var tractor = Fit("HiSlot1", 650, 20000);
            // The offline tractor is left out, and because the wreck is already locked the
            // salvager fires on the first frame.
            tractor.IsOnline = false;
            var wreck = Put(1, CategoryType.Celestial, 186, 3000);
            wreck.Empty = wreck.IsLockedTarget = true;
            Start();

            Play();
            Assert.True(salvager.IsActive);

            tractor.IsOnline = true;
            Play();
            // Once online, the tractor goes onto the same wreck the salvager works on, since it is
            // the only one.
            Assert.True(tractor.IsActive);
            Assert.Equal(1, tractor.Target);
        }

        [Fact]
        public void Safety_WarnsOfEachPilotWithAnyStandingBelowMinimum()
        {
            // Friend's standings are 5 and zeros. Foe has AllianceToCorp -1, below the
            // MinimumStanding default of 0, so only Foe is warned about.
            world.Pilots.Add(new Pilot { Name = "Friend", Standing = new Standing { MeToPilot = 5, CorpToCorp = 0 } });
            world.Pilots.Add(new Pilot { Name = "Foe", Standing = new Standing { MeToPilot = 5, AllianceToCorp = -1 } });
            Start();

            var log = Play();
            Assert.Contains("[Warning] Foe in local has a bad standing!", log);
            Assert.DoesNotContain("Friend", log);
        }

        [Fact]
        public void Movement_IssuesACommandOnlyWhenTheShipIsNotAlreadyInItsMode()
        {
            // Only World.Start is called here, without Program.Main, and MovementBehavior is
            // driven directly, with no frames.
            World.Start(world);
            var movement = new MovementBehavior(new LogController());
            var npc = new Entity(Put(1, CategoryType.Entity, 550, 9000).ID);
            var station = new Entity(Put(2, CategoryType.Station, 15, 90000).ID);

            movement.Approach(npc);
            Assert.Equal(1, world.Me.Mode);
            // The ship is set to mode 4, and under the default EngagementMode, EngageTarget leaves
            // that mode unchanged.
            world.Me.Mode = 4;
            movement.EngageTarget(npc);
            Assert.Equal(4, world.Me.Mode);

            movement.Stop();
            Assert.Equal(2, world.Me.Mode);
            // With EngagementMode 1, EngageTarget moves the stopped ship (mode 2) into mode 4.
            Settings.Default["EngagementMode"] = 1;
            movement.EngageTarget(npc);
            Assert.Equal(4, world.Me.Mode);

            movement.AlignTo(station);
            Assert.Equal(0, world.Me.Mode);
            var log = Printed(() =>
            {
                // The station gets warp-and-dock. The first warp to E1 finds the ship already in
                // warp mode 3 and issues nothing; after the mode is reset to 0 it warps, which
                // gives the four expected lines.
                movement.Warp(station);
                movement.Warp(npc);
                world.Me.Mode = 0;
                movement.Warp(npc);
            });
            Assert.Equal(new[] { "[world] warp to and dock at E2", "[Info] Warping to E2", "[world] warp to E1", "[Info] Warping to E1" },
                log.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));

            // Mode 7 matches no EntityMode, and GetEntityMode throws exactly Exception, the type
            // Assert.Throws requires.
            world.Me.Mode = 7;
            Assert.Throws<Exception>(() => movement.GetEntityMode(new Me().ToEntity));
        }

        [Fact]
        public void GetWeaponModules_KeepsOnlyWeapons()
        {
            // One Module for each ModuleType, in enum order.
            var modules = Enum.GetValues(typeof(ModuleType)).Cast<ModuleType>().Select(t => new Module { ModuleType = t }).ToList();
            // The call tested needs none of the eight constructor arguments, so all are null.
            var combat = new CombatBehavior(null, null, null, null, null, null, null, null);

            // Only the five weapon kinds come back, in enum order, and a null list gives an empty
            // result instead of throwing.
            Assert.Equal(new[] { ModuleType.EnergyTurret, ModuleType.ProjectileTurret, ModuleType.HybridTurret, ModuleType.MissleLauncher, ModuleType.PrecursorWeapon },
                combat.GetWeaponModules(modules).Select(m => m.ModuleType).ToArray());
            Assert.Empty(combat.GetWeaponModules(null));
        }
    }
}
