/*
 * Reads the panel version from the version row of the misc table and parses it with
 * System.Version; for example, "12.0.18" gives major 12, minor 0, build 18.
 */
using System;
using psadumpagent;

namespace psabackupcommon
{
    /// <summary>
    /// Panel settings kept in its database.
    /// </summary>
    public class Config
    {
        private readonly PSASQLConnection m_db;

        public Config(PSASQLConnection db)
        {
            m_db = db;
        }

        public Version getPSAVersion()
        {
            using (PSASQLRecordSet rs = m_db.query("SELECT val FROM misc WHERE param = ?", "version"))
            {
                rs.next();
                return new Version(rs["val"]);
            }
        }
    }
}
