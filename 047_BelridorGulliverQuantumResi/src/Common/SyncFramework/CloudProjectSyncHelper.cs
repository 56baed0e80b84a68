/*
 * Runs one cloud import into the open project and reports the outcome. SyncCloudData marks the
 * helper busy, then SyncAndUpdateStatus wraps DoSync, which checks the cloud source through
 * ValidateCloudSource and then runs the system syncer with autosave held off. Every step records
 * its progress through UpdateCloudSyncStatus into SyncStatus, the one piece of state all methods
 * share. When the import fails, the last status reached chooses the text of the error dialog. The
 * project is saved only when DoSync returns true, and a completion dialog is shown once the run
 * ends, whether it succeeded, failed or threw.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Container;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.PCDesigner.SourceGeneratorDataReader;
using Belridor.PCDesigner.SystemSync;
using Belridor.PCDesigner.SystemSync.OverallProcess;
using Belridor.PCDesigner.SystemSync.SyncFromCloud;
using Belridor.PCDesigner.SystemSyncCommon;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Common.SyncFramework
{
    [BelridorLogging]
    public class CloudProjectSyncHelper
    {
        #region MemberVariables

        /// <summary>
        /// Source of the cloud data handed to every syncer this helper builds; the constructor sets
        /// it once.
        /// </summary>
        private ICloudDataSyncSource m_cloudDataSource;
        private IMessageDialogService messageDialogService;

        #endregion

        #region Constructors

        public CloudProjectSyncHelper(ICloudDataSyncSource cloudDataSource)
        {
            m_cloudDataSource = cloudDataSource;
        }

        #endregion

        #region Methods

        /// <summary>
        /// True only while SyncCloudData is running; the finally block resets it even when the sync
        /// throws.
        /// </summary>
        public bool IsCloudSyncInProgress { get; private set; }

        /// <summary>
        /// Last status passed to UpdateCloudSyncStatus. It is not reset between runs, so after a
        /// run it holds the furthest step reached, which GetErrorMessage turns into the failure
        /// text.
        /// </summary>
        public CloudSyncStatus SyncStatus { get; private set; }

        public bool SyncCloudData()
        {
            // Stays false on every exception path, because the assignment below completes only
            // when SyncAndUpdateStatus returns. The finally block therefore reports failure for
            // any throw.
            bool syncSuccessful = false;

            try
            {
                IsCloudSyncInProgress = true;

                Log.LogInformation("DragonSync Helper: " + "Start Cloud Sync");

                syncSuccessful = SyncAndUpdateStatus();

                Log.LogInformation("DragonSync Helper: " + "Cloud Sync completed");

                return syncSuccessful;
            }
            catch (DuplicateKeyInCacheException exception)
            {
                // Capturing keeps the original stack trace, so the rethrow on the UI thread
                // surfaces the duplicate-key error there with its real origin. When there is no
                // current Application the dispatcher is null, the rethrow is skipped and only
                // false is returned.
                ExceptionDispatchInfo capturedEx = ExceptionDispatchInfo.Capture(exception);
                UIThreadDispatcher?.BeginInvoke(() =>
                {
                    capturedEx.Throw();
                });
                return false;
            }
            catch (System.Exception exception)
            {
                Log.LogError(exception);
                return false;
            }
            finally
            {
                IsCloudSyncInProgress = false;
                // Runs after the return value is decided, so the dialog appears for success,
                // handled failure and caught exceptions alike. For example, a throw from
                // SaveProject after a clean sync leaves SyncStatus at CloudDataSyncSuccessful and
                // yields the message about an unexpected error despite a successful sync status.
                ShowCompletionDialog(syncSuccessful);
            }
        }

        private bool SyncAndUpdateStatus()
        {
            SubscribeForCloudSyncUpdates();

            // SyncingCloudData is logged here and then replaced right away by ValidatingCloudData
            // at the start of DoSync.
            UpdateCloudSyncStatus(CloudSyncStatus.SyncingCloudData);

            bool cloudSyncStatus = false;

            try
            {
                cloudSyncStatus = DoSync();
            }
            finally
            {
                // Runs in finally so it stays paired with the subscribe call above even when
                // DoSync throws.
                UnsubscribeFromCloudSyncUpdates();
            }
            if (cloudSyncStatus)
            {
                // Saving happens outside the try/finally and after unsubscribing. An exception
                // here propagates to SyncCloudData, which reports the run as failed.
                Project.SaveProject(false, true);
            }

            return cloudSyncStatus;
        }

        private bool DoSync()
        {
            UpdateCloudSyncStatus(CloudSyncStatus.ValidatingCloudData);
   
            if (!ValidateCloudSource())
                return false;
            // Autosave is held off while the syncer changes the project and restored when the
            // block is disposed, including when one of the catch blocks below returns.
            using (AutoSaveManager.Instance.DisableBlock())
            {
                try
                {
                    IDiagnosticCollector diagnosticCollector = BaseSingletonContainer<CloudSyncContainer>.Instance.GetDiagnosticCollector();
                    IDomainObjectLoader domainObjectLoader = new DomainObjectLoader();
                    // ValidateCloudSource built a separate syncer only to check that one can be
                    // created; this is the syncer that actually runs.
                    ISystemSyncer systemSyncer = BaseSingletonContainer<CloudSyncContainer>.Instance.GetSystemSyncer(diagnosticCollector, m_cloudDataSource, domainObjectLoader);
                    ISyncProcessResult result = systemSyncer.Sync();

                    ProcessSyncResult(result);
                    // True is returned only when ProcessSyncResult recorded a successful status.
                    // Errors in the result therefore skip the save and lead to the error dialog.
                    return SyncStatus == CloudSyncStatus.CloudDataSyncSuccessful;
                }
                catch (SyncException exception)
                {
                    Log.LogError(exception, "DragonSync Helper: Failed to sync cloud data: {ErrorMessage}", exception.Message);

                    UpdateCloudSyncStatus(CloudSyncStatus.ErrorInSyncingCloudData);
                    return false;
                }
                catch (System.Exception exception)
                {
                    Log.LogError(exception, "DragonSync Helper: Unexpected error during sync: {ErrorMessage}", exception.Message);

                    UpdateCloudSyncStatus(CloudSyncStatus.ErrorInSyncingCloudData);
                    return false;
                }
            }
        }

        private bool ValidateCloudSource()
        {
            try
            {
                // Checks run in order and stop at the first failure. No data gives
                // NoCloudDataFound, while a missing collector or syncer gives
                // ErrorInPopulatingCloudData.
                if (!m_cloudDataSource.HasData)
                {
                    Log.LogInformation("DragonSync Helper: Cloud data source contains no data");
                    UpdateCloudSyncStatus(CloudSyncStatus.NoCloudDataFound);
                    return false;
                }

                IDiagnosticCollector diagnosticCollector = BaseSingletonContainer<CloudSyncContainer>.Instance.GetDiagnosticCollector();
                if (diagnosticCollector == null)
                {
                    Log.LogInformation("DragonSync Helper: Failed to get diagnostic collector");

                    UpdateCloudSyncStatus(CloudSyncStatus.ErrorInPopulatingCloudData);

                    return false;
                }

                IDomainObjectLoader loader = new DomainObjectLoader();
                ISystemSyncer systemSyncer = BaseSingletonContainer<CloudSyncContainer>.Instance.GetSystemSyncer(diagnosticCollector, m_cloudDataSource, loader);

                if (systemSyncer == null)
                {
                    Log.LogInformation("DragonSync Helper: Failed to create system syncer");

                    UpdateCloudSyncStatus(CloudSyncStatus.ErrorInPopulatingCloudData);
                    return false;
                }

                Log.LogInformation("DragonSync Helper: " + "Cloud data validation successful - found data from {SourceType}", m_cloudDataSource.SourceType);

                // Reaching CloudDataPopulated is the only path in this method that returns true.
                UpdateCloudSyncStatus(CloudSyncStatus.CloudDataPopulated);
                return true;
            }
            catch (System.Exception exception)
            {
                Log.LogError(exception, "Failed to validate cloud data");
                UpdateCloudSyncStatus(CloudSyncStatus.ErrorInPopulatingCloudData);
                return false;
            }
        }
        private void ProcessSyncResult(ISyncProcessResult result)
        {
            try
            {
                // Either kind of error marks the whole sync as errored; only a result with both
                // collections empty counts as successful.
                if (result.NonRecoverableErrors.Any() || result.RecoverableErrors.Count > 0)
                {
                    Log.LogInformation("DragonSync Helper: Cloud sync completed with errors");
                    UpdateCloudSyncStatus(CloudSyncStatus.ErrorInSyncingCloudData);
                }
                else
                {
                    UpdateCloudSyncStatus(CloudSyncStatus.CloudDataSyncSuccessful);
                }
            }
            catch (System.Exception exception)
            {
                Log.LogError(exception, "Failed to process sync result");
                // An exception while reading the result is treated the same as a result that
                // contains errors.
                UpdateCloudSyncStatus(CloudSyncStatus.ErrorInSyncingCloudData);
            }
        }
        #endregion

        #region Cloud Sync Notification and Logging

        private void SubscribeForCloudSyncUpdates()
        {
            Log.LogInformation("DragonSync Helper: Subscriber not implemented.");
        }

        private void UnsubscribeFromCloudSyncUpdates()
        {
            Log.LogInformation("DragonSync Helper: Unsubscribe method not implemented.");
        }

        private void UpdateCloudSyncStatus(CloudSyncStatus newCloudSyncStatus)
        {
            // Stored before the switch so the error log line prints the new status. Statuses not
            // listed in the switch are stored without any log entry.
            SyncStatus = newCloudSyncStatus;

            switch (SyncStatus)
            {
                case CloudSyncStatus.ValidatingCloudData:
                    Log.LogInformation("DragonSync Helper: Checking cloud data");

                    break;

                case CloudSyncStatus.CloudDataPopulated:
                    Log.LogInformation("DragonSync Helper: Cloud data populated");

                    break;

                case CloudSyncStatus.SyncingCloudData:
                    Log.LogInformation("DragonSync Helper: Syncing cloud data");

                    break;

                case CloudSyncStatus.CloudDataSyncSuccessful:
                    Log.LogInformation("DragonSync Helper: Cloud data sync successful");

                    break;

                case CloudSyncStatus.NoCloudDataFound:
                    Log.LogInformation("DragonSync Helper: No cloud data found");

                    break;

                // Both error statuses share one error-level log entry that includes the status
                // name.
                case CloudSyncStatus.ErrorInPopulatingCloudData:
                case CloudSyncStatus.ErrorInSyncingCloudData:
                    Log.LogError("DragonSync Helper: Error in cloud sync - {SyncStatus}", SyncStatus);

                    break;
            }
        }

        /// <summary>
        /// Dialog failures are logged and swallowed because this runs in SyncCloudData's finally
        /// block, where a throw would replace the method's result.
        /// </summary>
        private void ShowCompletionDialog(bool success)
        {
            try
            {
                if (success)
                {
                    const string successMessage = "Genesis Import: Cloud data imported successfully.";
                    MessageDialogService.ShowInformation(successMessage);
                }
                else
                {
                    string errorMessage = GetErrorMessage();
                    MessageDialogService.ShowError("Genesis Import: " + errorMessage);
                }
            }
            catch (System.Exception exception)
            {
                Log.LogError(exception, "Failed to show completion dialog");
            }
        }

        private string GetErrorMessage()
        {
            // Each status names the last step reached before the failure. For example, a source
            // with no data stops at NoCloudDataFound and shows the message that no cloud data was
            // available for import.
            return SyncStatus switch
            {
                CloudSyncStatus.ErrorInPopulatingCloudData =>
                    "Error occurred while processing cloud data. Please check your connection and try again.",

                CloudSyncStatus.ErrorInSyncingCloudData =>
                    "Error occurred while importing cloud data to project. Some data may not have been imported correctly.",

                CloudSyncStatus.ValidatingCloudData =>
                    "Error occurred while validating cloud data source.",

                CloudSyncStatus.CloudDataPopulated =>
                    "Error occurred after cloud data was populated but before import could complete.",

                CloudSyncStatus.SyncingCloudData =>
                    "Error occurred during the cloud data import process.",

                CloudSyncStatus.CloudDataSyncSuccessful =>
                    "An unexpected error occurred despite successful sync status.",

                CloudSyncStatus.NoCloudDataFound =>
                    "No cloud data was available for import.",

                _ => "Cloud import failed with an unknown error. Please try again or contact support."
            };
        }

        #endregion

        #region properties

        /// <summary>
        /// Null when no WPF Application is running; the caller handles this with a null-conditional
        /// call.
        /// </summary>
        private static System.Windows.Threading.Dispatcher UIThreadDispatcher
            => ((System.Windows.Threading.DispatcherObject)System.Windows.Application.Current)?.Dispatcher;

        /// <summary>
        /// Resolved from the service locator on first use and cached in the field for later
        /// dialogs.
        /// </summary>
        private IMessageDialogService MessageDialogService =>
            messageDialogService ?? (messageDialogService = ServiceLocator.Instance.GetMessageDialogService());

        private static ILogger<CloudProjectSyncHelper> Log => BelridorLogging<CloudProjectSyncHelper>.Log;

        #endregion
    }
}
