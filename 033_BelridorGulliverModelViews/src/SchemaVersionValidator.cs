/*
 * Checks, before a transfer, that every selected processor runs an acceptable firmware version.
 * The public overloads gather processors and optionally reset a transfer status object, then share
 * one private check. The private check runs only in online communication mode and validates
 * processors in parallel through one ProcessorVersionValidator. The first invalid processor stops
 * the loop and makes the result false. Any exceptions from the loop are logged and merged into a
 * single ProcessorVersionNotFoundException.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public class SchemaVersionValidator
    {
        #region Private Properties
        private static ILogger<SchemaVersionValidator> Log => BelridorLogging<SchemaVersionValidator>.Log;
        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// Determines whether all processors have the valid schema for the QS Software.
        /// </summary>
        /// <returns>True if all processors have valid schema, else false.</returns>
        public static bool IsSchemaVersionValid(IEnumerable<ProcessorSystemModelView> processorSystems,
            TransferStatusObject transferStatusObject)
        {
            // Only processors selected for transfer that are activated and have a communication
            // client are checked, so inactive or unconnected ones never affect the result.
            var processors = processorSystems.SelectMany(system => system.SelectedProcessorsForTransfer.Where(proc =>
                    proc.IsActivated && proc.DoesCommunicationClientExist)).ToList();
            // The status total is the number of systems, not processors, and the status is reset
            // before any processor is checked.
            InitializeTransferStatus(transferStatusObject, processorSystems.Count());
            // Without the status object the processors are checked the same way; only the progress
            // reporting differs.
            return IsSchemaVersionValid(processors, transferStatusObject);
        }

        /// <summary>
        /// Determines whether all processors in a project have valid schema for the QS Software.
        /// </summary>
        public static bool IsSchemaVersionValid(IEnumerable<ProcessorModelView> processors)
        {
            // A null status object is passed on to ProcessorVersionValidator, so this overload
            // validates with no transfer progress attached.
            return IsSchemaVersionValid(processors, null);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Determines whether all processors have the valid schema for the QS Software.
        /// </summary>
        private static bool IsSchemaVersionValid(IEnumerable<ProcessorModelView> processors,
            TransferStatusObject transferStatusObject)
        {
            // Starts true and is only ever set to false, so offline mode or an empty processor
            // list both return true.
            bool isVersionValid = true;

            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                using (ProcessorVersionValidator processorVersionValidator = new ProcessorVersionValidator(transferStatusObject))
                {
                    try
                    {
                        // Parallel.ForEach wraps every exception thrown by the body in one
                        // AggregateException, which the catch below unpacks.
                        Parallel.ForEach(processors, (processor, state) =>
                        {
                            if (!processorVersionValidator.IsProcessorVersionValid(processor))
                            {
                                isVersionValid = false;
                                // Stop prevents new iterations from starting, but iterations
                                // already running still finish.
                                state.Stop();
                            }
                        });
                    }
                    catch (AggregateException e)
                    {
                        var sb = new StringBuilder();
                        // Flatten unwraps nested AggregateExceptions so every inner failure is
                        // visited once.
                        foreach (var ex in e.Flatten().InnerExceptions)
                        {
                            // ProcessorVersionNotFoundException is an expected outcome, so only
                            // other exception types are logged with their stack trace.
                            if (!(ex is ProcessorVersionNotFoundException))
                            {
                                var muffedException = $"Error message:{ex.Message}{Environment.NewLine}stack-trace:{ex.StackTrace}";

                                Log.LogError("{ExceptionErrorMessage}", muffedException);
                            }

                            sb.AppendLine(ex.Message);
                        }

                        // Every message, one per line, goes into one
                        // ProcessorVersionNotFoundException, so callers only need to catch that
                        // type.
                        throw new ProcessorVersionNotFoundException(sb.ToString());
                    }
                }
            }

            return isVersionValid;
        }

        private static void InitializeTransferStatus(TransferStatusObject transferStatusObject, int systemCount)
        {
            // A null status object is allowed and leaves nothing to reset.
            if (transferStatusObject != null)
            {
                transferStatusObject.CurrentTransferSystem = string.Empty;
                transferStatusObject.CurrentTransferObjectTypeStatus = TransferStatusObject.TransferPhase.InComp;
                transferStatusObject.TotalNumberOfSystems = systemCount;
            }
        }

        #endregion Private Methods
    }
}
