/*
 * Passes the agent to the base dumpers factory and adds nothing else.
 */
using psa9dumpagent;

namespace psa111dumpagent.Dumpers
{
    public abstract class DumpersFactory : psa9dumpagent.Dumpers.DumpersFactory
    {
        public DumpersFactory(Psa9DumpAgent dumpAgent) : base(dumpAgent)
        {
        }
    }
}
