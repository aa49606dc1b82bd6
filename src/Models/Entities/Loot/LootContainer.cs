namespace EVElution.Models.Entities.Loot
{
    /// <summary>A cargo container or wreck on grid; behaviors look the entity up again by its ID.</summary>
    public class LootContainer
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public double Distance { get; set; }
    }
}
