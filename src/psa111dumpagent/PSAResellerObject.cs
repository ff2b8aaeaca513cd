/*
 * Passes reseller, client logins and domain names to the base reseller dumper, adding no behaviour
 * of its own.
 */
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent
{
    public abstract class PSAResellerObject : psa9dumpagent.PSAResellerObject
    {
        public PSAResellerObject(Psa9DumpAgent dumpAgent, object owner, Reseller reseller, string[] clients, string[] domains)
            : base(dumpAgent, owner, reseller, clients, domains)
        {
        }
    }
}
