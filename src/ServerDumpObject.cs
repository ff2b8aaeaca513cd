/*
 * Extends the server dump. After the base dump it embeds data into the Server object. On panel
 * version 11.6.2 or later it also adds the restricted domain list and the admin's descriptions of
 * all domains and of the admin's direct customers. It also returns null for IIS application pool
 * global settings and adds outgoing_messages_* server parameters to the mail settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.XPath;
using psadumpagent;
using psadumpschema;
using psabackupcommon;
using psa9dumpagent;
using psadumpschema.Types;

namespace psa120dumpagent
{
    public class ServerDumpObject : psa111dumpagent.ServerDumpObject
    {
        public ServerDumpObject(Psa9DumpAgent dumpAgent, Admin owner, Server server) : 
            base(dumpAgent, owner, server)
        {
        }

        protected override void doServerDump()
        {
            base.doServerDump();

            getAndEmbedData(Server);

            // For example, version 11.5 compares lower than 11.6.2 and returns here, so restricted
            // domains and descriptions are not dumped.
            if (Config.getPSAVersion() < new Version("11.6.2"))
                return;

            dumpRestrictedDomains();
            dumpDescriptions();
        }

        protected override IisAppPoolGlobalSettings dumpIisAppPoolSettings()
        {
            // Returns null unconditionally instead of building settings.
            return null;   
        }


        protected void dumpRestrictedDomains()
        {
            try
            {
                List<RestrictedDomain> restrictedDomains = new List<RestrictedDomain>();
                using (PSASQLRecordSet rs = Db.query("SELECT `name` FROM `RestrictedDomains`"))
                {
                    while (rs.next())
                    {
                        restrictedDomains.Add(new RestrictedDomain(rs["name"]));
                    }
                }

                // The restrictedDomains element is set whenever the query succeeds; its array is
                // filled only when at least one name was read.
                Server.restrictedDomains = new RestrictedDomains();
                if (restrictedDomains.Count > 0)
                {
                    Server.restrictedDomains.restrictedDomain = restrictedDomains.ToArray();
                }
            }
            catch (Exception e)
            {
                DumpEnv.addWarning("Unable to dump restricted", e.Message);
            }
        }

        protected void dumpDescriptions()
        {
            try
            {
                List<Description> descriptions = new List<Description>();

                // Covers every domain on the server, using the admin's own description column.
                using (PSASQLRecordSet rs = Db.query("SELECT name, adminDescription AS description, 'domain' AS type FROM domains"))
                {
                    while (rs.next())
                    {
                        descriptions.Add(createDescription(rs));
                    }
                }

                // Only customers whose parent is the admin are included, not customers of
                // resellers.
                using (PSASQLRecordSet rs = Db.query(@"SELECT login AS name, description, type FROM clients WHERE parent_id = ?", Admin.id))
                {
                    while (rs.next())
                    {
                        descriptions.Add(createDescription(rs));
                    }
                }

                // Admin.preferences is dereferenced without a check; a null there throws and is
                // reported as a warning by the catch below.
                Admin.preferences.descriptions = new Descriptions();
                Admin.preferences.descriptions.description = descriptions;
            }
            catch (Exception e)
            {
                DumpEnv.addWarning("Unable to dump admins descriptions", e.Message);
            }
        }
        private Description createDescription(PSASQLRecordSet rs)
        {
            Description description = new Description(rs["description"]);
            description.objectName = rs["name"];
            description.objectType = rs["type"];
            return description;
        }

        protected override MailSettings dumpMailSettings()
        {
            MailSettings mailSettings = base.dumpMailSettings();
            List<NameValueElement> outgoingMessages = new List<NameValueElement>();
            // For example, a serverParams entry outgoing_messages_enable=true becomes one element
            // with that name and value; the mail settings are otherwise returned as the base built
            // them.
            foreach (var pair in serverParams)
            {
                if (pair.Key.StartsWith("outgoing_messages_"))
                {
                    outgoingMessages.Add(new NameValueElement(pair.Key, pair.Value));
                }
            }
            if (outgoingMessages.Count > 0)
            {
                mailSettings.outgoingMessages = outgoingMessages;
            }
            return mailSettings;
        }

    }
}
