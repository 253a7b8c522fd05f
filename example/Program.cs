// The host's part, in short: loads the plug-in as Grasshopper does, then lists what it offers or
// solves a definition file (see README.md for the format).
using System;
using System.IO;

namespace Jellyfish.Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var plugin = Plugin.Load();
            if (args.Length == 0)
            {
                plugin.List(Console.Out);
                return 0;
            }
            var definition = new Definition(plugin, Console.Out);
            return definition.Run(File.ReadAllText(args[0])) ? 0 : 1;
        }
    }
}
