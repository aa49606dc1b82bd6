namespace EVElution.Models.Entities.NPC
{
    /// <summary>An enemy NPC on grid; behaviors look the entity up again by its ID.</summary>
    public class EnemyNPC
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public double Distance { get; set; }
    }
}
