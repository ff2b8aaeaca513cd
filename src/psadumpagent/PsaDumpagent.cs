/*
 * Base for the agent of one dump format. The constructor stores the environment and the file-name
 * creator, then opens a database connection from the environment's connection string. Subclasses
 * supply the version text and the dump step.
 */
using psadumpschema;

namespace psadumpagent
{
    /// <summary>
    /// Agent of one dump format.
    /// </summary>
    public abstract class PsaDumpagent
    {
        public PsaDumpagent(DumpEnv dumpEnv, FileNameStructureCreator fsCreator)
        {
            DumpEnv = dumpEnv;
            FsCreator = fsCreator;
            Db = new PSASQLConnection(dumpEnv.Params.ConnectionString);
        }

        public DumpEnv DumpEnv { get; }
        public FileNameStructureCreator FsCreator { get; }
        public PSASQLConnection Db { get; }

        public abstract string getDumpVersion();

        public abstract void dump();
    }
}
