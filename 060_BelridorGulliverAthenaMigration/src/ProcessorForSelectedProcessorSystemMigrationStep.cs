/*
 * Reduces a project with several processor systems to the one chosen in MigrationStepParameter.
 * Execute first runs the cross-connection evaluator on its error rules and logs a Duplicate entry
 * for each audited object that has a link owned by a processor of the chosen system. It then
 * disables autosave, deletes every processor that is unassigned or assigned to another system, and
 * deletes the other processor systems on the application dispatcher. Any exception is logged and
 * reported through ExceptionHandler as CannotProceedWithMigration. The finally block re-enables
 * autosave on every path.
 */
using System;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.AthenaMigration
{
    /// <summary>
    /// Logs cross-connection warnings for devices linked to the selected processor system, deletes processors that are
    /// unconnected or belong to other processor systems and then deletes the other processor systems
    /// </summary>
    [CoreInfrastructure.Logging.BelridorLogging]
    internal class ProcessorForSelectedProcessorSystemMigrationStep : IMigrationStepHandler
    {
        private static ILogger<ProcessorForSelectedProcessorSystemMigrationStep> Log => CoreInfrastructure.Logging.BelridorLogging<ProcessorForSelectedProcessorSystemMigrationStep>.Log;

        /// <summary>
        /// Only runs for files with more than one processor system
        /// </summary>
        public bool IsApplicable(MigrationStepParameter migrationStepParameter)
        {
            // This counts the systems on the project returned by Project.Fetch(), not on the
            // project in the parameter. A project with exactly one system is taken by
            // ProcessorSystemMigrationStep instead.
            return Project.Fetch().AllProcessorSystems.Count > 1;
        }

        public void Execute(MigrationStepParameter migrationStepParameter,
            Action<Exception> ExceptionHandler,
            Action<IAthenaMigrationLogItem> MessageLogger,
            CancellationToken cancellationToken)
        {
            try
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    var crossConnectionEvaluator = Singleton<ServiceLocator>.Instance.Get<Belridor.Gulliver.DomainObjects.ICrossConnectionEvaluator>();
                    // The evaluation runs before any processor is deleted, so links to the chosen
                    // system's processors still exist when the loop below checks them.
                    crossConnectionEvaluator.Evaluate(CrossSystemEvaluationType.Error);
                    foreach (ProjectDomainObjectBase domainObject in crossConnectionEvaluator.DomainObjectsWithAuditErrors)
                    {
                        // For example, an object with audit errors that has a link owned by a
                        // processor of the chosen system is logged. An object linked only to
                        // processors of other systems is not logged.
                        if (domainObject
                            .GetLinksAssignedTo()
                            .Any(x => x.GetOwnerLinkNode().ConnectableOwner is Processor && ((x.GetOwnerLinkNode().ConnectableOwner as Processor).ProcessorSystemAssignedTo == migrationStepParameter.ProcessorSystem)))
                        {

                            var message = new AthenaMigrationLogItem(domainObject.ObjectType,
                                                                        DomainObjectUtilities.GetFullPathNameForCrossConnectionWarning(domainObject),
                                                                        ActionType.Duplicate,
                                                                        ActionReasonType.DeviceInCrossConnection);
                            // The call is null-conditional, so no warning is sent when no logger
                            // is supplied.
                            MessageLogger?.Invoke(message);
                        }
                    }

                    // Autosave stays off during the deletions. The finally block turns it on again
                    // even when cancellation skipped this line or an exception was thrown earlier.
                    AutoSaveManager.Instance.Disable();

                    //Delete Unconnected processors or processors belong to other processor systems
                    GetUnconnectedOrOtherSystemProcessors(migrationStepParameter).ToList()
                        .ForEach(processor =>
                        {
                            DeviceHelper.Delete(processor, ExceptionHandler, MessageLogger, cancellationToken,
                                ActionReasonType.NotConectedOnSelectedProcessorSystem);
                        });

                    // ToList takes a snapshot so that deleting a system does not change the
                    // collection being enumerated. The chosen system is kept by matching its Id.
                    foreach (ProcessorSystem processorSystem in Project.Fetch()
                        .AllProcessorSystems
                        .ToList()
                        .Where(ps => ps.Id != migrationStepParameter.ProcessorSystem.Id))
                    {
                        // Each Delete runs through the application dispatcher, which is the WPF UI
                        // thread.
                        UtilityFunctions.RunOnApplicationDispatcher(() =>
                        {
                            processorSystem.Delete();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Athena Migration | Unable to delete processor or the processor system.");

                // Only the message of the original exception is passed on, while the full
                // exception goes to the log above.
                ExceptionHandler.Invoke(new CannotProceedWithMigration(ex.Message));
            }
            finally
            {
                AutoSaveManager.Instance.Enable();
            }
        }

        private System.Collections.Generic.IEnumerable<Processor> GetUnconnectedOrOtherSystemProcessors(MigrationStepParameter migrationStepParameter)
        {
            // For example, if the chosen system's Id is 2, a processor with no system or with
            // system Id 1 is returned and deleted, and one with Id 2 is kept. A processor already
            // marked deleted is never returned.
            return migrationStepParameter.Project.GetRootArea().GetAllProcessors()
                .Where(proc => !proc.IsDeleted
                && (proc.ProcessorSystemAssignedTo == null
                    || proc.ProcessorSystemAssignedTo.Id != migrationStepParameter.ProcessorSystem.Id));
        }
    }
}
