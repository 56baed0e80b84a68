/*
 * For a project with exactly one processor system, assigns every processor that has no system to
 * the system in MigrationStepParameter. Each processor first gets the system's next available
 * address and is then assigned. A failure is reported through ExceptionHandler as
 * CannotProceedWithMigration, or rethrown when no handler is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// This Migration step is executed only when there is exactly one processor system in the file.
    /// This step assigns all the unconnected processors to the selected processor system
    /// </summary>
    internal class ProcessorSystemMigrationStep : IMigrationStepHandler
    {
        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            // Together with the step for more than one system, this covers every count except
            // zero, so a project with no processor system runs neither step.
            return Project.Fetch().AllProcessorSystems.Count == 1;
        }

        public void Execute(MigrationStepParameter migrationStepParameter,
            Action<Exception> ExceptionHandler,
            Action<IAthenaMigrationLogItem> MessageLogger,
            CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                // ToList fixes the list first, because assigning a processor changes the
                // ProcessorSystemAssignedTo value that the query filters on.
                GetUnconnectedProcessors(migrationStepParameter.Project).ToList()
                    .ForEach(processor =>
                    {
                        try
                        {
                            Gulliver.DomainObjects.ProcessorSystem processorSystem = migrationStepParameter.ProcessorSystem;
                            // The one-based address is set on the processor before the processor
                            // is assigned to the system.
                            processor.AddressOfProcessorInSystemOneBased =  processorSystem.GetNextAvailableProcessorNumberInSystem();
                            processorSystem.AssignProcessor(processor);

                        }
                        catch (Exception ex)
                        {
                            // With a handler, the error is reported and the next processor is
                            // still tried. Without one, the rethrow leaves ForEach and stops the
                            // remaining processors.
                            if (ExceptionHandler != null)
                            {
                                ExceptionHandler.Invoke(new CannotProceedWithMigration(ex.Message));
                            }
                            else
                            {
                                throw;
                            }
                        }
                    });
            }
        }

        private System.Collections.Generic.IEnumerable<Processor> GetUnconnectedProcessors(DomainObjects.Project project)
        {
            IReadOnlyCollection<Processor> allProcessors = project.GetRootArea().GetAllProcessors();
            // Deleted processors and processors already in any system are skipped.
            return allProcessors.Where(proc => !proc.IsDeleted && proc.ProcessorSystemAssignedTo == null);
        }
    }
}
