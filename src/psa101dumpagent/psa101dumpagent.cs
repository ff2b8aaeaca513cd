// Format 10.1 added nothing that 12.0 builds on; VHostContentBuilder.cs imports its namespace.
namespace psa101dumpagent
{
}
