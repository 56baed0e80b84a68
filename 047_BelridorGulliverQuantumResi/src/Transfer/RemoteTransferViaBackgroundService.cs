/*
 * Runs one room's bulk remote transfer as a background job. The constructor reads the room id,
 * place id and transfer session id from the command-line arguments. Execute then calls Transfer,
 * which opens the room database, rejects server-mode rooms, syncs the project name with the cloud,
 * sends the database to the processors and finally asks for the room database to be uploaded.
 * Every failure found along the way is turned into SystemSessionError objects and reported to the
 * cloud, tagged with the place, session and room ids. CleanUp runs whether the transfer succeeds
 * or fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Belridor.ProcessorTransfer;
using Belridor.ProcessorTransfer.BulkRemoteTransfer;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using BulkTransferSystemUploadErrorTypes = Belridor.Gulliver.TelsaTra.SystemSessionErrorTypeString;
using ProcessorUpgradeServiceErrorCodes = Belridor.Gulliver.TelsaTra.SystemSessionErrorTypeString;

// ReSharper disable CheckNamespace
namespace Belridor.Gulliver.QuantumResi.Transfer
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// Remote transfer operations via the rehydrated system DB.
    /// </summary>
    /// <seealso cref="DesignerAsBackgroundServiceForTemplatedSystem"/>
    [BelridorLogging]
    public class RemoteTransferViaBackgroundService : DesignerAsBackgroundServiceForTemplatedSystem
    {
        #region Constants

        /// <summary>
        /// Name of the directory location housing the system database
        /// </summary>
        private const string DBDirectoryName = "Latest";

        /// <summary>
        /// Filename format for the system cluster DB given the id of the system cluster (room) being studied
        /// </summary>
        private const string DBFileNameSystemIdFormat = "{0}.sqlite";
        #endregion

        #region Fields

        /// <summary>
        /// Id of the transfer session, taken from the command line args
        /// </summary>
        private string transferSessionId = "";
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new Transfer background service
        /// </summary>
        /// <param name="args">Array of string transfer service command line args</param>
        /// <param name="userManager">Reference to user manager instance</param>
        public RemoteTransferViaBackgroundService(string[] args, IUserManager userManager)
            : base(args, userManager)
        {
            // Args comes from the base class; if it is null, construction stops with an
            // ArgumentException naming the args parameter.
            if(Args == null)
            {
                throw new ArgumentException(null, nameof(args));
            }
            // systemClusterId and placeId are inherited fields, read here from the prefixed
            // arguments; SqLiteFilePath and all cloud reports depend on them.
            systemClusterId = Args.GetArgument<Guid>("-SystemId=");
            placeId = Args.GetArgument<Guid>("-PlaceId=");
            // Blank arguments are skipped; if several arguments carry the session prefix, the last
            // one wins.
            foreach (var arg in Args.RawArgs.Where(a => !String.IsNullOrWhiteSpace(a)))
            {
                if (arg.Contains("-transferSessionId="))
                {
                    // Only the prefix is cut out at its position, so "-transferSessionId=abc"
                    // gives "abc", and any text before the prefix is kept.
                    transferSessionId = arg.Remove(arg.IndexOf("-transferSessionId="), "-transferSessionId=".Length);
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Path to the system DB for Transfer, given the system cluster ID
        /// </summary>
        private string SqLiteFilePath
        {
            get
            {
                // Builds TransferLogFileDirectory/Latest/{systemClusterId}.sqlite, with the Guid
                // in its default hyphenated form; this is the file handed to the remote transfer
                // request.
                return Path.Combine(GulliverCoreConfiguration.Instance.TransferLogFileDirectory, Path.Combine(DBDirectoryName, string.Format(DBFileNameSystemIdFormat, systemClusterId)));
            }
        }

        /// <summary>
        /// Logger for this service
        /// </summary>
        private static ILogger<RemoteTransferViaBackgroundService> Log
        {
            get
            {
                // Every instance shares the one static logger from BelridorLogging.
                return BelridorLogging<RemoteTransferViaBackgroundService>.Log;
            }
        }

        /// <summary>
        /// Executes the bulk transfer, through the remote transfer process.
        /// </summary>
        private (bool success, IEnumerable<SystemSessionError<ISystemSessionError>> errorDetails) Transfer()
        {
            try
            {
                Log.LogInformation("Bulk Remote Transfer | Begins with Transfer session Id : {TransferSessionId} and System cluster Id : {SystemClusterId}", transferSessionId, systemClusterId);
                // The room must be opened first; the server-mode check, name sync and transfer all
                // act on the opened project.
                var (systemOpenSuccessful, systemSessionErrorDetails) = OpenTemplatedSystem();
                if (!systemOpenSuccessful)
                {
                    Log.LogError("Bulk Remote Transfer | Failed | Could not open room");
                    // Uses the error returned by the open call if there is one; otherwise it falls
                    // back to a generic DbGenerationError, so the cloud always gets at least one
                    // error.
                    var systemSessionErrorsList = systemSessionErrorDetails is not null ? new List<SystemSessionError<ISystemSessionError>> { systemSessionErrorDetails } : [GetSystemSessionError(BulkTransferSystemUploadErrorTypes.DbGenerationError)];
                    systemSessionErrorsList?.ForEach(sessionError => ReportErrorToCloud(sessionError));
                    return (false, systemSessionErrorsList as IEnumerable<SystemSessionError<ISystemSessionError>>);
                }

                // Server-mode rooms are only rejected after a successful open, because the check
                // reads Project.Instance; the error text is localized through the I18N reader.
                if(Project.Instance.IsOnPremProject)
                {
                    Log.LogError("Bulk Remote Transfer | Failed | Room with System cluster Id : {SystemClusterId} is a server mode room", systemClusterId);
                    var serverModeError = GetSystemSessionError(BulkTransferSystemUploadErrorTypes.DbGenerationError, new[] { BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)"bulkTransfer.systemResult.serverModeNotSupportedError") });
                    ReportErrorToCloud(serverModeError);
                    return (false, new[] { serverModeError });
                }

                // A failed name sync is caught and logged inside the method, so it never stops the
                // transfer.
                SyncTemplatedProjectNameWithCloudName();

                // Perform remote transfer
                var (transferSuccessful, transferErrorDetails) = TransferDatabase();
                // Each step error is reported to the cloud one by one; copying them into a List
                // allows ForEach and gives the caller a materialized sequence.
                if (!transferSuccessful)
                {
                    var sessionErrors = new List<SystemSessionError<ISystemSessionError>>(transferErrorDetails);
                    sessionErrors.ForEach(sessionError => ReportErrorToCloud(sessionError));
                    return (false, sessionErrors);
                }

                // The upload runs only after a successful transfer, and an upload failure is only
                // logged, so Transfer still returns true.
                UploadRoomDatabase();

                // On success the error details are null here, while
                // GetSystemSessionResultFromTransferResult returns an empty list on success.
                return (true, default);
            }
            catch(Exception ex)
            {
                // Unexpected exceptions, including ones from the blocking upload calls, are logged
                // and reported to the cloud as a generic DbGenerationError, which is also returned.
                Log.LogError(ex, "Bulk Remote Transfer | Exception received while bulk remote transfer");
                var exceptionError = GetSystemSessionError(BulkTransferSystemUploadErrorTypes.DbGenerationError);
                ReportErrorToCloud(exceptionError);
                return (false, new[] { exceptionError });
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions.
                CleanUp();
            }
        }

        /// <summary>
        /// Transfers the database from Designer to the processor using remote transfer
        /// </summary>
        private (bool success, IEnumerable<SystemSessionError<ISystemSessionError>> errorDetails) TransferDatabase()
        {
            var bulkTransferViaRemote = new SingleProcessorTransferForBulkTransfer();
            // The request carries everything the remote transfer needs: place, room id, path to
            // the room database and the session id for the cloud.
            var transferRequest = new RemoteTransferViaBackgroundWorkerRequest(placeId, systemClusterId, SqLiteFilePath, transferSessionId);
            return GetSystemSessionResultFromTransferResult(bulkTransferViaRemote.Transfer(transferRequest));
        }

        /// <summary>
        /// Uploads the system cluster database to CSS
        /// </summary>
        private void UploadRoomDatabase()
        {
            Log.LogInformation("Bulk Remote Transfer | Sending upload request for RoomDB associated with SystemId: {SystemClusterId} to CSS", systemClusterId);
            TemplatedProjectSaveBackendService fileSaveBackendService = new();

            var saveMetaDataService = PlaceFirstServicesContainer.GetBelridorConnectSaveMetaDataService();
            // Sets the save metadata to CreateControlSystem before the save, so the upload is
            // recorded as that kind of version operation.
            saveMetaDataService.SetSaveMetaData(Belridor.Gulliver.Infrastructure.DatabaseFramework.VersionOperationTypes.CreateControlSystem, false);

            // Blocks this background thread until the upload request finishes; because of .Result,
            // a fault surfaces as an AggregateException and lands in the catch in Transfer.
            var result = Task.Run(async () => await fileSaveBackendService.SaveTemplateSystemAndSendUploadRequest(new SyncStatusObserverForBackgroundService(), new SystemEscalationDataProviderForBackgroundService(), CancellationToken.None, string.Empty)).Result;

            if (result.Item1)
            {
                Log.LogInformation("Bulk Remote Transfer | Upload request for RoomDB (SystemId: {SystemClusterId}) sent to CSS successfully", systemClusterId);
                return;
            }

            Log.LogError("Bulk Remote Transfer | Failed to send upload request for RoomDB (SystemId: {SystemClusterId}) to CSS. Error: {ErrorMessage}", systemClusterId, result.Item2);
        }

        /// <summary>
        /// Updates Templated System DB name, if updated during migration(from Designer)
        /// </summary>
        private static void SyncTemplatedProjectNameWithCloudName()
        {
            try
            {
                // PlaceId! only silences the compiler; if PlaceId is null, .Value throws
                // InvalidOperationException, which the catch below logs.
                var project = Project.Fetch();
                TemplatedProjectSaveBackendService fileSaveBackendService = new();
                var projectName = Task.Run(() => fileSaveBackendService.GetCloudEntityName(project.PlaceIntegrationDetails.PlaceId!.Value, new SyncStatusObserverForBackgroundService())).Result;
                // The local name changes only when the cloud returns a non-blank name that differs
                // from it, so a blank cloud reply keeps the current name.
                if (!String.IsNullOrWhiteSpace(projectName) && (project.Name != projectName))
                {
                    project.Name = projectName;
                    Log.LogInformation("Bulk Remote Transfer | Templated System DB name updated to {ProjectName}", project.Name);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Bulk Remote Transfer | Name could not be updated");
            }
        }

        /// <summary>
        /// Parses the ErrorDetails sent by UpgradeService
        /// </summary>
        /// <param name="upgradeErrors"></param>
        /// <returns>List of all errors</returns>
        private static IEnumerable<SystemSessionError<ISystemSessionError>> ParseMultiSystemSessionErrorsResponse(Dictionary<string, List<ProcessorDescription>> upgradeErrors)
        {
            var systemSessionErrorList = new List<SystemSessionError<ISystemSessionError>>();
            // A null map yields an empty list, so callers can always AddRange the result.
            if (upgradeErrors == null)
            {
                return systemSessionErrorList;
            }
            // Assign required values to the correct system session error format
            foreach (var upgradeError in upgradeErrors)
            {
                // Only these three keys are translated; any other error code is dropped silently.
                switch (upgradeError.Key)
                {
                    case ProcessorUpgradeServiceErrorCodes.SystemStateChanged:
                        systemSessionErrorList.Add(new SystemSessionError<ISystemSessionError>()
                        {
                            ErrorType = BulkTransferSystemUploadErrorTypes.SystemStateChanged
                        });
                        break;
                    case ProcessorUpgradeServiceErrorCodes.CommunicationError:
                        var communicationErrorDetails = new CommunicationErrorDetails();
                        // With a null processor list, Processors keeps its default value while the
                        // error itself is still added.
                        if (upgradeError.Value != null)
                        {
                            communicationErrorDetails.Processors = upgradeError.Value.ToArray();
                        }
                        systemSessionErrorList.Add(new SystemSessionError<ISystemSessionError>()
                        {
                            ErrorType = BulkTransferSystemUploadErrorTypes.CommunicationError,
                            ErrorDetails = communicationErrorDetails
                        });
                        break;
                    case ProcessorUpgradeServiceErrorCodes.ProcessorRequiresFirmwareUpdate:
                        var processorRequiresFirmwareUpdateErrorDetails = new ProcessorRequiresFirmwareUpdateErrorDetails();
                        if (upgradeError.Value != null)
                        {
                            processorRequiresFirmwareUpdateErrorDetails.Processors = upgradeError.Value.ToArray();
                        }
                        systemSessionErrorList.Add(new SystemSessionError<ISystemSessionError>()
                        {
                            ErrorType = BulkTransferSystemUploadErrorTypes.ProcessorRequiresFirmwareUpdate,
                            ErrorDetails = processorRequiresFirmwareUpdateErrorDetails
                        });
                        break;
                }
            }
            return systemSessionErrorList;
        }

        /// <summary>
        /// Reports Bulk Transfer error to cloud for each Error
        /// </summary>
        /// <param name="bulkTranferErrorDto"></param>
        private void ReportErrorToCloud(SystemSessionError<ISystemSessionError> bulkTranferErrorDto)
        {
            PlaceFirstServicesContainer
                .GetBulkTransferMessageProcessingService()
                .ReportBulkTransferErrorToCloud(placeId, transferSessionId, systemClusterId, bulkTranferErrorDto);
        }

        #endregion

        /// <summary>
        /// Get System Session Result From Transfer Result
        /// </summary>
        /// <param name="transferResult"></param>
        /// <returns></returns>
        public static (bool success, IEnumerable<SystemSessionError<ISystemSessionError>> errorDetails) GetSystemSessionResultFromTransferResult(ITransferResult transferResult)
        {
            List<SystemSessionError<ISystemSessionError>> result = new List<SystemSessionError<ISystemSessionError>>();
            // On success the step results are not read at all and the returned list is empty.
            if (transferResult.Success)
            {
                return (true, result);
            }
            // Only steps with Failed status are mapped, so one failed transfer can produce several
            // errors, one or more per failed step.
            foreach (var stepResult in transferResult.TransferStepResults.Values.Where(stepResult => stepResult.Status == TransferStepStatus.Failed))
            {
                Log.LogError("Bulk Remote Transfer | Transfer step: {StepType} failed with Data: {StepResultData}", stepResult.StepType, (string)JsonConvert.SerializeObject(stepResult.Data));
                // dynamic is needed because some branches give one SystemSessionError and the
                // connectivity branches give a sequence; the type check below picks Add or
                // AddRange. For CheckProcessorConnectionStatus, a null Data passes null on,
                // which the parser turns into an empty list.
                dynamic error = stepResult.StepType switch
                {
                    TransferStepType.CheckProcessorActivationStatus => GetSystemSessionError(BulkTransferSystemUploadErrorTypes.NoProcessorFoundForSystem),
                    TransferStepType.RunAuditRules => GetSystemSessionError(BulkTransferSystemUploadErrorTypes.DbGenerationError, stepResult.Data.AuditErrorMessages),
                    TransferStepType.UpgradeProcessorFirmware => ParseMultiSystemSessionErrorsResponse(stepResult.Data.ProcessorConnectivityErrors),
                    TransferStepType.SyncProcessorTweak => GetSystemSessionError(BulkTransferSystemUploadErrorTypes.UnsynchronizedEdits),
                    TransferStepType.CreateTransferDatabase => GetSystemSessionError(BulkTransferSystemUploadErrorTypes.DbGenerationError, new string[] { stepResult.Data.UserMessage }),
                    TransferStepType.CheckProcessorConnectionStatus => ParseMultiSystemSessionErrorsResponse(stepResult.Data?.ProcessorConnectivityErrors),
                    _ => GetSystemSessionError(BulkTransferSystemUploadErrorTypes.DbGenerationError),
                };
                if (error is SystemSessionError<ISystemSessionError>)
                {
                    result.Add(error);
                }
                else
                {
                    result.AddRange(error);
                }
            }
            // If Success is false but no step has Failed status, the result is (false, empty list).
            return (false, result);
        }

        /// <summary>
        /// Runs the bulk remote transfer
        /// </summary>
        protected override void Execute()
        {
            // The returned tuple is ignored; every failure has already been logged and, where
            // handled, reported to the cloud inside Transfer.
            Transfer();
        }
    }
}
