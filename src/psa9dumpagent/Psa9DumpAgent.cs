/*
 * Builds the whole dump tree and then serializes it. It starts with the admin and server, then
 * each reseller with its clients' logins and the names of domains owned by it or its clients, then
 * each top-level domain (webspace_id 0) as a webspace. Format-specific dump objects, dumpers and
 * content builders come from the abstract factory methods. A failing webspace is logged as a
 * warning and left out while the run goes on; failures elsewhere end the dump. The XML is written
 * only after every object has been read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using psadumpagent;
using psadumpschema;

namespace psa9dumpagent
{
    /// <summary>
    /// Dumps admin and server, resellers and webspaces, then writes the dump XML.
    /// </summary>
    public abstract class Psa9DumpAgent : PsaDumpagent
    {
        private Dumpers.DumpersFactory m_dumpersFactory;

        public Psa9DumpAgent(DumpEnv dumpEnv, FileNameStructureCreator fsCreator) : base(dumpEnv, fsCreator)
        {
        }

        /// <summary>
        /// Created on first use and cached, so all dump objects of this agent share one factory and
        /// therefore one database dumper.
        /// </summary>
        public Dumpers.DumpersFactory DumpersFactory => m_dumpersFactory ??= getDumpersFactory();

        public abstract VHostContentBuilder CreateVHostContentBuilder();
        protected abstract ServerDumpObject getServerDumpObject(Admin admin, Server server);
        protected abstract Dumpers.DumpersFactory getDumpersFactory();
        protected abstract PSADomainObject getPSADomainObject(object owner, psadumpschema.Domain domain);
        protected abstract PSAResellerObject getPSAResellerObject(object owner, Reseller reseller, List<string> clients, List<string> domains);
        public abstract psa100dumpagent.SiteDumpObject CreateSiteDumpObject(Psa9DumpAgent dumpAgent, object owner, Site site, psadumpschema.Domain webspace, psa100dumpagent.SiteAppDumpObject webspaceSiteApps);

        public override void dump()
        {
            var root = new Dump { version = getDumpVersion(), admin = new Admin { preferences = new Preferences() }, server = new Server() };
            // Expects an admin client row; with none, indexing [0] throws.
            root.admin.id = readColumn("id", "SELECT id FROM clients WHERE type = ?", "admin")[0];
            getServerDumpObject(root.admin, root.server).dump();

            using (PSASQLRecordSet rs = Db.query("SELECT id, login FROM clients WHERE type = ?", "reseller"))
            {
                while (rs.next())
                {
                    var reseller = new Reseller { id = rs["id"], name = rs["login"] };
                    // The domain names cover the reseller's own domains and those of its direct
                    // clients, so both placeholders take the reseller id.
                    getPSAResellerObject(root.admin, reseller,
                        readColumn("login", "SELECT login FROM clients WHERE parent_id = ?", reseller.id),
                        readColumn("name", "SELECT name FROM domains WHERE cl_id = ? OR cl_id IN (SELECT id FROM clients WHERE parent_id = ?)", reseller.id, reseller.id)).dump();
                    root.resellers.Add(reseller);
                }
            }

            using (PSASQLRecordSet rs = Db.query("SELECT id, name FROM domains WHERE webspace_id = ?", 0))
            {
                while (rs.next())
                {
                    var domain = new psadumpschema.Domain { id = rs["id"], name = rs["name"], ascName = rs["name"] };
                    try
                    {
                        getPSADomainObject(root, domain).dump();
                        root.webspaces.Add(domain);
                    }
                    catch (Exception e)
                    {
                        // The domain is not added to webspaces, so a partly filled entry never
                        // reaches the XML.
                        DumpEnv.addWarning(string.Format("Unable to dump domain {0}", domain.name), e.Message);
                    }
                }
            }

            // File.Create overwrites any existing dump file.
            using (var writer = File.Create(FsCreator.getDumpXmlPath()))
            {
                new XmlSerializer(typeof(Dump)).Serialize(writer, root);
            }
        }

        /// <summary>
        /// Collects one column from every row, in query order; no rows give an empty list.
        /// </summary>
        private List<string> readColumn(string column, string sql, params object[] args)
        {
            var values = new List<string>();
            using (PSASQLRecordSet rs = Db.query(sql, args))
            {
                while (rs.next())
                {
                    values.Add(rs[column]);
                }
            }
            return values;
        }
    }
}
