/*
 * Extends the database dumper so that every database user returned by the base also carries its
 * remote access rules. It also builds the database server parameter map from the DatabaseServers
 * and Parameters tables. Both DumpDbUsers overloads call the base first and then
 * dumpRemoteAccessRules. The per-database overload passes the database's numeric id, and the site
 * overload passes 0 as the db_id filter. GetDbServersParameters maps each server id to a
 * dictionary of its parameter names and values.
 */
using System;
using System.Collections.Generic;
using psadumpschema;
using psa9dumpagent.Dumpers;
using psadumpagent;
using psa120dumpagent;
using psadumpschema.Types;

namespace psa120dumpagent.Dumpers
{
    public class DatabaseDumper : psa111dumpagent.Dumpers.DatabaseDumper
    {
        public DatabaseDumper(psa9dumpagent.Psa9DumpAgent dumpAgent)
            : base(dumpAgent) {}

        public override List<psadumpschema.DbUser> DumpDbUsers(psadumpschema.Database database)
        {
            List<psadumpschema.DbUser> dbUsers = base.DumpDbUsers(database);
            // Convert.ToInt32 throws FormatException for a non-numeric database id before any rule
            // is looked up.
            dumpRemoteAccessRules(dbUsers, Convert.ToInt32(database.id));
            return dbUsers;
        }

        public override List<psadumpschema.DbUser> DumpDbUsers(Site domain)
        {
            List<psadumpschema.DbUser> dbUsers = base.DumpDbUsers(domain);
            dumpRemoteAccessRules(dbUsers, 0);
            return dbUsers;
        }

        public override Dictionary<string, Dictionary<string, string>> GetDbServersParameters()
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            using (var rs = Db.query("SELECT id, parameters_id FROM DatabaseServers"))
            {
                while (rs.next())
                {
                    var databaseServerId = rs["id"];
                    var parametersId = rs["parameters_id"];
                    var parameters = new Dictionary<string, string>();
                    // A server with no parameters set still gets an entry, holding an empty
                    // dictionary.
                    if (string.IsNullOrEmpty(parametersId))
                    {
                        result[databaseServerId] = parameters;
                        continue;
                    }
                    try
                    {
                        using (var rs2 = Db.query("SELECT parameter, value FROM Parameters WHERE id = ?", parametersId))
                        {
                            while (rs2.next())
                            {
                                // If a parameter name repeats, the later row overwrites the
                                // earlier value.
                                parameters[rs2["parameter"]] = rs2["value"];
                            }
                        }
                        // If loading parameters fails, this line is skipped. The server is then
                        // left out of the result entirely, a warning is logged, and the loop
                        // continues with the next server.
                        result[databaseServerId] = parameters;
                    }
                    catch (Exception e)
                    {
                        DumpEnv.addWarning(string.Format("Cannot load parameters of database server #{0}", databaseServerId), e.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Runs one query per user, keyed by login and database id, and turns each row into a
        /// RuleItem with a parsed access type, IP address and mask. The list is assigned only after
        /// all rows are read, so a failure keeps the user's previous rules. The full exception goes
        /// to the debug log and its message to the warnings, and the remaining users are still
        /// processed.
        /// </summary>
        private void dumpRemoteAccessRules(List<psadumpschema.DbUser> dbUsers, int databaseId)
        {
            foreach(psadumpschema.DbUser dbUser in dbUsers)
            {
                try
                {
                    List<RuleItem> remoteAccessRules = new List<RuleItem>();
                    using (PSASQLRecordSet rs = Db.query(@"SELECT r.type AS type, r.ipAddress AS ipAddress, r.mask AS ipSubnetMask 
                                                           FROM db_users AS u INNER JOIN DatabaseUserRemoteAccessRules AS r ON u.id = r.databaseUserId 
                                                           WHERE u.login = '?' AND u.db_id = ?", dbUser.name, databaseId))
                    {
                        while (rs.next())
                        {
                            remoteAccessRules.Add(new RuleItem()
                                                      {
                                                          accessType = AccessTypeEntity.Parse(rs["type"]),
                                                          ipAddress = new CIpAddress(rs["ipAddress"]),
                                                          ipSubnetMask = rs["ipSubnetMask"]
                                                      });
                        }
                    }
                    dbUser.remoteAccessRules = remoteAccessRules;
                }
                catch(Exception e)
                {
                    DumpEnv.addDebug(String.Format("Cannot backup remote access rules for user '{0}'", dbUser.name), e.ToString());
                    DumpEnv.addWarning(String.Format("Cannot backup remote access rules for user '{0}'", dbUser.name), e.Message);
                }
            }
        }
    }
}
