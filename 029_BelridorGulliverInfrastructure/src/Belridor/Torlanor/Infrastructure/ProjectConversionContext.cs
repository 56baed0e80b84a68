/*
 * Where a conversion runs: Project (0, the default) or FinalRecordSetGeneration (1).
 */
namespace Belridor.Gulliver.Infrastructure
{
    public enum ProjectConversionContext
    {
        Project,
        FinalRecordSetGeneration,

        // The contexts that the project conversion steps (052) name.
        InteractiveLoad,
        Migration,
        // members named by 007, written here; numbers not in the first commit
        ASBuiltProcess,
        None
    }
}
