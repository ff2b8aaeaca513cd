/*
 * Common base of the dumpers, adding nothing to DumpObject's accessors.
 */
namespace psa9dumpagent.Dumpers
{
    public abstract class Dumper : DumpObject
    {
        public Dumper(Psa9DumpAgent dumpAgent) : base(dumpAgent)
        {
        }
    }
}
