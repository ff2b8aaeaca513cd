/*
 * Makes a dump run use this namespace's PsaDumpAgent when the environment creates its agent.
 */
using psadumpagent;

namespace psa120dumpagent
{
    public class PsaDumpEnv : psa111dumpagent.PsaDumpEnv
    {
        public PsaDumpEnv(DumpParams _params) : 
            base(_params) 
        {
        }
        
        protected override PsaDumpagent getPsaDumpagent(psadumpschema.FileNameStructureCreator fsCreator)
        {
            return new PsaDumpAgent(this, fsCreator);
        }
    }
}
