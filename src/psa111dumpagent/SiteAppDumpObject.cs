/*
 * Derives from psa100dumpagent's application dumper, passing agent and webspace through unchanged.
 */
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent
{
    public class SiteAppDumpObject : psa100dumpagent.SiteAppDumpObject
    {
        public SiteAppDumpObject(Psa9DumpAgent dumpAgent, Site webspace) : base(dumpAgent, webspace)
        {
        }
    }
}
