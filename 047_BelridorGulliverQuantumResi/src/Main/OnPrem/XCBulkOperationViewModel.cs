/*
 * Drives the bulk-operation dialog. An open-dialog event resets all state, unpacks a message type
 * and BulkUploadDto, and starts one of three operations; only the server-mode upload runs
 * pre-flight checks, stopping with ErrorMessage at the first that fails. Once past them, a start
 * method builds one row per cluster, sets IsProcessStarted and schedules the run on the work
 * sequencer. The run marks rows InProgress and listens to the processing service's per-system
 * event, moving each result onto the UI thread. IsInitializing stays true until the run is
 * scheduled or the start method's finally, so the view shows either the initializing text or the results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.PlaceFirst;
using Belridor.Gulliver.PlaceFirst.MessagePayload;
using Belridor.Gulliver.PlaceFirst.Services;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Main.OnPrem
{
    /// <summary>
    /// Dialog that runs a bulk operation (server-mode upload, migration to Belridor Connect or QS firmware upgrade)
    /// for multiple System Clusters and shows the result of each of them.
    /// </summary>
    [BelridorLogging]
    public class XCBulkOperationViewModel : OnPremViewModelBase
    {
        #region Fields

        /// <summary>
        /// The work sequencer used to schedule the bulk operation on a background thread.
        /// </summary>
        IWorkSequencer workSequencer;
        bool isProcessStarted;
        bool isInitializing;

        #endregion

        #region Constructor

        public XCBulkOperationViewModel(IWorkSequencer workSequencer)
        {
            this.workSequencer = workSequencer;
            // The dialog opens in the initializing view and leaves it only when a start method
            // schedules its run or finishes, or the payload type is unsupported.
            isInitializing = true;
        }

        #endregion

        #region Properties

        public ObservableCollection<XCBulkOperationSingleSystem> SystemResults { get; private set; }
        /// <summary>
        /// Indicates if the bulk operation has been started.<br/>
        /// Shows the result with counts of successed and failed system clusters.
        /// </summary>
        public bool IsProcessStarted
        {
            get => isProcessStarted;
            private set
            {
                isProcessStarted = value;
                RaisePropertyChangedEventAsync(nameof(IsProcessStarted));
            }
        }
        public bool IsInitializing
        {
            get => isInitializing;
            private set
            {
                isInitializing = value;
                RaisePropertyChangedEventAsync(nameof(IsInitializing));
            }
        }
        /// <summary>
        /// The total number of system clusters included in the bulk operation.
        /// </summary>
        public int TotalCount => SystemResults?.Count ?? 0;
        /// <summary>
        /// The number of system clusters for which the operation succeeded.
        /// </summary>
        public int SucceededCount => SystemResults?.Count(r => r.State == ActivityTaskStatus.Succeeded) ?? 0;
        /// <summary>
        /// The number of system clusters for which the operation failed.
        /// </summary>
        public int FailedCount => SystemResults?.Count(r => r.State == ActivityTaskStatus.Failed) ?? 0;
        /// <summary>
        /// A command that closes this dialog and launches the server configuration dialog.
        /// </summary>
        public ICommand ConfigureCommand { get; private set; }

        private static ILogger<XCBulkOperationViewModel> Log => BelridorLogging<XCBulkOperationViewModel>.Log;

        #endregion

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command parameter is ignored.
            ConfigureCommand = new DelegateCommand<object>(_ => OnConfigureClicked());
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Each open-dialog event starts a new run in this same view model, which is why the
            // handler resets state first.
            SubscribeToUICommunicationEvent<UICommunicationEvent>
            (
                OnXCBulkOperationStart,
                UICommunicationType.OpenXCBulkOperationDialog
            );
        }

        protected override void OnDispose()
        {
            // Rows are dropped and the counts re-raised so bindings see an empty dialog before the
            // base dispose runs.
            SystemResults?.Clear();
            SystemResults = null;
            RaisePropertyChangedEventAsync(nameof(SystemResults));
            RaiseCountsChanged();
            base.OnDispose();
        }

        /// <summary>
        /// Async void handler: it returns to the event source at the first await while the chosen
        /// start method carries on.
        /// </summary>
        private async void OnXCBulkOperationStart(UICommunicationEventArgs args)
        {
            // Reset dialog state on each launch so a new operation does not inherit stale results.
            ResetDialogState();

            // Data must be a (PlaceFirstMessageTypeEnum, BulkUploadDto) tuple; null returns with
            // the dialog just reset, and a payload of any other type throws at the cast below.
            if (args.Data == null) return;
            (PlaceFirstMessageTypeEnum messageType, BulkUploadDto bulkUploadDto) = ((PlaceFirstMessageTypeEnum, BulkUploadDto))args.Data;

            switch (messageType)
            {
                case PlaceFirstMessageTypeEnum.Upload_Bulk_On_Prem_File:
                    await StartBulkOnPremUploadAsync(bulkUploadDto);
                    break;
                case PlaceFirstMessageTypeEnum.BulkMigrationToBelridorConnect:
                    await StartBulkMigrationToBelridorConnectFromServerModeAsync(bulkUploadDto);
                    break;
                case PlaceFirstMessageTypeEnum.BulkQSFirmwareUpgrade:
                    await StartBulkQSFirmwareUpgradeAsync(bulkUploadDto);
                    break;
                default:
                    Log.LogError("XC Bulk Operation | Dialog opened with unsupported payload {PayloadType}; nothing to run.",
                        args.Data?.GetType().Name);
                    // With no start method to run, this is the only place that ends the
                    // initializing view.
                    IsInitializing = false;
                    break;
            }
        }

        private async Task StartBulkOnPremUploadAsync(BulkUploadDto bulkUploadDto)
        {
            try
            {
                // Read the path of the open local place package once up front; it is handed to the upload.
                var localPackagePath = PlaceXidHelper.GetOpenLocalPlacePackagePath();

                string resolvedPlaceXid = await PlaceXidHelper.ResolveAsync(bulkUploadDto.PlaceId);
                // Only a null, empty or whitespace id stops here; the error text is set and no
                // rows are built.
                if (string.IsNullOrWhiteSpace(resolvedPlaceXid))
                {
                    Log.LogError(
                        "Bulk server-mode Upload | No PlaceXidMetadata in cloud DTDT for PlaceId {PlaceId}, nor in the local package {LocalPackagePath}.",
                        bulkUploadDto.PlaceId, localPackagePath);
                    ErrorMessage = languageManager.GetString((I18NStringKey)"bulkUpload.preflight.noLinkedServerPlaceError");
                    return;
                }

                // Each pre-flight step returns false to stop before any row is built, so
                // IsProcessStarted stays false and the results panel stays hidden.
                if (!ValidateConfigurationURLs()) return;

                if (!await CheckIsServerReachableAsync()) return;

                if (!await CheckPlaceExistsOnServerAsync(resolvedPlaceXid)) return;

                // Rows are built only after every check passes and use the default
                // reportsStepProgress of true.
                ResetSystemRows(bulkUploadDto.SystemClusters.Select(cluster => new XCBulkOperationSingleSystem(cluster.Id, cluster.Name)));

                IsProcessStarted = true;
                
                // The view shows the results panel only once IsInitializing turns false, which
                // happens here so per-system results show while the run is in progress.
                IsInitializing = false;
                await workSequencer.ScheduleBackgroundWork(() =>
                {
                    RunBulkOnPremUpload(bulkUploadDto, resolvedPlaceXid, localPackagePath);
                }, TaskCreationOptions.None);
            }
            finally
            {
                // Runs on every exit, including early pre-flight returns and exceptions, so the
                // busy text never stays up after this method ends.
                IsInitializing = false;
            }
        }

        private async Task StartBulkMigrationToBelridorConnectFromServerModeAsync(BulkUploadDto bulkMigrationToBelridorConnectDto)
        {
            try
            {
                // A null DTO or an empty cluster list logs and returns with no rows, no
                // ErrorMessage set and IsProcessStarted still false. Unlike the upload, migration
                // runs no pre-flight checks.
                if (bulkMigrationToBelridorConnectDto?.SystemClusters == null || !bulkMigrationToBelridorConnectDto.SystemClusters.Any())
                {
                    Log.LogError("Bulk Migration to Belridor Connect | Request carried no system clusters; nothing to migrate.");
                    return;
                }
                ResetSystemRows(bulkMigrationToBelridorConnectDto.SystemClusters.Select(cluster => new XCBulkOperationSingleSystem(cluster.Id, cluster.Name)));
                IsProcessStarted = true;
                IsInitializing = false;

                // The path of the open local place package is handed to the processor service.
                var localPackagePath = PlaceXidHelper.GetOpenLocalPlacePackagePath();
                await workSequencer.ScheduleBackgroundWork(() =>
                {
                    RunBulkMigrationToBelridorConnectFromServerMode(bulkMigrationToBelridorConnectDto, localPackagePath);
                }, TaskCreationOptions.None);
            }
            finally
            {
                IsInitializing = false;
            }
        }

        private async Task StartBulkQSFirmwareUpgradeAsync(BulkUploadDto bulkQSFirmwareUpgradeDto)
        {
            try
            {
                if (bulkQSFirmwareUpgradeDto == null || bulkQSFirmwareUpgradeDto.SystemClusters == null || !bulkQSFirmwareUpgradeDto.SystemClusters.Any())
                {
                    Log.LogError("Bulk QS Firmware Upgrade | Request carried no system clusters; nothing to upgrade.");
                    return;
                }

                // Firmware-upgrade rows pass false for reportsStepProgress; otherwise this follows
                // the same row-then-schedule order as migration.
                ResetSystemRows(bulkQSFirmwareUpgradeDto.SystemClusters.Select(cluster => new XCBulkOperationSingleSystem(cluster.Id, cluster.Name, false)));

                IsProcessStarted = true;
                
                IsInitializing = false;
                await workSequencer.ScheduleBackgroundWork(() =>
                {
                    RunBulkQSFirmwareUpgrade(bulkQSFirmwareUpgradeDto);
                }, TaskCreationOptions.None);
            }
            finally
            {
                IsInitializing = false;
            }
        }

        private void RunBulkOnPremUpload(BulkUploadDto bulkUploadDto, string resolvedPlaceXid, string localPackagePath)
        {
            RunBulkOperation("Bulk server-mode Upload", service => service.MultiSystemOnPremUpload(bulkUploadDto, resolvedPlaceXid, localPackagePath));
        }

        private void RunBulkMigrationToBelridorConnectFromServerMode(BulkUploadDto bulkMigrationToBelridorConnectDto, string localPackagePath)
        {
            RunBulkOperation("Bulk Migration to Belridor Connect", service => service.BulkMigrationToBelridorConnectFromServerMode(bulkMigrationToBelridorConnectDto, localPackagePath));
        }

        private void RunBulkQSFirmwareUpgrade(BulkUploadDto bulkQSFirmwareUpgradeDto)
        {
            RunBulkOperation("Bulk QS Firmware Upgrade", service => service.MultiSystemQSFirmwareUpgrade(bulkQSFirmwareUpgradeDto));
        }

        /// <summary>
        /// Runs on the background thread the sequencer provides. The handler is attached before
        /// rows are marked and the operation runs, and is detached in finally whether runOperation
        /// returns or throws. Any result the service raises after runOperation returns therefore
        /// never reaches this dialog.
        /// </summary>
        private void RunBulkOperation(string operationName, Action<IXCBulkOperationMessageProcessingService> runOperation)
        {
            var xcBulkOperationMessageProcessingService = PlaceFirstServicesContainer.GetXCBulkOperationMessageProcessingService();
            xcBulkOperationMessageProcessingService.OnSystemResultReceived += OnSystemResultReceived;
            try
            {
                foreach (var system in SystemResults)
                {
                    // Every row starts InProgress so its spinner, counter and bar show until its
                    // own final result arrives.
                    system.State = ActivityTaskStatus.InProgress;
                }
                runOperation(xcBulkOperationMessageProcessingService);
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "{Operation} | Unhandled exception while running the bulk operation.", operationName);
                // Only rows not yet finished are marked failed with the exception text, so results
                // already received stay as they were.
                MarkAllFailed(ex.Message);
            }
            finally
            {
                xcBulkOperationMessageProcessingService.OnSystemResultReceived -= OnSystemResultReceived;
            }
        }

        /// <summary>
        /// May be called on the service's thread, so all row and count work is queued to the UI
        /// thread. Rows are matched by SystemClusterId and only the first match is updated, so
        /// duplicate ids leave later rows untouched.
        /// </summary>
        private void OnSystemResultReceived(XCBulkOperationSystemResult result)
        {
            RunOnUIThreadAsync(() =>
            {
                var system = SystemResults?.FirstOrDefault(systemRow => systemRow.SystemClusterId == result.SystemClusterId);
                if (system == null)
                {
                    Log.LogWarning("XC Bulk Operation | Received a result for system {SystemClusterId}, which this dialog is not tracking.",
                        result.SystemClusterId);
                    return;
                }

                // Progress leaves State unchanged, so the counts need no refresh.
                if (result.IsProgress)
                {
                    system.ApplyProgress(result);
                    return;
                }

                // Drive this row straight from the final per-system result so the dialog updates as
                // soon as each system finishes, rather than after every system is done.
                system.ApplyResult(result);
                // For example, with three rows, two successes and one failure give "2/3" in the
                // success line and 1 in the failed count.
                RaiseCountsChanged();
            });
        }

        /// <summary>
        /// Queued to the UI thread like the per-system results. For example, if one of three rows
        /// has already succeeded when the run throws, the other two become Failed with the
        /// exception text and the counts read 1 succeeded, 2 failed.
        /// </summary>
        private void MarkAllFailed(string message)
        {
            RunOnUIThreadAsync(() =>
            {
                // Rows may have been cleared by a reset or dispose before this queued action runs.
                if (SystemResults == null) return;
                foreach (var systemResult in SystemResults.Where(r => r.State == ActivityTaskStatus.Unknown || r.State == ActivityTaskStatus.InProgress))
                {
                    systemResult.ErrorMessage = message;
                    systemResult.State = ActivityTaskStatus.Failed;
                }
                RaiseCountsChanged();
            });
        }

        private void OnConfigureClicked()
        {
            // Close this dialog and open the server configuration dialog
            ClosePopupView("XCBulkOperationDialog");
            // The configuration dialog is opened through the instance container after this dialog
            // is asked to close.
            InstanceContainer.Get<IOnPremConfigurationValidator>().OpenConfigureOnPremDialog();
        }

        private void ResetDialogState()
        {
            IsInitializing = true;
            IsProcessStarted = false;
            // Set to an empty string rather than null.
            ErrorMessage = string.Empty;
            ShowConfigureButton = false;
            // Clear any rows left over from a previous operation before a new one starts.
            SystemResults = null;
            RaisePropertyChangedEventAsync(nameof(SystemResults));
            RaiseCountsChanged();
        }

        private void ResetSystemRows(IEnumerable<XCBulkOperationSingleSystem> rows)
        {
            // The collection copies the rows at once, so the Select in each caller runs and
            // creates each row exactly once.
            SystemResults = new ObservableCollection<XCBulkOperationSingleSystem>(rows);
            RaisePropertyChangedEventAsync(nameof(SystemResults));
            RaiseCountsChanged();
        }

        private void RaiseCountsChanged()
        {
            RaisePropertyChangedEventAsync(nameof(TotalCount));
            RaisePropertyChangedEventAsync(nameof(SucceededCount));
            RaisePropertyChangedEventAsync(nameof(FailedCount));
        }

        #region Pre-flight

        /// <summary>
        /// Verifies the target place exists on the configured server before any file is sent.<br/>
        /// Failure is surfaced as an <see cref="ErrorMessage"/>, while the connection error handling
        /// is performed in the <see cref="CheckIsServerReachableAsync"/> method.
        /// </summary>
        private async Task<bool> CheckPlaceExistsOnServerAsync(string placeXid)
        {
            // Unauthorized failures get their own message; any other failure is logged and its
            // text shown as the error.
            try
            {
                // A non-null place returned for the id counts as found; null means the place is
                // missing on the server.
                if (await OnPremUtility.GetCurrentOnPremPlace(placeXid) != null)
                {
                    Log.LogInformation("Bulk server-mode Upload | Place {PlaceXid} found on the server.", placeXid);
                    return true;
                }

                Log.LogError("Bulk server-mode Upload | Place {PlaceXid} is not on the configured server; the upload was not started.",
                    placeXid);
                ErrorMessage = languageManager.GetString((I18NStringKey)"bulkUpload.preflight.placeMissingOnServerError");
                return false;
            }
            catch (ServiceRequestFailureException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                Log.LogError(ex, "Bulk server-mode Upload | Unauthorized while looking up place {PlaceXid}; the configured API key is not valid.",
                    placeXid);
                ErrorMessage = languageManager.GetString((I18NStringKey)37957);
                return false;
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Bulk server-mode Upload | Failed to look up place {PlaceXid} on the server.", placeXid);
                ErrorMessage = ex.Message;
                return false;
            }
        }

        #endregion
    }
}
