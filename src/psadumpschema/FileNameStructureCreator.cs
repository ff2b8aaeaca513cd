using System.IO;

namespace psadumpschema
{
    /// <summary>
    /// Names of the files of one dump in its directory.
    /// </summary>
    public class FileNameStructureCreator
    {
        private readonly string m_dumpDirectory;
        private int m_contentCount;

        public FileNameStructureCreator(string dumpDirectory)
        {
            m_dumpDirectory = dumpDirectory;
            Directory.CreateDirectory(dumpDirectory);
        }

        public string getDumpXmlPath()
        {
            return Path.Combine(m_dumpDirectory, "dump.xml");
        }

        /// <summary>
        /// A path for a content archive that no file of the directory has yet.
        /// </summary>
        public string getContentPath(string contentName)
        {
            string path;
            do
            {
                path = Path.Combine(m_dumpDirectory, string.Format("{0}_{1}.zip", contentName, ++m_contentCount));
            }
            while (File.Exists(path));
            return path;
        }
    }
}
