/*
 * Stand-in for the Inner Space host, its part and no more: InnerSpace.exe <program.exe> <world.xml>
 * <frames> starts the program in an application domain of its own, configured by the program's
 * .exe.config, on the given world, calls its Main, then plays the frames, raising OnFrame on each.
 */
using EVE.ISXEVE;
using System;
using System.IO;

namespace InnerSpace
{
    public static class Host
    {
        public static void Main(string[] args)
        {
            var program = Path.GetFullPath(args[0]);
            var domain = AppDomain.CreateDomain(Path.GetFileNameWithoutExtension(program), null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = program + ".config" });
            domain.SetData("program", program);
            domain.SetData("world", Path.GetFullPath(args[1]));
            domain.SetData("frames", int.Parse(args[2]));
            domain.DoCallBack(Run);
        }

        private static void Run()
        {
            var domain = AppDomain.CurrentDomain;
            World.Load((string)domain.GetData("world"));
            domain.ExecuteAssembly((string)domain.GetData("program"));
            var frames = (int)domain.GetData("frames");
            for (int frame = 1; frame <= frames; frame++)
            {
                World.PlayFrame(frame);
            }
        }
    }
}
