using System.Collections.Generic;
using psadumpschema;

namespace psa9dumpagent
{
    /// <summary>
    /// Dumps a reseller with the logins of its clients and the names of its and their domains.
    /// </summary>
    public abstract class PSAResellerObject : DumpObject
    {
        private readonly string[] m_clients;
        private readonly string[] m_domains;

        public PSAResellerObject(Psa9DumpAgent dumpAgent, object owner, Reseller reseller, string[] clients, string[] domains)
            : base(dumpAgent)
        {
            Reseller = reseller;
            m_clients = clients;
            m_domains = domains;
        }

        public Reseller Reseller { get; }

        public void dump()
        {
            Reseller.clients = new List<string>(m_clients);
            Reseller.domains = new List<string>(m_domains);
            dumpClientExtra();
        }

        protected virtual void dumpClientExtra()
        {
        }
    }
}
