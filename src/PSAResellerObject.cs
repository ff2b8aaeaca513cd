/*
 * Adds descriptions to a reseller dump after the base client extras. It collects one entry per
 * customer whose parent is the reseller, and one per domain owned by the reseller or by its
 * customers, using the domains' resellerDescription. If either query fails, a warning is logged
 * and the reseller's preferences are left as they were.
 */
using System;
using System.Collections.Generic;
using psadumpagent;
using psadumpschema;
using psa9dumpagent;
using psa120dumpagent.Dumpers;
using psa100dumpagent;
using psadumpschema.Types;

namespace psa120dumpagent
{
    public class PSAResellerObject : psa111dumpagent.PSAResellerObject
    {
        public PSAResellerObject(Psa9DumpAgent dumpAgent, object owner, Reseller reseller, string[] clientNames, string[] domainNames)
            : base(dumpAgent, owner, reseller, clientNames, domainNames)
        {
        }

        protected override void dumpClientExtra()
        {
            base.dumpClientExtra();
            dumpDescriptions();
        }

        protected void dumpDescriptions()
        {
            try
            {
                DumpEnv.addDebug(string.Format("Dump description for reseller with id {0}", Reseller.id));

                var descriptions = new List<Description>();

                using (var rs = Db.query(@"SELECT login AS name, description, type FROM clients WHERE parent_id = ?", Reseller.id))
                {
                    while (rs.next())
                    {
                        descriptions.Add(createDescription(rs));
                    }
                }

                // The reseller id is bound twice, once per placeholder: cl_id matches the
                // reseller's own domains, and parent_id matches domains of its customers.
                using (var rs = Db.query(@"SELECT name, resellerDescription AS description, 'domain' AS type FROM domains INNER JOIN clients ON domains.cl_id = clients.id WHERE domains.cl_id = ? OR clients.parent_id = ?", Reseller.id, Reseller.id))
                {
                    while (rs.next())
                    {
                        descriptions.Add(createDescription(rs));
                    }
                }

                // Reached only after both queries succeed; it replaces any preferences object set
                // earlier with a new one holding just the descriptions.
                Reseller.preferences = new ResellerPreferences();
                Reseller.preferences.descriptions = new Descriptions();
                Reseller.preferences.descriptions.description = descriptions;
            }
            catch (Exception e)
            {
                DumpEnv.addWarning("Unable to dump resellers descriptions", e.Message);
            }
        }

        /// <summary>
        /// Both queries alias their columns to name, description and type, so this one mapping
        /// serves clients and domains alike.
        /// </summary>
        private Description createDescription(PSASQLRecordSet rs)
        {
            Description description = new Description(rs["description"]);
            description.objectName = rs["name"];
            description.objectType = rs["type"];
            return description;
        }
    }
}
