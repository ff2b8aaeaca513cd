/*
 * Dumps one site of a webspace with the base domain logic, but returns the webspace's application
 * dumper instead of creating one, so a webspace and all its sites share one instance. After the
 * base hosting dump, it asks the subclass for dynamic IP security and stores it on the site's
 * phosting.
 */
using psa9dumpagent;
using psadumpschema;
using psadumpschema.Types;

namespace psa100dumpagent
{
    /// <summary>
    /// Dumps a site of a webspace, its applications through those of the webspace.
    /// </summary>
    public abstract class SiteDumpObject : PSADomainObject
    {
        private readonly SiteAppDumpObject m_webspaceSiteApps;

        public SiteDumpObject(Psa9DumpAgent dumpAgent, object owner, Site site, psadumpschema.Domain webspace, SiteAppDumpObject webspaceSiteApps)
            : base(dumpAgent, owner, site, webspace)
        {
            m_webspaceSiteApps = webspaceSiteApps;
        }

        protected override psa9dumpagent.SiteAppDumpObject createSiteAppDumpObject()
        {
            return m_webspaceSiteApps;
        }

        protected override void dumpPhosting()
        {
            base.dumpPhosting();
            IEmbeddedElement<DynamicIpSecurity> dynamicIpSecurity = dumpDynamicIpSecurity();
            // A null result leaves dynamicIpSecurity as the base dump set it.
            if (dynamicIpSecurity != null)
                Domain.phosting.dynamicIpSecurity = dynamicIpSecurity.Value;
        }

        protected abstract IEmbeddedElement<DynamicIpSecurity> dumpDynamicIpSecurity();
    }
}
