/*
 * Lists the WordPress instances linked to one domain within one domain subscription, each with its
 * name/value properties. DomainDumpObject.getWpInstances covers the subscription instances linked
 * to no domain.
 */
using System.Collections.Generic;
using psadumpschema;
using psa9dumpagent;
using psa9dumpagent.Dumpers;
using psadumpagent;
using psa120dumpagent;
using psadumpschema.Types;

namespace psa120dumpagent.Dumpers
{
    public class WordpressDumper : Dumper
    {
        public WordpressDumper(Psa9DumpAgent dumpAgent)
            : base(dumpAgent)
        {
        }

        /// <summary>
        /// The INNER JOIN plus the domainId filter keep only instances linked to domainId, and
        /// DISTINCT removes repeated rows the join could produce. Returns an empty list when none
        /// match.
        /// </summary>
        public List<WpInstance> dumpDomainWpInstances(string webspaceId, string domainId)
        {
            DumpEnv.addDebug("Get site dumpWpInstances");
            var result = new List<WpInstance>();
            PSASQLRecordSet rsWp =
                Db.query(@"SELECT DISTINCT WordpressInstances.id AS id, WordpressInstances.path AS path, WordpressInstances.isIgnored AS isIgnored 
                  FROM WordpressInstances 
                  INNER JOIN Subscriptions ON (Subscriptions.id = WordpressInstances.subscriptionId)
                  INNER JOIN WordpressInstancesDomains ON (WordpressInstances.id = WordpressInstancesDomains.wordpressInstanceId) 
                  WHERE Subscriptions.object_id = ? AND WordpressInstances.apsInstanceId IS NULL AND Subscriptions.object_type='domain' AND WordpressInstancesDomains.domainId= ?",
                  webspaceId, domainId);
            try
            {
                while (rsWp.next())
                {
                    var wpInstance = new WpInstance();
                    wpInstance.path = rsWp["path"];
                    wpInstance.isIgnored = rsWp["isIgnored"];

                    List<NameValueElement> properties = new List<NameValueElement>();
                    // One properties query runs per instance while the outer record set stays
                    // open.
                    using (PSASQLRecordSet rs = Db.query("SELECT name, value FROM WordpressInstanceProperties WHERE wordpressInstanceId = ?", rsWp["id"]))
                    {
                        while (rs.next())
                        {
                            properties.Add(new NameValueElement(rs["name"], rs["value"]));
                        }
                    }
                    wpInstance.property = properties;

                    result.Add(wpInstance);
                }
            }
            finally
            {
                // The outer record set is disposed even if a properties query throws; the
                // exception still propagates to the caller.
                if (rsWp != null)
                    rsWp.Dispose();
            }
            return result;
        }
    }
}
