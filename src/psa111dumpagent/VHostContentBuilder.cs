/*
 * Passes the agent to the base content builder and adds nothing else.
 */
using psadumpagent;

namespace psa111dumpagent
{
    public abstract class VHostContentBuilder : psa9dumpagent.VHostContentBuilder
    {
        public VHostContentBuilder(PsaDumpagent dumpAgent) : base(dumpAgent)
        {
        }
    }
}
