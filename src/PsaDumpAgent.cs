/*
 * Top-level agent for dump format "12.0". It overrides the base factory methods, so the inherited
 * dump flow builds this namespace's server, domain, reseller and site dump objects, its dumpers
 * factory and its vhost content builder.
 */
using System.Collections.Generic;
using Zalnotor.PsaFactory;
using psadumpagent;
using psadumpschema;
using psabackupcommon;
using psa9dumpagent;
using psa100dumpagent;

namespace psa120dumpagent
{
    public class PsaDumpAgent : psa111dumpagent.PsaDumpAgent
    {
        public PsaDumpAgent(DumpEnv dumpEnv, FileNameStructureCreator fsCreator) : base(dumpEnv, fsCreator) {}

        public override string getDumpVersion()
        {
            return "12.0";
        }

        public override psa9dumpagent.VHostContentBuilder CreateVHostContentBuilder()
        {
            return new VHostContentBuilder(this);
        }

        protected override psa9dumpagent.ServerDumpObject getServerDumpObject(Admin admin, Server server)
        {
            return new ServerDumpObject(this, admin, server);
        }

        protected override psa9dumpagent.Dumpers.DumpersFactory getDumpersFactory()
        {
            // This factory type is the one DomainDumpObject casts to when it needs a
            // WordpressDumper.
            return new Dumpers.DumpersFactory(this);
        }

        protected override psa9dumpagent.PSADomainObject getPSADomainObject(object owner, psadumpschema.Domain domain)
        {
            return new DomainDumpObject(this, owner, domain);
        }

        protected override psa9dumpagent.PSAResellerObject getPSAResellerObject(object owner, Reseller reseller, List<string> clients, List<string> domains)
        {
            // The list arguments are copied to arrays because the reseller object's constructor
            // takes arrays.
            return new PSAResellerObject(this, owner, reseller, clients.ToArray(), domains.ToArray());
        }

        public override psa100dumpagent.SiteDumpObject CreateSiteDumpObject(Psa9DumpAgent dumpAgent, object owner, Site site, psadumpschema.Domain webspace, psa100dumpagent.SiteAppDumpObject webspaceSiteApps)
        {
            return new SiteDumpObject(this, owner, site, webspace, webspaceSiteApps);
        }
    }
}
