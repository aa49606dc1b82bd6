/*
 * The movement states an entity can be in, from aligned to orbiting.
 */
namespace EVElution.Controllers
{
    public enum EntityMode
    {
        Aligned,
        Approaching,
        Stopped,
        Warping,
        Orbiting
    }
}
