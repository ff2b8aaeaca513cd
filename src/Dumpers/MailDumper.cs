/*
 * Extends mail user dumping: after the base builds a user from the record set, it adds the row's
 * description and the user's outgoing_messages_* parameters.
 */
using System.Collections.Generic;
using psadumpschema;
using psa9dumpagent;
using psadumpagent;
using psadumpschema.Types;
using System;

namespace psa120dumpagent.Dumpers
{
    public class MailDumper : psa111dumpagent.Dumpers.MailDumper
    {
        public MailDumper(Psa9DumpAgent dumpAgent, Site domain)
            : base(dumpAgent, domain) { }

        protected override MailUser dumpMailUser(Mailsystem mailsys, Cid saContentCid, PSASQLRecordSet rs, Dictionary<string, string> mailParams)
        {
            // user.preferences is dereferenced without a check, so the base must return a user
            // with preferences set; rs must also carry a description column.
            MailUser user = base.dumpMailUser(mailsys, saContentCid, rs, mailParams);
            user.preferences.descriptions = new Descriptions()
            {
                description = new List<Description>()
                                                                            {
                                                                                new Description(rs["description"])
                                                                            }
            };
            var outgoingMessages = new List<NameValueElement>();
            // For example, mailParams {"outgoing_messages_limit": "100", "spam": "on"} yields one
            // element named outgoing_messages_limit with value 100. When nothing matches,
            // outgoingMessages is left untouched.
            foreach (var key in mailParams.Keys)
            {
                if (key.StartsWith("outgoing_messages_"))
                {
                    outgoingMessages.Add(new NameValueElement(key, mailParams[key]));
                }
            }
            if (outgoingMessages.Count > 0)
            {
                user.preferences.outgoingMessages = outgoingMessages;
            }
            return user;
        }

    }
}
