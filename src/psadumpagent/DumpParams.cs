namespace psadumpagent
{
    /// <summary>
    /// What the backup manager hands to a dump: where to read from and where to write to.
    /// </summary>
    public class DumpParams
    {
        public DumpParams(string connectionString, string dumpDirectory, string vhostsDirectory)
        {
            ConnectionString = connectionString;
            DumpDirectory = dumpDirectory;
            VhostsDirectory = vhostsDirectory;
        }

        public string ConnectionString { get; }
        public string DumpDirectory { get; }
        public string VhostsDirectory { get; }
        public bool MigrationMode { get; set; }

        // Content is registered by path and packed later instead of archived now.
        public bool m_deferredContentMode;
    }
}
