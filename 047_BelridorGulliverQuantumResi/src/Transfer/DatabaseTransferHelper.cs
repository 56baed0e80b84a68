/*
 * Gives the transfer screens one shared entry point for checking and running a configuration
 * transfer. The read-only checks (schema version, remote connection, firmware upgrade, processor
 * response state) either delegate to validators or filter the processor collection, and they can
 * be called at any time. TransferDatabase creates a SystemTransferManager and keeps it in the
 * systemTransferManager field for the length of the run; its finally block disposes the manager
 * and clears the field. IsTransferInProgress and StopTransfer read that same field, so they have
 * an effect only while a run is under way. Device-level transfers run on a separate task with
 * their own manager and never touch that field.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.NetworkFormatter;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.TemplateProjectFramework;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Belridor.Gulliver.QuantumResi.Transfer
{
    /// <summary>
    /// Singleton class that handles all database transfer-related operations.
    /// This class serves as the main coordinator for transferring project data between
    /// the Designer software and processors in the Quantum system.
    /// </summary>
    [BelridorLogging]
    internal class DatabaseTransferHelper : Singleton<DatabaseTransferHelper>
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the DatabaseTransferHelper class.
        /// Private constructor for singleton pattern.
        /// </summary>
        private DatabaseTransferHelper()
        {
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Validates whether the schema versions of the provided processor systems are compatible.
        /// </summary>
        /// <param name="processorSystems">Collection of processor systems to validate</param>
        /// <param name="transferStatusObject">Status object for tracking transfer progress</param>
        /// <returns>True if schema versions are valid; otherwise, false</returns>
        public bool ValidateSchemaVersion(IEnumerable<ProcessorSystemModelView> processorSystems, TransferStatusObject transferStatusObject = null)
        {
            return SchemaVersionValidator.IsSchemaVersionValid(processorSystems, transferStatusObject);
        }

        /// <summary>
        /// Determines if any processor in the collection is connected remotely.
        /// </summary>
        /// <param name="processors">Collection of processors to check</param>
        /// <returns>True if any processor is connected remotely; otherwise, false</returns>
        internal bool IsAnyProcessorConnectedRemotely(IEnumerable<ProcessorModelView> processors)
        {
            // A processor counts only if it has a communication client and that client's type is
            // MQTTCommunicationClient (remote); an empty collection yields false.
            return processors.Any(proc => proc.DoesCommunicationClientExist && Equals(CommunicationClientType.MQTTCommunicationClient, proc.CommunicationClientType));
        }

        /// <summary>
        /// Determines if all responding processors in the collection are connected remotely.
        /// </summary>
        /// <param name="processors">Collection of processors to check</param>
        /// <returns>True if all responding processors are connected remotely; otherwise, false</returns>
        internal bool IsAllRespondingProcessorsConnectedRemotely(IEnumerable<ProcessorModelView> processors)
        {
            // Processors without a communication client are left out, so the check covers only the
            // ones that respond. The query is deferred and is evaluated twice on the next line.
            var respondingProcessors = processors.Where(processor => processor.DoesCommunicationClientExist);
            // The Any() guard makes the result false when nothing responds, because All() on an
            // empty sequence is true. Example: two of three processors respond and both are
            // MQTTCommunicationClient, so the result is true; if the third also responds through another client
            // type, the result is false.
            return respondingProcessors.Any() && respondingProcessors.All(proc => Equals(CommunicationClientType.MQTTCommunicationClient, proc.CommunicationClientType));
        }

        /// <summary>
        /// Determines if any remote processor requires a firmware upgrade.
        /// </summary>
        /// <param name="processors">Collection of processors to check</param>
        /// <returns>True if any remote processor needs an upgrade; otherwise, false</returns>
        public bool IsUpgradeRequiredForRemoteProcessors(IEnumerable<ProcessorModelView> processors)
        {
            // Stays false unless some remote processor fails the version check and also has no LAP
            // client.
            var isUpgradeRequired = false;
            // The validator is created with a null argument and is disposed when the loop ends,
            // including after the early break.
            using (var processorVersionValidator = new ProcessorVersionValidator(null))
            {
                // Only processors reached through an MQTT (remote) client are examined, so local ones
                // never make the result true.
                foreach (var processor in processors.Where(proc => proc.DoesCommunicationClientExist && Equals(CommunicationClientType.MQTTCommunicationClient, proc.CommunicationClientType)))
                {
                    if (!processorVersionValidator.IsProcessorVersionValid(processor))
                    {
                        // A processor whose version is not valid still does not count when it has
                        // a LEAP client; only one without a LEAP client requires an upgrade.
                        if (processor.GetCommunicationClient(CommunicationClientType.LeapCommunicationClient) == null)
                        {
                            isUpgradeRequired = true;
                            // The first match decides the answer, so the remaining processors are
                            // not checked.
                            break;
                        }
                    }
                }
            }

            return isUpgradeRequired;
        }

        /// <summary>
        /// Synchronizes application edits to processors.
        /// </summary>
        /// <param name="transferStatusObject">Status object for tracking sync progress</param>
        /// <param name="processors">Collection of processors to sync with</param>
        /// <returns>True if sync operation started successfully; otherwise, false</returns>
        public bool SyncAppEdits(TransferStatusObject transferStatusObject, IEnumerable<ProcessorModelView> processors)
        {
            // Delegates to the ProjectSyncHelper singleton and returns its result as is.
            return ProjectSyncHelper.Instance.StartProjectSyncProcess(transferStatusObject, processors);
        }

        /// <summary>
        /// Performs database transfer operations to the specified processor systems.
        /// Manages the entire transfer process including validation, execution, and error handling.
        /// </summary>
        /// <param name="processorSystems">Collection of processor systems to transfer data to</param>
        /// <param name="transferStatusObject">Status object for tracking transfer progress</param>
        /// <param name="shouldTransferToDevices">Whether to also transfer data to individual devices</param>
        /// <param name="forceFullTransfer">Whether to force a complete transfer regardless of delta changes</param>
        /// <param name="cancellationToken">Token for cancelling the operation</param>
        /// <exception cref="OperationCanceledException">Thrown when the operation is cancelled</exception>
        /// <exception cref="Exception">Thrown when transfer fails due to communication or other issues</exception>
        public void TransferDatabase(IEnumerable<ProcessorSystemModelView> processorSystems,
            TransferStatusObject transferStatusObject, bool shouldTransferToDevices, bool forceFullTransfer, CancellationToken cancellationToken)
        {
            // When communication mode is not online, the method returns without doing anything: it
            // raises nothing and leaves the field untouched.
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                // Auto-save stays blocked for the whole run, including the finally block, and is
                // re-enabled when the using block ends.
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    // Starts as Unknown; only the two catch blocks change it, and finally passes
                    // it to the analytics logger.
                    TransferOutcome outcome = TransferOutcome.Unknown;
                    try
                    {
                        // Assigned to the field before any other step, so that
                        // IsTransferInProgress and StopTransfer on the singleton can reach this
                        // run's manager.
                        systemTransferManager = new SystemTransferManager(processorSystems, transferStatusObject, shouldTransferToDevices, forceFullTransfer);
                        // Cancellation is checked both before and after Project.BeginTransfer, so
                        // a request made during setup stops the run before the database transfer
                        // starts; finally still runs in either case.
                        cancellationToken.ThrowIfCancellationRequested();
                        Project.BeginTransfer();
                        cancellationToken.ThrowIfCancellationRequested();
                        // Guid.Empty is passed on when no templated system exists or when it has
                        // no SystemID.
                        Guid templatedSystemID = Guid.Empty;
                        var templatedSystem = TemplatedProjectServicesContainer.GetTemplatedSystemDBService().TemplatedSystem;
                        if (templatedSystem != null)
                        {
                            if (templatedSystem.SystemID.HasValue)
                            {
                                templatedSystemID = templatedSystem.SystemID.Value;
                            }
                        }
                        // The transfer itself runs here, on the caller's thread, and receives the
                        // token for its own cancellation checks.
                        systemTransferManager.TransferDatabase(templatedSystemID, cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                        // don't log here, automatic logging by belridor log will take care of this
                        outcome = TransferOutcome.UserCancelled;
                        // The outcome is recorded for analytics first, then the cancellation is
                        // rethrown so the caller sees it.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure is recorded, passed to ExceptionProcessor as Critical
                        // and rethrown unchanged.
                        outcome = TransferOutcome.UnexpectedFailure;
                        ExceptionProcessor.ProcessException(ex, ExceptionSeverity.Critical);
                        throw;
                    }
                    finally
                    {
                        // The field is null when the SystemTransferManager constructor threw, so
                        // analytics are logged only when a manager was actually created.
                        if (systemTransferManager != null)
                        {
                            ReconnectionAnalyticsLogger.LogAllReconnectionAnalytics(systemTransferManager, outcome);
                        }                        
                        // Project.AfterTransfer runs on success, cancellation and failure alike.
                        Project.AfterTransfer();
                        // The last step disposes the manager and clears the field; after this,
                        // IsTransferInProgress returns false and StopTransfer does nothing.
                        ResetTransferManager();
                    }
                }
            }
        }

        /// <summary>
        /// Determines if current processor connection states legitimize a database transfer.
        /// Checks processor connection states and determines if up to 2 processors are offline
        /// and performs other validations required for project transfer.
        /// </summary>
        /// <param name="processors">Collection of processors to validate</param>
        /// <returns>ProcessorsResponse variable indicating which processors will not receive project data</returns>
        public ProcessorsResponse ValidateProcessorCommunication(IEnumerable<ProcessorModelView> processors)
        {
            // Delegates to the current project's domain model view with a true flag and returns
            // its ProcessorsResponse unchanged.
            return ProjectModelView.GetInstance.DomainModelView.GetProcessorResponseState(processors, true);
        }

        /// <summary>
        /// Checks if a transfer operation is currently in progress.
        /// </summary>
        /// <returns>True if transfer is in progress; otherwise, false</returns>
        public bool IsTransferInProgress()
        {
            // Returns false whenever no transfer manager exists, which is the case outside
            // TransferDatabase.
            return systemTransferManager?.IsTransferInProgress() ?? false;
        }

        /// <summary>
        /// Stops an ongoing transfer operation by cancelling the transfer.
        /// </summary>
        public void StopTransfer()
        {
            // Does nothing when no manager exists; otherwise it asks the running manager to
            // cancel. This is how a caller other than the one blocked in TransferDatabase stops
            // the run.
            systemTransferManager?.CancelTransfer();
        }

        /// <summary>
        /// Transfers device-specific data to processors asynchronously.
        /// </summary>
        /// <param name="transferType">Type of device transfer to perform</param>
        /// <param name="processorSystems">Collection of processor systems</param>
        /// <param name="postTransferAction">Action to execute after transfer completion</param>
        public void TransferToDevices(TransferType transferType, IEnumerable<ProcessorSystemModelView> processorSystems, Action postTransferAction)
        {
            // Returns at once; the device transfer runs on a thread-pool task with its own
            // DeviceTransferManager.
            Task.Run(() =>
            {
                using (AutoSaveManager.Instance.DisableBlock())
                {
                    // The manager lives only for the ShowDeviceTransferStatus call and is disposed
                    // even if that call throws.
                    using (var deviceTransferManager = new DeviceTransferManager(processorSystems))
                    {
                        deviceTransferManager.ShowDeviceTransferStatus(transferType);
                    }
                }
            }).ContinueWith(task =>
            {
                // The continuation is created without options, so postTransferAction runs after
                // the task ends whether it completed or faulted. An exception from the transfer is
                // not rethrown here.
                postTransferAction.Invoke();
            });
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Resets the transfer manager by disposing of the current instance and setting it to null.
        /// </summary>
        private void ResetTransferManager()
        {
            // The null check lets this run when the constructor failed or when the method is
            // called a second time.
            if (systemTransferManager != null)
            {
                systemTransferManager.Dispose();
                systemTransferManager = null;
            }
        }
        #endregion

        #region Privates and overrides
        /// <summary>
        /// Called during cleanup to dispose of singleton resources.
        /// </summary>
        protected override void OnCleanUp()
        {
            // Cleaning up this singleton also cleans up the DatabaseDefinitionManager singleton.
            Singleton<DatabaseDefinitionManager>.Cleanup();
        }

        /// <summary>
        /// Holds the manager of the run in progress; it is non-null only between its creation in
        /// TransferDatabase and ResetTransferManager.
        /// </summary>
        private SystemTransferManager systemTransferManager;
        /// <summary>
        /// Gets the logger instance for this class.
        /// </summary>
        private static ILogger<DatabaseTransferHelper> Log => BelridorLogging<DatabaseTransferHelper>.Log;
        #endregion
    }
}
