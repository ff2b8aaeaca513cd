/*
 * Sets up the shared test state. It recreates the psa_test MySQL database from psa.sql and
 * data.sql in the output directory, then writes sample files under a vhosts folder in a unique
 * temp root. Finally it takes one default dump through the 12.0 environment. Dump can run more
 * dumps with other flags, each into its own new directory.
 */
using System;
using System.IO;
using System.Xml.Linq;
using MySqlConnector;
using psadumpagent;

namespace Tests
{
    /// <summary>
    /// A database made from db/psa.sql and data.sql, a vhosts folder, and dumps of them through
    /// the 12.0 env. .ci/run makes the database user.
    /// </summary>
    public class DumpFixture
    {
        public const string Server = "Server=localhost;User ID=psadump;Password=psadump;";
        public const string ConnectionString = Server + "Database=psa_test";
        /// <summary>
        /// A fresh GUID per fixture keeps separate runs from sharing files.
        /// </summary>
        public readonly string Root = Path.Combine(Path.GetTempPath(), "psa120dump-" + Guid.NewGuid().ToString("N"));
        public string Vhosts => Path.Combine(Root, "vhosts");

        public DumpFixture()
        {
            // Sent as one batch. USE comes before the two scripts so their tables land in the
            // newly created database.
            Execute(Server, "DROP DATABASE IF EXISTS psa_test; CREATE DATABASE psa_test; USE psa_test;"
                + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "psa.sql"))
                + File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.sql")));
            // The files under logs and error_docs let the tests check that logs are left out of
            // the vhosts archive and that error documents are packed on their own.
            WriteFile("example.test/httpdocs/index.html");
            WriteFile("example.test/logs/access.log");
            WriteFile("example.test/error_docs/404.html");
            WriteFile("shop.example.test/httpdocs/index.html");
            WriteFile("blog.example.test/httpdocs/index.html");
            // Runs last, after the database and files exist.
            Default = Dump();
        }

        public Result Default { get; }

        public record Result(XDocument Xml, string Directory, DumpEnv Env);

        public Result Dump(bool migration = false, bool deferred = false)
        {
            // Each dump gets a new directory, so repeated dumps never collide.
            string directory = Path.Combine(Root, "dump-" + Guid.NewGuid().ToString("N"));
            var env = new psa120dumpagent.PsaDumpEnv(new DumpParams(ConnectionString, directory, Vhosts)
            {
                MigrationMode = migration,
                m_deferredContentMode = deferred
            });
            env.dump();
            // The environment is returned so that tests can read what it collected, such as
            // Warnings.
            return new Result(XDocument.Load(Path.Combine(directory, "dump.xml")), directory, env);
        }

        public static void Execute(string connectionString, string sql)
        {
            using var connection = new MySqlConnection(connectionString);
            connection.Open();
            new MySqlCommand(sql, connection).ExecuteNonQuery();
        }

        private void WriteFile(string name)
        {
            string path = Path.Combine(Vhosts, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Each file's content is its own relative name.
            File.WriteAllText(path, name);
        }
    }
}
