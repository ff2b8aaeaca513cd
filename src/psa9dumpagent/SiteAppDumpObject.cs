/*
 * Turns the stored instance info of each application installed on a site into a SappInstalled:
 * each sapp_instances row holds one XML document, which is parsed and read with XPath. The class
 * has no fields, so one instance can serve a webspace and all its sites.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using psadumpagent;
using psadumpschema;

namespace psa9dumpagent
{
    /// <summary>
    /// Dumps the applications installed on the sites of a webspace from their instance info.
    /// </summary>
    public class SiteAppDumpObject : DumpObject
    {
        public SiteAppDumpObject(Psa9DumpAgent dumpAgent, Site webspace) : base(dumpAgent)
        {
        }

        public SappInstalled[] dumpApplications(Site site)
        {
            var applications = new List<SappInstalled>();
            using (PSASQLRecordSet rs = Db.query("SELECT instance_info FROM sapp_instances WHERE dom_id = ?", site.id))
            {
                while (rs.next())
                {
                    // Malformed XML throws here, and the exception reaches the domain dump, so one
                    // bad instance drops its whole webspace with a warning.
                    var info = new XPathDocument(new StringReader(rs["instance_info"]));
                    applications.Add(parseApplicationInstanceInfo(info.CreateNavigator()));
                }
            }
            return applications.ToArray();
        }

        /// <summary>
        /// Reads a sapp-installed document: the application's name, its databases and their users.
        /// </summary>
        protected virtual SappInstalled parseApplicationInstanceInfo(XPathNavigator sappInstalledNavigator)
        {
            var databases = new List<Database>();
            // The paths start at the document root, so the root element must be sapp-installed;
            // any other root gives no databases and a null name.
            foreach (XPathNavigator databaseNavigator in sappInstalledNavigator.Select("sapp-installed/database"))
            {
                // Missing attributes read as empty strings, and dbuser starts empty, so a database
                // without users still has a list.
                var database = new Database { id = databaseNavigator.GetAttribute("id", ""), name = databaseNavigator.GetAttribute("name", ""), dbuser = new List<DbUser>() };
                foreach (XPathNavigator userNavigator in databaseNavigator.Select("dbuser"))
                {
                    database.dbuser.Add(new DbUser { id = userNavigator.GetAttribute("id", ""), name = userNavigator.GetAttribute("name", "") });
                }
                databases.Add(database);
            }
            return new SappInstalled
            {
                name = sappInstalledNavigator.SelectSingleNode("sapp-installed/name")?.Value,
                database = databases.ToArray()
            };
        }
    }
}
