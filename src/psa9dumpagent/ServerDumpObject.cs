/*
 * Loads every misc parameter into serverParams, then fills the server's mail settings, IIS
 * application pool settings and database servers. Subclasses override the parts of doServerDump
 * and can read serverParams, which is filled before doServerDump runs.
 */
using System.Collections.Generic;
using System.Linq;
using psadumpagent;
using psadumpschema;

namespace psa9dumpagent
{
    /// <summary>
    /// Dumps the server: mail settings, IIS application pool settings and database servers.
    /// </summary>
    public abstract class ServerDumpObject : DumpObject
    {
        // The server parameters kept in `misc`.
        protected Dictionary<string, string> serverParams = new Dictionary<string, string>();

        public ServerDumpObject(Psa9DumpAgent dumpAgent, Admin admin, Server server) : base(dumpAgent)
        {
            Admin = admin;
            Server = server;
        }

        public Admin Admin { get; }
        public Server Server { get; }

        public void dump()
        {
            using (PSASQLRecordSet rs = Db.query("SELECT param, val FROM misc"))
            {
                while (rs.next())
                {
                    // A repeated param keeps the value from the last row.
                    serverParams[rs["param"]] = rs["val"];
                }
            }
            doServerDump();
        }

        protected virtual void doServerDump()
        {
            Server.mailSettings = dumpMailSettings();
            Server.iisAppPoolGlobalSettings = dumpIisAppPoolSettings();
            // Each outer key becomes a DbServer id and its inner pairs become its parameters; for
            // example, {"1": {"host": "h"}} gives DbServer id 1 with one host=h element.
            Server.dbServers = DumpAgent.DumpersFactory.DatabaseDumper.GetDbServersParameters()
                .Select(server => new DbServer
                {
                    id = server.Key,
                    parameters = server.Value.Select(pair => new NameValueElement(pair.Key, pair.Value)).ToList()
                }).ToList();
        }

        protected virtual MailSettings dumpMailSettings()
        {
            return new MailSettings();
        }

        protected abstract IisAppPoolGlobalSettings dumpIisAppPoolSettings();
    }
}
