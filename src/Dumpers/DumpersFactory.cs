/*
 * Factory the agent uses to create this namespace's dumpers. The database and mail dumpers
 * override base factory methods. CreateWordpressDumper is a new, non-virtual method reachable only
 * through a DumpersFactory-typed reference, which is why DomainDumpObject casts the agent's
 * factory.
 */
using psa9dumpagent;
using psa9dumpagent.Dumpers;
using psadumpschema;
using psa120dumpagent.Dumpers;
using psa111dumpagent.Dumpers;

namespace psa120dumpagent.Dumpers
{
    public class DumpersFactory : psa111dumpagent.Dumpers.DumpersFactory
    {
        public DumpersFactory(Psa9DumpAgent dumpAgent) : base(dumpAgent) {}

        protected override psa9dumpagent.Dumpers.DatabaseDumper createDatabaseDumper()
        {
            return new Dumpers.DatabaseDumper(m_dumpAgent);
        }

        public override psa9dumpagent.Dumpers.MailDumper CreateMailDumper(Site domain)
        {
            return new Dumpers.MailDumper(m_dumpAgent, domain);
        }

        public WordpressDumper CreateWordpressDumper()
        {
            return new WordpressDumper(m_dumpAgent);
        }
    }
}
