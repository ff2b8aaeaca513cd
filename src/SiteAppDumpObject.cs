/*
 * Extends installed-application parsing. For each application the base parses, it reads the
 * aps-resource-id and attaches the WordPress instance registered for that APS resource, together
 * with its properties.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using psa9dumpagent;
using psadumpagent;
using psadumpschema;
using psadumpschema.Types;

namespace psa120dumpagent
{
    public class SiteAppDumpObject : psa111dumpagent.SiteAppDumpObject
    {
        public SiteAppDumpObject(Psa9DumpAgent dumpAgent, Site domain) : base(dumpAgent, domain) { }

       protected override SappInstalled parseApplicationInstanceInfo(XPathNavigator sappInstalledNavigator)
        {
            SappInstalled sappInstalled = base.parseApplicationInstanceInfo(sappInstalledNavigator);

            // An application without an aps-resource-id element is returned unchanged.
            XPathNavigator resourceIdNavigator = sappInstalledNavigator.SelectSingleNode("sapp-installed/aps-resource-id");

            if (resourceIdNavigator == null)
            {
                return sappInstalled;
            }

            // XPathNavigator.ToString returns the node's text value. dumpWpInstance returns null
            // when no instance matches, so wordPressInstance is then set to null.
            sappInstalled.wordPressInstance = dumpWpInstance(resourceIdNavigator.ToString());

            return sappInstalled;
        }

        protected WpInstance dumpWpInstance(string resourceId)
        {
            var wpInstance = new WpInstance();
            PSASQLRecordSet rsWp =
                Db.query(
                    @"SELECT WordpressInstances.id AS id, WordpressInstances.path  AS path, WordpressInstances.isIgnored AS isIgnored FROM smb_apsInstances 
                      INNER JOIN WordpressInstances ON smb_apsInstances.id = WordpressInstances.apsInstanceId WHERE smb_apsInstances.registryResourceId = '?'",
                    resourceId);
            try
            {
                // Only the first matching row is used.
                if (rsWp.next())
                {
                    wpInstance.path = rsWp["path"];
                    wpInstance.isIgnored = rsWp["isIgnored"];

                    List<NameValueElement> properties = new List<NameValueElement>();
                    using (PSASQLRecordSet rs = Db.query("SELECT name, value FROM WordpressInstanceProperties WHERE wordpressInstanceId = ?", rsWp["id"]))
                    {
                        while (rs.next())
                        {
                            properties.Add(new NameValueElement(rs["name"], rs["value"]));
                        }
                    }
                    wpInstance.property = properties;
                }
                else
                {
                    // Returning from inside try still runs the finally block, so the record set is
                    // disposed on this path too.
                    return null;
                }
            }
            finally
            {
                if (rsWp != null)
                    rsWp.Dispose();
            }
            return wpInstance;
        }
    }
}
