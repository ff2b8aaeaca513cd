/*
 * Adds extra data to a domain dump after each base step has run. It queries the panel database
 * through Db and writes the results into the Domain schema object: the domain description, mail
 * outgoing-message parameters, a mail user's GUID and default control-panel access flag, and
 * WordPress instances. WordPress instances come from two places. getWpInstances finds instances of
 * the domain's subscription that are not linked to any domain. WordpressDumper, obtained from the
 * agent's factory, finds instances linked to this domain. embedData then walks every database user
 * reachable from the domain, its sites and its installed applications, and fills each user's acl
 * list from the XML document passed in.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using psadumpagent;
using psadumpschema;
using psa9dumpagent;
using psa120dumpagent.Dumpers;
using psa100dumpagent;
using Zalnotor.PsaFactory;
using psadumpschema.Types;

namespace psa120dumpagent
{
    public class DomainDumpObject : psa111dumpagent.DomainDumpObject
    {
        public DomainDumpObject(Psa9DumpAgent dumpAgent, object owner, psadumpschema.Domain domain) : 
            base(dumpAgent, owner, domain)
        {
        }

        public DomainDumpObject(Psa9DumpAgent dumpAgent, object owner, psadumpschema.Site site, psadumpschema.Domain webspace) :
            base(dumpAgent, owner, site, webspace)
        {
        }

        protected override psa9dumpagent.SiteAppDumpObject createSiteAppDumpObject()
        {
            // Returns this namespace's SiteAppDumpObject, so installed applications parsed for
            // this domain also get their WordPress instance attached.
            return new SiteAppDumpObject(DumpAgent, Domain);
        }

        protected override void dumpDomainExtra()
        {
            // The base extras run first; the assignment below then replaces whatever descriptions
            // object the preferences held.
            base.dumpDomainExtra();

            DumpEnv.addDebug("Dump domain description");
            PSASQLRecordSet rs = Db.query(
                "SELECT description FROM `domains` WHERE `name` = '?'", Domain.ascName);
            try
            {
                // A missing domain row is fatal for this step: the BUException leaves
                // dumpDomainExtra, and the finally block still disposes the record set.
                if (!rs.next())
                {
                    throw new BUException(String.Format("Could not found domain '{0}' in the database!", Domain.ascName));
                }
                // The list always gets a single Description built from the column value, even when
                // that value is empty.
                Domain.preferences.descriptions = new Descriptions()
                                                      {
                                                          description = new List<Description>()
                                                                            {
                                                                                new Description(rs["description"])
                                                                            }
                                                      };
            }
            finally
            {
                if (rs != null)
                {
                    rs.Dispose();
                }
            }

            // Domain is expected to be a psadumpschema.Domain; otherwise the `as` cast yields null
            // and reading webspace.id throws.
            var webspace = (Domain as psadumpschema.Domain);
            var wpInstances = getWpInstances(webspace.id);
            // The wpInstances element is created only when at least one instance was found, so a
            // subscription without unlinked instances adds nothing.
            if (wpInstances.Count > 0)
            {
                webspace.wpInstances = new WpInstances();
                webspace.wpInstances.wordPressInstance = wpInstances;
            }
        }

        /// <summary>
        /// Adds this domain's outgoing_messages_* parameters, found through
        /// DomainServices.parameters_id, to the mail system the base has just dumped.
        /// </summary>
        protected override void dumpMailSystem(Mailsystem mailSystem)
        {
            base.dumpMailSystem(mailSystem);
            List<NameValueElement> outgoingMessages = new List<NameValueElement>();
            var rs = Db.query(@"SELECT `parameter`, `value` FROM Parameters 
                                    INNER JOIN DomainServices ON Parameters.id = DomainServices.parameters_id 
                                    WHERE DomainServices.dom_id = ? AND Parameters.`parameter` LIKE 'outgoing_messages_%'",
                                      Domain.id);
            try
            {
                while (rs.next())
                {
                    outgoingMessages.Add(new NameValueElement(rs["parameter"], rs["value"]));
                }
            }
            finally
            {
                if (rs != null)
                    rs.Dispose();
            }
            // Preferences are created only when there is something to store; an existing
            // preferences object is kept and only its outgoingMessages is set.
            if (outgoingMessages.Count > 0)
            {
                if (mailSystem.preferences == null)
                {
                    mailSystem.preferences = new MailsystemPreferences();
                }
                mailSystem.preferences.outgoingMessages = outgoingMessages;
            }
        }

        /// <summary>
        /// Any exception during the lookup becomes a warning, so one failing mail user does not
        /// stop the rest of the domain dump.
        /// </summary>
        protected override void dumpMailUserReference(MailUser mailuser)
        {
            try
            {
                DumpEnv.addDebug("User " + mailuser.name);
                var rs = Db.query("SELECT uuid, login, email, isLocked FROM smb_users "+
                                  "INNER JOIN mail ON mail.userId = smb_users.id where mail.id = ?", mailuser.id);
                try
                {
                    if (rs.next())
                    {
                        // The GUID is set in both migration and backup mode; only the access flag
                        // below depends on the mode.
                        mailuser.userGuid = rs["uuid"];
                        //set cp access default attribute only for usual backup
                        if (!DumpEnv.Params.MigrationMode)
                        {
                            var mailbox = mailuser.name + "@" + Domain.name;
                            if (rs.getInt32("isLocked") == 0
                                && rs["login"] == mailbox && rs["email"] == mailbox)
                            {
                                mailuser.cpAccessDefault = new CBoolean("true");
                            }
                        }
                    }
                }
                finally
                {
                    if (rs != null)
                        rs.Dispose();
                }
            }
            catch (Exception e)
            {
                DumpEnv.addWarning(string.Format("Unable dump user referenced by mailuser {0}", mailuser.name), e.Message);
            }
        }

        /// <summary>
        /// Returns subscription instances of the given domain that are not managed through APS
        /// (apsInstanceId IS NULL). The LEFT JOIN keeps only rows with no matching
        /// WordpressInstancesDomains entry, so instances tied to a domain are left to
        /// WordpressDumper.
        /// </summary>
        protected List<WpInstance> getWpInstances(string subscriptionId)
        {
            var result = new List<WpInstance>();
            PSASQLRecordSet rsWp = Db.query( // exclude pure wp instance which have only site
                @"SELECT DISTINCT WordpressInstances.id AS id, WordpressInstances.path AS path, WordpressInstances.isIgnored AS isIgnored 
                  FROM WordpressInstances 
                  INNER JOIN Subscriptions ON (Subscriptions.id = WordpressInstances.subscriptionId)
                  LEFT JOIN WordpressInstancesDomains ON (WordpressInstances.id = WordpressInstancesDomains.wordpressInstanceId) 
                  WHERE Subscriptions.object_id = ? AND WordpressInstances.apsInstanceId IS NULL AND Subscriptions.object_type='domain'
                  and WordpressInstancesDomains.wordpressInstanceId IS NULL",
                subscriptionId);
            try
            {
                while (rsWp.next())
                {
                    var wpInstance = new WpInstance();
                    wpInstance.path = rsWp["path"];
                    wpInstance.isIgnored = rsWp["isIgnored"];

                    List<NameValueElement> properties = new List<NameValueElement>();
                    // One properties query runs per instance while the outer record set is still
                    // open, so N instances cost N+1 queries.
                    using (PSASQLRecordSet rs = Db.query("SELECT name, value FROM WordpressInstanceProperties WHERE wordpressInstanceId = ?", rsWp["id"]))
                    {
                        while (rs.next())
                        {
                            properties.Add(new NameValueElement(rs["name"], rs["value"]));
                        }
                    }
                    // property is assigned even when empty, so every returned instance has a
                    // non-null list.
                    wpInstance.property = properties;

                    result.Add(wpInstance);
                }
            }
            finally
            {
                if (rsWp != null)
                    rsWp.Dispose();
            }
            return result;
        }

        protected override void dumpPhosting()
        {
            base.dumpPhosting();
            DomainPhosting phosting = (Domain as psadumpschema.Domain).phosting;

            // The domain id is passed both as the subscription object id and as the linked domain
            // id, selecting instances linked to the domain within its own subscription.
            var wpInstances = dumpDomainWpInstances(Domain.id, Domain.id);
            if (wpInstances.Count > 0)
            {
                phosting.wpInstances = new WpInstances();
                phosting.wpInstances.wordPressInstance = wpInstances;
            }
        }

        protected virtual List<WpInstance> dumpDomainWpInstances(string webspaceId, string domainId)
        {
            // The cast assumes the agent uses this namespace's DumpersFactory; any other factory
            // throws InvalidCastException.
            var wordpressDumper = ((DumpersFactory)DumpAgent.DumpersFactory).CreateWordpressDumper();
            return wordpressDumper.dumpDomainWpInstances(webspaceId, domainId);
        }

        #region Embed data

        /// <summary>
        /// After the base embedding, fills the acl of every database user the domain owns, of
        /// standalone domain database users, and of database users of applications installed on the
        /// domain and on each of its sites.
        /// </summary>
        protected override void embedData(Object obj, XmlDocument data)
        {
            base.embedData(obj, data);

            Databases databases = Domain.databases;
            if (databases != null && databases.database != null)
            {
                foreach (Database database in databases.database)
                {
                    foreach (psadumpschema.DbUser dbuser in database.dbuser)
                    {
                        embedDbUserData(dbuser, data);
                    }
                }

                // Standalone database users are kept under dbusers, separately from users attached
                // to a specific database, so they are walked on their own.
                if (databases.dbusers != null && databases.dbusers.dbuser != null)
                {
                    foreach (psadumpschema.DbUser dbuser in databases.dbusers.dbuser)
                    {
                        embedDbUserData(dbuser, data);
                    }
                }
            }

            DomainPhosting phosting = (Domain as psadumpschema.Domain).phosting;
            if (phosting != null && phosting.applications != null && phosting.applications.sappInstalled != null)
            {
                dumpAclForApplicationDatabaseUsers(data, phosting.applications.sappInstalled);
            }
            if (phosting != null && phosting.sites != null && phosting.sites.site != null)
            {
                foreach (psadumpschema.Site site in phosting.sites.site)
                {
                    if (site.phosting != null && site.phosting.applications != null && site.phosting.applications.sappInstalled != null)
                    {
                        dumpAclForApplicationDatabaseUsers(data, site.phosting.applications.sappInstalled);
                    }
                }
            }
        }
        #endregion

        #region acl
        /// <summary>
        /// Walks the applications' databases and their users, skipping applications and databases
        /// that have no such entries.
        /// </summary>
        private void dumpAclForApplicationDatabaseUsers(XmlDocument data, psadumpschema.SappInstalled[] applications)
        {
            foreach (psadumpschema.SappInstalled application in applications)
            {
                if (application.database != null)
                {
                    foreach (psadumpschema.Database database in application.database)
                    {
                        if (database.dbuser != null) {
                            foreach (psadumpschema.DbUser dbUser in database.dbuser)
                            {
                                embedDbUserData(dbUser, data);
                            }
                        }
                    }
                }
            }
        }

        protected virtual void embedDbUserData(psadumpschema.DbUser dbUser, XmlDocument data)
        {
            dbUser.acl = new List<string>();

            foreach (XmlElement element in data.DocumentElement.SelectNodes("database-users/user[@id = '" + dbUser.id + "']/acl/host"))
            {
                dbUser.acl.Add(element.InnerText);
            }
        }
        #endregion
    }
}
