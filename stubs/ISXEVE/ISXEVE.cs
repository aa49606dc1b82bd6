/*
 * Stand-in for ISXEVE, the game's scripting extension: the objects through which the program
 * reads and commands the game, answering from World.Current and printing a line for each command.
 */
using EVE.ISXEVE.Enums;
using EVE.ISXEVE.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace EVE.ISXEVE.Enums
{
    public enum CategoryType { Celestial, Entity, Ship, Station, Structure }
}

namespace EVE.ISXEVE.Interfaces
{
    /// <summary>An item in a hangar or bay; here, a drone in the drone bay.</summary>
    public interface IItem
    {
        long ID { get; }
        int GroupID { get; }
        bool IsValid { get; }
        void LaunchForSelf();
    }
}

namespace EVE.ISXEVE
{
    public enum ExecuteCommand { CmdDronesEngage, CmdDronesReturnToBay, CmdStopShip }

    public class Me
    {
        public bool IsValid => World.Current != null;
        public bool InSpace => World.Current.InSpace;
        public Entity ActiveTarget => new Entity(World.Current.ActiveTarget);
        public Entity ToEntity => new Entity(World.Current.Me);
        public List<Drone> GetActiveDrones() => World.Current.Drones.Where(d => d.InSpace).ToList();
    }

    public class MyShip
    {
        public double Armor => World.Current.Armor;
        public double MaxArmor => World.Current.MaxArmor;
        public double Shield => World.Current.Shield;
        public double MaxShield => World.Current.MaxShield;

        public ShipModule Module(string slot) =>
            World.Current.Modules.FirstOrDefault(m => m.Slot == slot) ?? new ShipModule { Slot = slot };

        public List<IItem> GetDrones() => World.Current.Drones.Where(d => !d.InSpace).Cast<IItem>().ToList();
    }

    public class ShipModule
    {
        [XmlAttribute] public string Slot;
        [XmlAttribute] public int GroupID;
        [XmlAttribute] public bool IsOnline, IsActive, IsDeactivating;
        [XmlAttribute] public double OptimalRange, ArmorHPRepaired, ShieldBonus;
        [XmlAttribute] public long Target;

        public bool IsValid => World.Current.Modules.Contains(this);

        public void Activate() => Activate(0);

        /// <summary>
        /// Unlike the game, where an offline module cannot be activated, this stub sets IsActive at
        /// once whatever IsOnline holds.
        /// </summary>
        public void Activate(long targetId)
        {
            IsActive = true;
            Target = targetId;
            World.Say(Slot + " activated" + (targetId == 0 ? "" : " on " + new Entity(targetId).Name));
        }

        public void Deactivate()
        {
            IsActive = false;
            World.Say(Slot + " deactivated");
        }
    }

    public class Drone : IItem
    {
        [XmlAttribute] public long ID { get; set; }
        [XmlAttribute] public int GroupID { get; set; }
        [XmlAttribute] public bool InSpace;
        [XmlAttribute] public long TargetID;

        public bool IsValid => World.Current.Drones.Contains(this);
        public Entity Target => new Entity(TargetID);

        public void LaunchForSelf()
        {
            InSpace = true;
            TargetID = 0;
            World.Say("drone " + ID + " launched");
        }
    }

    public class Entity
    {
        private readonly EntityData data;

        public Entity(long id) : this(World.Find(id)) { }

        internal Entity(EntityData data) => this.data = data;

        public bool IsValid => data != null;
        public long ID => data?.ID ?? 0;
        public string Name => data?.Name;
        public double Distance => data?.Distance ?? 0;
        public CategoryType CategoryType => data?.Category ?? default(CategoryType);
        public int GroupID => data?.GroupID ?? 0;
        public int Mode => data?.Mode ?? 0;
        public bool BeingTargeted => data?.BeingTargeted ?? false;
        public bool IsLockedTarget => data?.IsLockedTarget ?? false;
        public bool IsWreckEmpty => data?.Empty ?? false;

        /// <summary>
        /// Unlike the game, where a lock takes time and is limited by lock range and by how many
        /// targets the ship can hold, this stub checks none of that: it marks the lock pending, and
        /// World.PlayFrame completes it at the start of the next frame.
        /// </summary>
        public void LockTarget()
        {
            data.BeingTargeted = true;
            World.Say("locking " + Name);
        }

        public void MakeActiveTarget()
        {
            World.Current.ActiveTarget = ID;
            World.Say("active target " + Name);
        }

        public void Open()
        {
            World.Current.OpenContainer = data;
            World.Say("opened " + Name);
        }

        public void Approach() => Move(1, "approach");
        public void KeepAtRange(int distance) => Move(1, "keep at range " + distance + " from");
        public void Orbit(int distance) => Move(4, "orbit at " + distance);
        public void WarpTo() => Move(3, "warp to");
        public void WarpToAndDock() => Move(3, "warp to and dock at");
        public void AlignTo() => Move(0, "align to");

        private void Move(int mode, string command)
        {
            World.Current.Me.Mode = mode;
            World.Say(command + " " + Name);
        }
    }

    public class EVE
    {
        public List<Entity> QueryEntities() => World.Current.Entities.Select(e => new Entity(e)).ToList();

        public List<Pilot> GetLocalPilots() => World.Current.Pilots;

        public void Execute(ExecuteCommand command)
        {
            var world = World.Current;
            foreach (var drone in world.Drones.Where(d => d.InSpace))
            {
                if (command == ExecuteCommand.CmdDronesEngage) drone.TargetID = world.ActiveTarget;
                // Here drones are back in the bay at once, unlike the game, where they first fly
                // back.
                if (command == ExecuteCommand.CmdDronesReturnToBay) drone.InSpace = false;
            }
            if (command == ExecuteCommand.CmdStopShip) world.Me.Mode = 2;
            World.Say(command.ToString());
        }
    }

    public class EVEWindow
    {
        public static EVEWindow GetInventoryWindow() => new EVEWindow();

        public void LootAll()
        {
            var container = World.Current.OpenContainer;
            if (container == null) return;
            container.Empty = true;
            World.Say("looted " + container.Name);
        }

        public void Close()
        {
            World.Current.OpenContainer = null;
            World.Say("inventory closed");
        }
    }

    public class Pilot
    {
        [XmlAttribute] public string Name;
        public Standing Standing = new Standing();
    }

    public class Standing
    {
        [XmlAttribute] public double AllianceToAlliance, AllianceToCorp, AllianceToPilot,
            CorpToAlliance, CorpToCorp, CorpToPilot, MeToAlliance, MeToCorp, MeToPilot;
    }
}
