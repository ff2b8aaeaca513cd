/*
 * Holds one dump's parameters and collected warnings, and writes debug and warning lines to
 * standard error. dump() builds the file name creator on the dump directory and runs the agent
 * that the subclass supplies for its format.
 */
using System;
using System.Collections.Generic;
using psadumpschema;

namespace psadumpagent
{
    /// <summary>
    /// Environment of one dump: its parameters, its log, and the agent of its format.
    /// </summary>
    public abstract class DumpEnv
    {
        public DumpEnv(DumpParams _params)
        {
            Params = _params;
        }

        public DumpParams Params { get; }

        public List<string> Warnings { get; } = new List<string>();

        public void addDebug(string message)
        {
            Console.Error.WriteLine("debug: " + message);
        }

        public void addDebug(string message, string details)
        {
            addDebug(message + ": " + details);
        }

        public void addWarning(string message, string details)
        {
            // Each warning is kept for the caller and also echoed to standard error at once.
            Warnings.Add(message + ": " + details);
            Console.Error.WriteLine("warning: " + message + ": " + details);
        }

        protected abstract PsaDumpagent getPsaDumpagent(FileNameStructureCreator fsCreator);

        public void dump()
        {
            getPsaDumpagent(new FileNameStructureCreator(Params.DumpDirectory)).dump();
        }
    }
}
