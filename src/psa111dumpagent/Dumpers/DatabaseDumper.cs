/*
 * Passes the agent to the base database dumper and adds nothing else.
 */
using psa9dumpagent;

namespace psa111dumpagent.Dumpers
{
    public abstract class DatabaseDumper : psa9dumpagent.Dumpers.DatabaseDumper
    {
        public DatabaseDumper(Psa9DumpAgent dumpAgent) : base(dumpAgent)
        {
        }
    }
}
