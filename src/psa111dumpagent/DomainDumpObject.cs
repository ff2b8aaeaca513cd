/*
 * Passes both domain-object constructors through unchanged: one for a webspace, which is its own
 * webspace, and one for a site within a webspace.
 */
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent
{
    public abstract class DomainDumpObject : PSADomainObject
    {
        public DomainDumpObject(Psa9DumpAgent dumpAgent, object owner, psadumpschema.Domain domain) : base(dumpAgent, owner, domain)
        {
        }

        public DomainDumpObject(Psa9DumpAgent dumpAgent, object owner, Site site, psadumpschema.Domain webspace)
            : base(dumpAgent, owner, site, webspace)
        {
        }
    }
}
