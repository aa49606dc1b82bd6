/*
 * A module fitted to the ship, found by ModuleController: the slot that the live module is looked
 * up by, what it is, how far it reaches, and the entity it was last fired at.
 */
using EVElution.Controllers;

namespace EVElution.Models
{
    public class Module
    {
        public ModuleSlot ModuleSlot { get; set; }
        public ModuleType ModuleType { get; set; }
        public double EngagementRange { get; set; }
        public long EngagedEntity { get; set; }
    }
}
