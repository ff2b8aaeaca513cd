using System.Xml;
using psadumpagent;
using psadumpschema;
using psabackupcommon;

namespace psa9dumpagent
{
    /// <summary>
    /// Common base of dump objects and dumpers.
    /// </summary>
    public class DumpObject
    {
        public DumpObject(Psa9DumpAgent dumpAgent)
        {
            DumpAgent = dumpAgent;
        }

        public Psa9DumpAgent DumpAgent { get; }
        public DumpEnv DumpEnv => DumpAgent.DumpEnv;
        public PSASQLConnection Db => DumpAgent.Db;
        public Config Config => new Config(Db);

        /// <summary>
        /// Loads the object's embedded data, kept per kind (server or domain) and id, and embeds it
        /// when there is some.
        /// </summary>
        protected void getAndEmbedData(object obj)
        {
            Site site = obj as Site;
            using (PSASQLRecordSet rs = Db.query("SELECT data FROM embedded_data WHERE object_type = ? AND object_id = ?",
                       site == null ? "server" : "domain", site == null ? "0" : site.id))
            {
                if (rs.next())
                {
                    var data = new XmlDocument();
                    data.LoadXml(rs["data"]);
                    embedData(obj, data);
                }
            }
        }

        protected virtual void embedData(object obj, XmlDocument data)
        {
            if (obj is Site site)
                site.embeddedData = data.DocumentElement;
            else
                ((Server)obj).embeddedData = data.DocumentElement;
        }
    }
}
