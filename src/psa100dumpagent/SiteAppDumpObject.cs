/*
 * Passes agent and webspace through to the base application dumper unchanged.
 */
using psa9dumpagent;
using psadumpschema;

namespace psa100dumpagent
{
    public class SiteAppDumpObject : psa9dumpagent.SiteAppDumpObject
    {
        public SiteAppDumpObject(Psa9DumpAgent dumpAgent, Site webspace) : base(dumpAgent, webspace)
        {
        }
    }
}
