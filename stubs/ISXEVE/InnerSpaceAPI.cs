/*
 * Stand-in for Inner Space's .NET API: the console that InnerSpace.Echo writes to, and the
 * LavishScript events, of which the host raises OnFrame once per game frame.
 */
using System;
using System.Collections.Generic;

namespace InnerSpaceAPI
{
    public static class InnerSpace
    {
        public static void Echo(string text) => Console.WriteLine(text);
    }
}

namespace LavishScriptAPI
{
    public static class LavishScript
    {
        public static class Events
        {
            private static readonly Dictionary<string, EventHandler> Targets = new Dictionary<string, EventHandler>();

            public static void AttachEventTarget(string name, EventHandler handler)
            {
                Targets.TryGetValue(name, out var handlers);
                Targets[name] = handlers + handler;
            }

            public static void Raise(string name)
            {
                if (Targets.TryGetValue(name, out var handlers)) handlers(null, EventArgs.Empty);
            }

            public static void DetachAll() => Targets.Clear();
        }
    }
}
