/*
 * Derives from psa100dumpagent's site dumper and passes everything through, including the
 * webspace's shared application dumper that the site reuses.
 */
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent
{
    public abstract class SiteDumpObject : psa100dumpagent.SiteDumpObject
    {
        public SiteDumpObject(Psa9DumpAgent dumpAgent, object owner, Site site, psadumpschema.Domain webspace,
            psa100dumpagent.SiteAppDumpObject webspaceSiteApps)
            : base(dumpAgent, owner, site, webspace, webspaceSiteApps)
        {
        }
    }
}
