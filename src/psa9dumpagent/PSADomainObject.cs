/*
 * Fills a schema domain in a fixed order: preferences, then hosting if a hosting row exists, then
 * mail, databases, format-specific extras and, last, embedded data. A webspace is built with
 * itself as its webspace. While dumping its hosting, it creates and dumps a domain object for each
 * site whose webspace_id points at it, and passes its application dumper along so the sites reuse
 * it. Subclasses plug in through the protected virtual hooks; dumpers come from the agent's
 * factory.
 */
using System.Collections.Generic;
using System.IO;
using psadumpagent;
using psadumpschema;
using psadumpschema.Types;

namespace psa9dumpagent
{
    /// <summary>
    /// Dumps a webspace, or a site of a webspace: hosting, mail, databases and embedded data.
    /// </summary>
    public abstract class PSADomainObject : DumpObject
    {
        protected psadumpschema.Domain m_webspace;
        private SiteAppDumpObject m_siteApps;

        public PSADomainObject(Psa9DumpAgent dumpAgent, object owner, psadumpschema.Domain domain)
            : this(dumpAgent, owner, domain, domain)
        {
        }

        public PSADomainObject(Psa9DumpAgent dumpAgent, object owner, Site site, psadumpschema.Domain webspace)
            : base(dumpAgent)
        {
            Domain = site;
            m_webspace = webspace;
        }

        public Site Domain { get; }

        public void dump()
        {
            Domain.preferences = new Preferences();
            using (PSASQLRecordSet rs = Db.query("SELECT dom_id FROM hosting WHERE dom_id = ?", Domain.id))
            {
                // With no hosting row, phosting stays unset and neither applications nor sites are
                // dumped.
                if (rs.next())
                    dumpPhosting();
            }
            Domain.mailsystem = new Mailsystem();
            dumpMailSystem(Domain.mailsystem);
            Domain.databases = DumpAgent.DumpersFactory.DatabaseDumper.DumpDatabases(Domain);
            dumpDomainExtra();
            getAndEmbedData(Domain);
        }

        protected virtual void dumpPhosting()
        {
            var phosting = Domain.phosting = new DomainPhosting { preferences = new PhostingPreferences(), content = new List<Cid>() };
            using (PSASQLRecordSet rs = Db.query(
                "SELECT errdocs, login, password, password_type FROM hosting INNER JOIN sys_users ON sys_users.id = hosting.sys_user_id WHERE dom_id = ?",
                Domain.id))
            {
                if (rs.next())
                {
                    phosting.errdocs = new CBoolean(rs["errdocs"]);
                    // password_type must name a PasswordType member; otherwise Enum.Parse throws
                    // and the whole domain dump fails.
                    phosting.preferences.sysuser = new SysUser
                    {
                        name = rs["login"],
                        password = new Password { type = System.Enum.Parse<PasswordType>(rs["password_type"]), Value = rs["password"] }
                    };
                }
            }
            // The vhost directory is the configured root joined with the domain name; for example,
            // root /vhosts and example.com give /vhosts/example.com.
            DumpAgent.CreateVHostContentBuilder().AddDomainVhost(Domain, phosting, Path.Combine(DumpEnv.Params.VhostsDirectory, Domain.name));

            // Created once per domain object; the site dumper's override returns the webspace's
            // instance instead.
            m_siteApps ??= createSiteAppDumpObject();
            phosting.applications = new Applications { sappInstalled = m_siteApps.dumpApplications(Domain) };

            // Only the webspace goes on to dump sites. For a site, Domain is a new Site rather
            // than its webspace, so this returns and the recursion goes no deeper.
            if (Domain != m_webspace)
                return;
            var sites = new List<Site>();
            using (PSASQLRecordSet rs = Db.query("SELECT id, name FROM domains WHERE webspace_id = ?", Domain.id))
            {
                while (rs.next())
                {
                    var site = new Site { id = rs["id"], name = rs["name"], ascName = rs["name"] };
                    // The cast requires createSiteAppDumpObject to have returned a
                    // psa100dumpagent.SiteAppDumpObject. An exception from a site is not caught
                    // here and ends the webspace's dump.
                    DumpAgent.CreateSiteDumpObject(DumpAgent, m_webspace, site, m_webspace, (psa100dumpagent.SiteAppDumpObject)m_siteApps).dump();
                    sites.Add(site);
                }
            }
            phosting.sites = new Sites { site = sites.ToArray() };
        }

        protected abstract SiteAppDumpObject createSiteAppDumpObject();

        protected virtual void dumpMailSystem(Mailsystem mailSystem)
        {
            mailSystem.mailuser = DumpAgent.DumpersFactory.CreateMailDumper(Domain).dump(mailSystem);
            foreach (MailUser user in mailSystem.mailuser)
            {
                dumpMailUserReference(user);
            }
        }

        protected virtual void dumpMailUserReference(MailUser mailuser)
        {
        }

        protected virtual void dumpDomainExtra()
        {
        }
    }
}
