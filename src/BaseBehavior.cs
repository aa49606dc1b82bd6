/*
 * The base of every behavior: the name that the log shows for it, and its per-frame step, which
 * does nothing unless the behavior overrides it.
 */
namespace EVElution.Behaviors
{
    public class BaseBehavior
    {
        public string FriendlyName { get; protected set; }

        public virtual void OnFrame()
        {
        }
    }
}
