using System;
using System.Linq;
using psadumpagent;

namespace psa120dumpagent
{
    /// <summary>
    /// Start in place of the panel's backup manager: makes the 12.0 env from the command line and
    /// runs its dump.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string[] positional = args.Where(arg => !arg.StartsWith("--")).ToArray();
            if (positional.Length != 3)
            {
                Console.Error.WriteLine("usage: psa120dumpagent <connection string> <dump directory> <vhosts directory> [--migration] [--deferred]");
                return 2;
            }
            var dumpParams = new DumpParams(positional[0], positional[1], positional[2])
            {
                MigrationMode = args.Contains("--migration"),
                m_deferredContentMode = args.Contains("--deferred")
            };
            var env = new PsaDumpEnv(dumpParams);
            env.dump();
            foreach (string warning in env.Warnings)
            {
                Console.WriteLine("warning: " + warning);
            }
            return 0;
        }
    }
}
