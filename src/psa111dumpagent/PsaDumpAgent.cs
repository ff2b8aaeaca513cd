/*
 * Passes environment and file name creator to the base agent and adds nothing else.
 */
using psadumpagent;
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent
{
    public abstract class PsaDumpAgent : Psa9DumpAgent
    {
        public PsaDumpAgent(DumpEnv dumpEnv, FileNameStructureCreator fsCreator) : base(dumpEnv, fsCreator)
        {
        }
    }
}
