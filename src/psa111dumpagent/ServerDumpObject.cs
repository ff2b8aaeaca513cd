/*
 * Passes agent, admin and server to the base server dumper, adding nothing of its own.
 */
using psadumpschema;
using psa9dumpagent;

namespace psa111dumpagent
{
    public abstract class ServerDumpObject : psa9dumpagent.ServerDumpObject
    {
        public ServerDumpObject(Psa9DumpAgent dumpAgent, Admin admin, Server server) : base(dumpAgent, admin, server)
        {
        }
    }
}
