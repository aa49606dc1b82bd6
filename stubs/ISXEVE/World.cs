/*
 * Stand-in for the game client: the game world that ISXEVE's objects read and command, held in
 * memory and read from an XML world file. It does not simulate the game; it changes only when
 * the program gives a command, and when a frame completes the pending target locks.
 */
using LavishScriptAPI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace EVE.ISXEVE
{
    public class World
    {
        public static World Current;

        [XmlAttribute] public bool InSpace;
        [XmlAttribute] public double Armor, MaxArmor, Shield, MaxShield;
        public EntityData Me = new EntityData { Name = "Me", Mode = 2 };
        [XmlElement("Module")] public List<ShipModule> Modules = new List<ShipModule>();
        [XmlElement("Drone")] public List<Drone> Drones = new List<Drone>();
        [XmlElement("Entity")] public List<EntityData> Entities = new List<EntityData>();
        [XmlElement("Pilot")] public List<Pilot> Pilots = new List<Pilot>();
        [XmlIgnore] public long ActiveTarget;
        [XmlIgnore] public EntityData OpenContainer;

        public static void Load(string path)
        {
            using (var file = File.OpenRead(path))
            {
                Start((World)new XmlSerializer(typeof(World)).Deserialize(file));
            }
        }

        /// <summary>A new world is a new session: nothing stays attached to the old one.</summary>
        public static void Start(World world)
        {
            Current = world;
            LavishScript.Events.DetachAll();
        }

        public static void PlayFrame(int number)
        {
            foreach (var entity in Current.Entities.Where(e => e.BeingTargeted))
            {
                entity.BeingTargeted = false;
                entity.IsLockedTarget = true;
            }
            Console.WriteLine("--- frame " + number);
            LavishScript.Events.Raise("OnFrame");
        }

        internal static EntityData Find(long id) => Current.Entities.FirstOrDefault(e => e.ID == id);

        internal static void Say(string line) => Console.WriteLine("[world] " + line);
    }

    public class EntityData
    {
        [XmlAttribute] public long ID;
        [XmlAttribute] public string Name;
        [XmlAttribute] public Enums.CategoryType Category;
        [XmlAttribute] public int GroupID, Mode;
        [XmlAttribute] public double Distance;
        [XmlAttribute] public bool Empty, BeingTargeted, IsLockedTarget;
    }
}
