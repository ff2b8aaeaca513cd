/*
 * Passes agent and domain to the base mail dumper without change.
 */
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent.Dumpers
{
    public class MailDumper : psa9dumpagent.Dumpers.MailDumper
    {
        public MailDumper(Psa9DumpAgent dumpAgent, Site domain) : base(dumpAgent, domain)
        {
        }
    }
}
