/*
 * Bundles the project and processor system that a migration step works on; both are set only in
 * the constructor.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.AthenaMigration
{
    public class MigrationStepParameter
    {
        public MigrationStepParameter(Project project, ProcessorSystem processorSystem)
        {
            Project = project;
            ProcessorSystem = processorSystem;
        }

        public Project Project { get; private set; }
        public ProcessorSystem ProcessorSystem { get; private set; }
    }
}
