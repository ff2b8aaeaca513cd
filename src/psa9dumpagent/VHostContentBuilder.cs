using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using psadumpagent;
using psadumpschema;

namespace psa9dumpagent
{
    /// <summary>
    /// Packs the content of domains into archives of the dump and references them by Cid.
    /// </summary>
    public abstract class VHostContentBuilder
    {
        public class DomainContent
        {
            public DomainContent(string path, Cid cid)
            {
                Path = path;
                Cid = cid;
            }

            public readonly string Path;
            public readonly Cid Cid;
        }

        // Vhosts already registered, by domain name.
        protected static Dictionary<string, DomainContent> s_domainVhost = new Dictionary<string, DomainContent>();

        protected DumpEnv m_dumpEnv;
        private readonly FileNameStructureCreator m_fsCreator;

        public VHostContentBuilder(PsaDumpagent dumpAgent)
        {
            m_dumpEnv = dumpAgent.DumpEnv;
            m_fsCreator = dumpAgent.FsCreator;
        }

        public abstract void AddDomainVhost(Site domain, Phosting phosting, string vhostPath);

        protected abstract string[] getDomainVhostExcludes();

        /// <summary>
        /// Packs the directory, the top-level names of excludes left out, into an archive of the dump
        /// and adds its Cid to the owner. The panel reads the files as the given user; here this
        /// process reads them.
        /// </summary>
        public void AddDirectoryToContent(Phosting owner, CidType type, string path, object nameObject, string contentName,
            string[] includes, string[] excludes, string user, string password)
        {
            m_dumpEnv.addDebug(string.Format("Pack '{0}' as user '{1}'", path, user));
            string archivePath = m_fsCreator.getContentPath(contentName);
            using (ZipArchive archive = ZipFile.Open(archivePath, ZipArchiveMode.Create))
            {
                // Top-level names are filtered before descending, so excluded trees are not walked.
                foreach (string entry in Directory.EnumerateFileSystemEntries(path))
                {
                    string topName = Path.GetFileName(entry);
                    if ((includes != null && !includes.Contains(topName)) || (excludes != null && excludes.Contains(topName)))
                        continue;
                    IEnumerable<string> files = Directory.Exists(entry)
                        ? Directory.EnumerateFiles(entry, "*", SearchOption.AllDirectories) : new[] { entry };
                    foreach (string file in files)
                    {
                        archive.CreateEntryFromFile(file, Path.GetRelativePath(path, file));
                    }
                }
            }
            owner.content.Add(new Cid { type = type, path = path, file = Path.GetFileName(archivePath) });
        }

        /// <summary>
        /// Registers the directory by its path, to be packed later; nothing is packed now.
        /// </summary>
        public void AddDirectoryToContentRemote(Phosting owner, CidType type, string path, string[] includes, string[] excludes)
        {
            owner.content.Add(new Cid { type = type, path = path });
        }

        public Cid GetCidByType(Phosting owner, CidType type)
        {
            return owner.content.Find(cid => cid.type == type);
        }
    }
}
