/*
 * Where a conversion runs: Project (0, the default) or FinalRecordSetGeneration (1).
 */
namespace Belridor.Torlanor.Infrastructure
{
    public enum ProjectConversionContext
    {
        Project,
        FinalRecordSetGeneration,
    }
}
