/*
 * Kinds of fitted module that a Module records, such as weapons, armor and shield modules,
 * salvagers and tractor beams.
 */
namespace EVElution.Controllers
{
    public enum ModuleType
    {
        EnergyTurret,
        ProjectileTurret,
        HybridTurret,
        MissleLauncher,
        PrecursorWeapon,
        ArmorHardener,
        ArmorRepairer,
        Bastion,
        ShieldExtender,
        ShieldHardener,
        Afterburner,
        Salvager,
        TractorBeam
    }
}
