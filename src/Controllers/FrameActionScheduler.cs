/*
 * Raises OnFrameAction once on every frame of the host, to which it attaches itself when created.
 * Its subscribers run in the order they subscribed.
 */
using LavishScriptAPI;
using System;

namespace EVElution.Controllers
{
    public class FrameActionScheduler
    {
        public event Action OnFrameAction;

        public FrameActionScheduler()
        {
            LavishScript.Events.AttachEventTarget("OnFrame", (sender, args) => OnFrameAction?.Invoke());
        }
    }
}
