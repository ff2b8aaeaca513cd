/*
 * Reads the mail accounts of one domain and, for each account, the parameters stored under its id,
 * then lets dumpMailUser turn the row and parameters into a MailUser. The base version builds only
 * id, name and empty preferences; subclasses override it to use the mail system, a content Cid and
 * the parameters.
 */
using System.Collections.Generic;
using psadumpagent;
using psadumpschema;

namespace psa9dumpagent.Dumpers
{
    /// <summary>
    /// Dumps the mail users of a domain.
    /// </summary>
    public class MailDumper : Dumper
    {
        private readonly Site m_domain;

        public MailDumper(Psa9DumpAgent dumpAgent, Site domain) : base(dumpAgent)
        {
            m_domain = domain;
        }

        public List<MailUser> dump(Mailsystem mailsys)
        {
            var mailUsers = new List<MailUser>();
            using (PSASQLRecordSet rs = Db.query("SELECT id, mail_name, description FROM mail WHERE dom_id = ?", m_domain.id))
            {
                while (rs.next())
                {
                    var mailParams = new Dictionary<string, string>();
                    using (PSASQLRecordSet paramsRs = Db.query("SELECT param, val FROM mn_param WHERE mn_id = ?", rs["id"]))
                    {
                        while (paramsRs.next())
                        {
                            // If a parameter name repeats for one account, the last value read is
                            // kept.
                            mailParams[paramsRs["param"]] = paramsRs["val"];
                        }
                    }
                    // This call passes no content Cid.
                    mailUsers.Add(dumpMailUser(mailsys, null, rs, mailParams));
                }
            }
            return mailUsers;
        }

        protected virtual MailUser dumpMailUser(Mailsystem mailsys, Cid saContentCid, PSASQLRecordSet rs, Dictionary<string, string> mailParams)
        {
            return new MailUser { id = rs["id"], name = rs["mail_name"], preferences = new MailUserPreferences() };
        }
    }
}
