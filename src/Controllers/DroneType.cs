/*
 * The kinds of drone that the program tells apart.
 */
namespace EVElution.Controllers
{
    public enum DroneType
    {
        Combat,
        EWAR,
        Mining,
        Salvage
    }
}
