/*
 * Adds to the parent site dump the data read here from the panel database: the site description,
 * WordPress instances under physical hosting, dynamic IP security limits and outgoing-message mail
 * parameters. Every override except the dynamic IP security one calls its base method first and
 * then writes into the Domain object or the given mail system. Queries look up the site by
 * Domain.ascName or Domain.id, and column values arrive as strings that are compared or converted
 * here.
 */
using System;
using psa111dumpagent;
using psa120dumpagent.Dumpers;
using psa9dumpagent;
using psadumpagent;
using psadumpschema;
using psadumpschema.Types;
using System.Collections.Generic;

namespace psa120dumpagent
{
    public class SiteDumpObject : psa111dumpagent.SiteDumpObject
    {
        public SiteDumpObject(
            Psa9DumpAgent dumpAgent, object owner, Site site, Domain webspace, 
            psa100dumpagent.SiteAppDumpObject webspaceSiteApps):
            base(dumpAgent, owner, site, webspace, webspaceSiteApps)
        {}

        protected override void dumpDomainExtra()
        {
            base.dumpDomainExtra();

            DumpEnv.addDebug("Dump site description");
            using (PSASQLRecordSet rs = Db.query(
                "SELECT description FROM `domains` WHERE `name` = '?'", Domain.ascName))
            {
                // A missing domain row throws BUException and stops this site's dump instead of
                // leaving the description empty.
                if (! rs.next())
                   throw new BUException(
                       $"Could not found domain '{Domain.ascName}' in the database!");

                // Replaces any descriptions already set with a one-element list holding this
                // column value.
                Domain.preferences.descriptions = new Descriptions {description = new List<Description> {new Description(rs["description"])}};
            }
        }

        protected override void dumpPhosting()
        {
            base.dumpPhosting();

            var pHosting = Domain.phosting;
            List<WpInstance> wpInstances = this.dumpDomainWpInstances(m_webspace.id, Domain.id);
            // The wpInstances element is set only when at least one instance exists, so the dump
            // holds no empty wrapper.
            if (wpInstances.Count > 0)
            {
                pHosting.wpInstances = new WpInstances();
                pHosting.wpInstances.wordPressInstance = wpInstances;
            }
        }

        protected virtual List<WpInstance> dumpDomainWpInstances(string webspaceId, string domainId)
        {
            // The cast needs DumpAgent.DumpersFactory to be this namespace's DumpersFactory; any
            // other factory type raises InvalidCastException.
            WordpressDumper wpDumper = ((DumpersFactory)DumpAgent.DumpersFactory).CreateWordpressDumper();
            return wpDumper.dumpDomainWpInstances(webspaceId, domainId);
        }

        protected override IEmbeddedElement<DynamicIpSecurity> dumpDynamicIpSecurity()
        {
            var dynamicIpSecurity = new DynamicIpSecurity();
            DumpEnv.addDebug("Dump site dynamic IP security");
            using (PSASQLRecordSet rs = Db.query(
                "SELECT * FROM `DynamicIpSecurity` WHERE `dom_id` = ?", Domain.id))
            {
                // With no settings row the method returns null and the base implementation is not
                // consulted.
                if (! rs.next())
                  return null;

                // A flag is true only for the exact string "1"; for example "0" or "true" both
                // give false.
                dynamicIpSecurity.DenyByConcurrentRequests = new CBoolean(rs["isDenyByConcurrentRequests"] == "1");
                // Only the first row is read; Convert.ToUInt32 throws on non-numeric text or
                // negative values such as "-1".
                dynamicIpSecurity.MaxConcurrentRequests = Convert.ToUInt32(rs["maxConcurrentRequests"]);
                dynamicIpSecurity.DenyByRequestRate = new CBoolean(rs["isDenyByRequestRate"] == "1");
                dynamicIpSecurity.MaxRequests = Convert.ToUInt32(rs["maxRequests"]);
                dynamicIpSecurity.RequestInterval = Convert.ToUInt32(rs["requestInterval"]);
            }
            return new EmbeddedValue<DynamicIpSecurity>(dynamicIpSecurity);
        }

        protected override void dumpMailSystem(Mailsystem mailSystem)
        {
            base.dumpMailSystem(mailSystem);

            var outgoingMessages = new List<NameValueElement>();
            using (PSASQLRecordSet rs = Db.query(@"SELECT `parameter`, `value` FROM Parameters 
                                                   INNER JOIN DomainServices 
                                                       ON Parameters.id = DomainServices.parameters_id 
                                                   WHERE DomainServices.dom_id = ? 
                                                         AND Parameters.`parameter` LIKE 'outgoing_messages_%'", Domain.id))
            {
                // Collects every domain service parameter whose name matches the LIKE pattern
                // outgoing_messages_%, keeping name and value as pairs.
                while (rs.next())
                    outgoingMessages.Add(new NameValueElement(rs["parameter"], rs["value"]));
            }

            if (outgoingMessages.Count > 0)
            {
                // Preferences are created only when there is something to store, so an existing
                // preferences object is reused.
                if (mailSystem.preferences == null)
                    mailSystem.preferences = new MailsystemPreferences();

                mailSystem.preferences.outgoingMessages = outgoingMessages;
            }

        }
    }
}
