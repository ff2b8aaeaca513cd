/*
 * Reads a domain's databases, each with the users tied to it by db_id, then the domain's users
 * with db_id 0, which belong to no database. readDbUsers drains and disposes each user query.
 * Subclasses supply the database server parameters that the server dump reads.
 */
using System.Collections.Generic;
using psadumpagent;
using psadumpschema;

namespace psa9dumpagent.Dumpers
{
    /// <summary>
    /// Dumps a domain's databases with their users, and its users tied to no database.
    /// </summary>
    public abstract class DatabaseDumper : Dumper
    {
        public DatabaseDumper(Psa9DumpAgent dumpAgent) : base(dumpAgent)
        {
        }

        public Databases DumpDatabases(Site domain)
        {
            var databases = new List<Database>();
            using (PSASQLRecordSet rs = Db.query("SELECT id, name FROM data_bases WHERE dom_id = ?", domain.id))
            {
                while (rs.next())
                {
                    var database = new Database { id = rs["id"], name = rs["name"] };
                    database.dbuser = DumpDbUsers(database);
                    databases.Add(database);
                }
            }
            // The per-database user queries run while the outer result is still being walked; this
            // works because each record set already holds all its rows in memory.
            return new Databases { database = databases.ToArray(), dbusers = new DbUsers { dbuser = DumpDbUsers(domain) } };
        }

        public virtual List<DbUser> DumpDbUsers(Database database)
        {
            return readDbUsers(Db.query("SELECT id, login FROM db_users WHERE db_id = ?", database.id));
        }

        public virtual List<DbUser> DumpDbUsers(Site domain)
        {
            // Here db_id 0 selects the domain's users that are tied to no database.
            return readDbUsers(Db.query("SELECT id, login FROM db_users WHERE dom_id = ? AND db_id = ?", domain.id, 0));
        }

        public abstract Dictionary<string, Dictionary<string, string>> GetDbServersParameters();

        /// <summary>
        /// Takes ownership of the record set and disposes it after reading; an empty result gives
        /// an empty list.
        /// </summary>
        private static List<DbUser> readDbUsers(PSASQLRecordSet rs)
        {
            var dbUsers = new List<DbUser>();
            using (rs)
            {
                while (rs.next())
                {
                    dbUsers.Add(new DbUser { id = rs["id"], name = rs["login"] });
                }
            }
            return dbUsers;
        }
    }
}
