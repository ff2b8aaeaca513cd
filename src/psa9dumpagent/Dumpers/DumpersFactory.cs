/*
 * Base of per-format dumper factories: the database dumper is created on first use and then
 * reused, while each CreateMailDumper call builds a new dumper for one domain.
 */
using psadumpschema;

namespace psa9dumpagent.Dumpers
{
    /// <summary>
    /// Makes the dumpers of a format.
    /// </summary>
    public abstract class DumpersFactory
    {
        protected Psa9DumpAgent m_dumpAgent;
        private DatabaseDumper m_databaseDumper;

        public DumpersFactory(Psa9DumpAgent dumpAgent)
        {
            m_dumpAgent = dumpAgent;
        }

        public DatabaseDumper DatabaseDumper => m_databaseDumper ??= createDatabaseDumper();

        protected abstract DatabaseDumper createDatabaseDumper();

        public abstract MailDumper CreateMailDumper(Site domain);
    }
}
