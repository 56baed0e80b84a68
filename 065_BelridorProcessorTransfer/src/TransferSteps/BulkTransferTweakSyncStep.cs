/*
 * Runs the tweak-sync step of a bulk transfer, driven by the processor list from the earlier
 * connection-check step. Execute checks that step's outcome and the project's activation state. It
 * then hands the first processor with edits to the syncTweaks delegate through TryToSyncTweaks,
 * which turns any exception into a failed status. The default delegate, SyncTweaks, finds the
 * matching project processor by MAC address and provisions its brokers. It then downloads the sync
 * database over an MQTT-based downloader, applies tweaks and saves the project.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ProjectSyncManager;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.ProcessorTransfer.TransferSteps
{
    [BelridorLogging]
    public class BulkTransferTweakSyncStep : IProcessorTransferStep
    {
        /// <summary>
        /// The sync action invoked per processor; the internal constructor lets a different
        /// delegate replace the static SyncTweaks.
        /// </summary>
        private readonly Action<ProcessorDto> syncTweaks;

        public BulkTransferTweakSyncStep() : this(SyncTweaks)
        {
        }

        internal BulkTransferTweakSyncStep(Action<ProcessorDto> syncTweaks)
        {
            // Rejecting null here means TryToSyncTweaks can invoke the delegate without a check.
            ArgumentNullException.ThrowIfNull(syncTweaks);
            this.syncTweaks = syncTweaks;
        }

        public TransferStepType StepType => TransferStepType.SyncProcessorTweak;

        public async Task<TransferStepResult> Execute(ITransferRequest transferRequest, ITransferResult previousStepsResults) 
        {
            var stepStatus = TransferStepStatus.Succeeded;
            // The connection-check step's outcome; its Processors list is the one walked below.
            var (isAllStepsSuccess, transferStepResults) = previousStepsResults.TransferStepResults[TransferStepType.CheckProcessorConnectionStatus];
            var remoteTransferRequest = transferRequest as RemoteTransferViaBackgroundWorkerRequest;

            // Any missing piece (failed check, no processor list, or a request that is not a
            // background-worker remote transfer) ends the step before any sync is attempted.
            if (!isAllStepsSuccess || (transferStepResults == null || transferStepResults.Processors == null) || remoteTransferRequest == null)
            {
                Log.LogError($"Bulk Transfer| Step {StepType} Check processor is failed");
                return ProcTransferStepHelper.CreateStepResult(StepType, stepStatus, transferStepResults);
            }

            // Sync is considered only when the first processor system has an activated
            // IsMyRoomCCXProcessor processor and some link in the first domain has an activatable
            // whose serial state is not LicenseNotFound.
            if(Project.Fetch().AllProcessorSystems.First().GetAssignedProcessors().Any(p => p.IsMyRoomCCXProcessor() && p.IsActivated) && 
                    Project.Fetch().GetDomains()[0].GetPegasusLinks().Any(l => l.GetAssignedActivatables().Any(ac => ac.SerialNumberState != SerialNumberState.LicenseNotFound)))
            {
                foreach(ProcessorDto processor in transferStepResults.Processors)
                {
                    if(processor.NumberOfEdits > 0)
                    {
                        if(!TryToSyncTweaks(processor))
                        {
                            stepStatus = TransferStepStatus.Failed;
                        }
                        // The loop stops after the first processor with edits, whether its sync
                        // passed or failed. For example, with edit counts 0, 3 and 5, only the
                        // second processor is synced.
                        break;
                    }
                }
            }

            Log.LogInformation("Bulk Transfer | Status of {StepType} is {Status}", StepType, stepStatus);
            return ProcTransferStepHelper.CreateStepResult(StepType, stepStatus, transferStepResults);
        }

        private bool TryToSyncTweaks(ProcessorDto processor)
        {
            try
            {
                // With the flag off, the processor counts as synced even though nothing is done.
                if (!FeatureFlagType.PegasusSohoJuno.IsFeatureFlagEnabled())
                {
                    return true;
                }
                syncTweaks(processor);
                return true;
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown; the false result makes Execute report
                // Failed.
                Log.LogError($"Bulk Transfer {StepType}| Tweak Sync failed with exception {ex.Message}");
                return false;
            }
        }

        private static void SyncTweaks(ProcessorDto processor)
        {
            Log.LogInformation($"Bulk Transfer {TransferStepType.SyncProcessorTweak}| Edit found in process and trying to sync tweaks");
            // First throws if no project processor has this MAC address; TryToSyncTweaks catches
            // that.
            var proc = Project.Fetch().AllProcessorSystems.First().GetAssignedProcessors().First(proc => proc.MacAddress == processor.MacAdddress);
            ModelViewCache.IsReady = true;
            var procModelView = ModelViewCache.GetModelView<ProcessorModelView>(proc);
            // Brokers are provisioned, blocking on Wait, before the downloader for the same model
            // view is created.
            BrokerProvisioningManager.Instance.ValidateAndProvisionBrokersAsync([procModelView], CancellationToken.None).Wait();
            Log.LogInformation($"Bulk Transfer {TransferStepType.SyncProcessorTweak}| Sending request to proc to upload config db and download from cloud");

            var databaseDownloader = Singleton<DatabaseDownloaderFactoryProvider>.Instance.GetDatabaseDownloadFactory().GetMQTTBasedSyncDatabaseDownloader(procModelView);
            using (databaseDownloader)
            {
                // A false result is turned into an exception so it reaches the catch in
                // TryToSyncTweaks.
                if (!databaseDownloader.DownloadSyncDatabase())
                {
                    throw new BelridorException("Failed to download config db");
                }
                Log.LogInformation($"Bulk Transfer {TransferStepType.SyncProcessorTweak}| Populate tweak data");
                // The steps run in this order: tweaks for the processor's system, then activation
                // tweaks, then the timestamp, and the save comes last.
                ProjectSyncManager.Instance.PopulateTweaksIfAvailable(proc.ProcessorSystemAssignedTo.Id);
                Log.LogInformation($"Bulk Transfer {TransferStepType.SyncProcessorTweak}| Populate tweak data");
                ProjectSyncManager.Instance.SyncActivationTweaks();
                ProjectSyncManager.SetLastTweakTimestamp();
                Log.LogInformation($"Bulk Transfer {TransferStepType.SyncProcessorTweak}| updated project last tweak timestamp {Project.Fetch().LastTweakTimestamp}");
                Project.SaveProject(false, true);
            }
        }

        static ILogger<BulkTransferTweakSyncStep> Log => BelridorLogging<BulkTransferTweakSyncStep>.Log;
    }
}
