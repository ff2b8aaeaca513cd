/*
 * Passes the parameters to DumpEnv; subclasses still supply the agent.
 */
using psadumpagent;

namespace psa111dumpagent
{
    public abstract class PsaDumpEnv : DumpEnv
    {
        public PsaDumpEnv(DumpParams _params) : base(_params)
        {
        }
    }
}
