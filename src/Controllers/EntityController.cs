/*
 * Rebuilds on every frame the entities on grid that the behaviors work on: enemy NPCs, containers
 * and wrecks that still hold loot, and every wreck for salvaging. All lists stay empty while the
 * player is not valid or not in space.
 */
using EVE.ISXEVE;
using EVE.ISXEVE.Enums;
using EVElution.Models.Entities.Loot;
using EVElution.Models.Entities.NPC;
using System.Collections.Generic;

namespace EVElution.Controllers
{
    public class EntityController
    {
        private const int CargoContainerGroup = 12;
        private const int WreckGroup = 186;

        public List<EnemyNPC> EnemyNPCs = new List<EnemyNPC>();
        public List<LootContainer> LootContainers = new List<LootContainer>();
        public List<LootContainer> Wrecks = new List<LootContainer>();

        public EntityController(FrameActionScheduler frameActionScheduler)
        {
            frameActionScheduler.OnFrameAction += OnFrame;
        }

        private void OnFrame()
        {
            EnemyNPCs.Clear();
            LootContainers.Clear();
            Wrecks.Clear();

            var me = new Me();
            if (!me.IsValid || !me.InSpace) return;

            foreach (var entity in new EVE.ISXEVE.EVE().QueryEntities())
            {
                if (entity.CategoryType == CategoryType.Entity)
                {
                    EnemyNPCs.Add(new EnemyNPC { ID = entity.ID, Name = entity.Name, Distance = entity.Distance });
                    continue;
                }

                if (entity.GroupID != CargoContainerGroup && entity.GroupID != WreckGroup) continue;

                var container = new LootContainer { ID = entity.ID, Name = entity.Name, Distance = entity.Distance };
                if (!entity.IsWreckEmpty)
                {
                    LootContainers.Add(container);
                }
                if (entity.GroupID == WreckGroup)
                {
                    Wrecks.Add(container);
                }
            }
        }
    }
}
