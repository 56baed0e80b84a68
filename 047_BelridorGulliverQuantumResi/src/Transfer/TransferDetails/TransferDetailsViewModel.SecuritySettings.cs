/*
 * Before a transfer, this code checks whether the processors can reach each other, acts on the
 * result and then applies security settings to every activated processor. ApplySecuritySettings
 * calls GetProcessorInterCommunicationStatus, which polls the first processor system until the
 * check settles or times out. Depending on that status and on the troubleshooting outcome, it
 * shows a warning or error dialog on the UI thread, cancels through CancelTransfer, or runs one
 * security pipeline per processor. Each pipeline's outcome goes to the transfer log through
 * showSecurityStatusOnTransferLog. The method returns a single ProcessorSecurityStatus, which
 * ShowPostActivationSettingsMissingMessage can turn into a popup that cancels the transfer unless
 * isCancelTransfer is set while the popup is open.
 */
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Transfer.TransferDetails
{
    #region Namespace
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.QuantumResi.Activate;
    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;
    using Belridor.Gulliver.UIFramework.WpfCore.Services;
    using Belridor.Gulliver.UIFramework.WpfCore.Utils;
    using AppMonitorLog = Belridor.Gulliver.DomainObjects;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Threading;

    #endregion

    /// <summary>
    /// TransferDetailsViewModel
    /// </summary>
    public partial class TransferDetailsViewModel : OSUpgradeBase
    {
        /// <summary>
        /// Applies the security settings.
        /// </summary>
        /// <param name="taskScheduler">The task scheduler.</param>
        /// <param name="cancellationTokenSource">The cancellation token source.</param>
        private async Task<ProcessorSecurityStatus> ApplySecuritySettings(TaskScheduler taskScheduler, CancellationTokenSource cancellationTokenSource)
        {
            // The method returns UpToDate unless the pipelines run and report a failure that
            // counts; every early path keeps this value.
            var processorSecurityStatus = ProcessorSecurityStatus.UpToDate;
            // Set only when the user agrees to troubleshoot; the subnet warning and the
            // not-connected popup further down depend on it.
            bool isTroubleShootingStarted = false;
            var troubleshootingResult = TroubleshootingStatus.NoSettingHasBeenUpdated;
            string transferingProcessorSecuritySettingHeader = languageManager.GetString(I18NStringKey.TransferingProcessorSecuritySettingsHeader);
            // Opens the security-settings log entry at progress 50; the failure branch below
            // completes this entry through LastMajorActivityTransferMessage.
            LogMajorActivity(transferingProcessorSecuritySettingHeader, 50, ActivityTaskStatus.InProgress);
            var processorInterConnectionResult = await GetProcessorInterCommunicationStatus(cancellationTokenSource);
            // These three statuses are the failed checks; AllProcConnected and
            // ConnectionNotVerified take the else branch and skip troubleshooting.
            if (processorInterConnectionResult.ProcessorInterConnectionStatus == ProcessorInterConnectionStatus.SomeProcConnectionMissing ||
                processorInterConnectionResult.ProcessorInterConnectionStatus == ProcessorInterConnectionStatus.ConnectionStatusNotReceived ||
                processorInterConnectionResult.ProcessorInterConnectionStatus == ProcessorInterConnectionStatus.ConnectionCommunicationTimeout)
            {
                // Closes the entry opened above as failed at 100, with its current message wrapped
                // in the security-failure string.
                LastMajorActivityTransferMessage.ProgressBarValue = 100;
                LastMajorActivityTransferMessage.TaskStatus = ActivityTaskStatus.Failed;
                LastMajorActivityTransferMessage.TimeStamp = DateTime.Now.ToLongTimeString();
                LastMajorActivityTransferMessage.Message = languageManager.GetString(I18NStringKey.ProcessorSecuritySettingFailed, LastMajorActivityTransferMessage.Message);
                // Sends a telemetry event whose reason is the name of the connection status, for
                // example "ConnectionStatusNotReceived".
                DaldeVoUtilities.LogAppCenterEvent("Failed to enable IPL 1.5", new Dictionary<string, string>() { { "Screen", "Transfer" }, { "Reason to Fail", processorInterConnectionResult.ProcessorInterConnectionStatus.ToString() } });
                //When traffic not reached to processor in that case We will consider it as cloud connectivity does not exist.
                if (processorInterConnectionResult.ProcessorInterConnectionStatus == ProcessorInterConnectionStatus.ConnectionCommunicationTimeout)
                {
                    // On a timeout the user gets no chance to troubleshoot: an error is shown, the
                    // transfer is cancelled on the UI thread, and the method returns UpToDate at
                    // once.
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        string customErrorMessageCode = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TransferToLegacyProcessorIPLv1110CloudMandatoryErrorMessageCode);
                        // The message is built from the localized text, the localized code label
                        // and a fixed number in parentheses.
                        string customErrorMessage = $"{languageManager.GetString(I18NStringKey.TransferToLegacyProcessorIPLv1110CloudMandatoryErrorMessage)} ({customErrorMessageCode}: {27022023}).";
                        MessageDialogService.ShowError(customErrorMessage, true);
                        this.CancelTransfer();
                    });
                    return processorSecurityStatus;
                }

                // The result picks one of three paths: Yes troubleshoots, Cancel cancels the
                // transfer, and any other result continues without troubleshooting.
                var result = TroubleShootProcessorHelper.ShouldStartTroubleshooting(processorInterConnectionResult);
                if (result == DualStateDialogResult.Button1)
                {
                    isTroubleShootingStarted = true;
                    LogMajorActivity(languageManager.GetString(I18NStringKey.PerfomingTransferSecuritySettingsStep), 100, ActivityTaskStatus.Succeeded);
                    // Troubleshooting covers every processor system in the transfer, not only the
                    // first one, and its status drives the dialogs below.
                    troubleshootingResult = TroubleShootProcessorHelper.GetTroubleShootingStatus(this.TransferInputObject.ProcessorSystemsToTransferTo, cancellationTokenSource);
                }
                else if (result == DualStateDialogResult.Close)
                {
                    this.CancelTransfer();
                }
                else
                {
                    // This value makes the block at the later check skip all warnings and the
                    // security pipelines, so the method returns UpToDate.
                    troubleshootingResult = TroubleshootingStatus.TroubleShootingCancelledAndContinueToTransfer;
                }
            }
            else
            {
                UpdateLastActivityStatus();
            }

            // The connection is checked again only after troubleshooting changed a setting, so the
            // not-connected check and the pipelines below see the fresh status.
            if (troubleshootingResult == TroubleshootingStatus.AnySettingUpdated)
            {
                processorInterConnectionResult = await GetProcessorInterCommunicationStatus(cancellationTokenSource);
            }

            // Every troubleshooting result except continue-without-troubleshooting reaches this
            // chain, including NoSettingHasBeenUpdated when no troubleshooting ran; only the first
            // matching branch is taken.
            if (troubleshootingResult != TroubleshootingStatus.TroubleShootingCancelledAndContinueToTransfer)
            {
                DaldeVoUtilities.LogAppCenterEvent("Failed to enable IPL 1.5", new Dictionary<string, string>() { { "Screen", "Transfer_Troubleshoot" }, { "Reason to Fail", troubleshootingResult.ToString() } });
                // On a certificate mismatch the user can only confirm or cancel; the pipelines are
                // not run on this path.
                if (troubleshootingResult == TroubleshootingStatus.SubsystemCertificateMismatch)
                {
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        var dialogResult = MessageDialogService.ShowDualStateMessageBox(
                            languageManager.GetString(I18NStringKey.OperationFailedSubsystemCertificateMismatch),
                            languageManager.GetString(I18NStringKey.WarningMessageHeader),
                            languageManager.GetString(I18NStringKey.MessageBoxOKButtonContent),
                            languageManager.GetString(I18NStringKey.MessageBoxCancelButtonContent),
                            CustomDialogIcons.Warning);

                        // Any result other than Yes, including closing the dialog, cancels the
                        // transfer.
                        if (dialogResult != DualStateDialogResult.Button1)
                        {
                            this.CancelTransfer();
                        }
                    });
                }
                else if (troubleshootingResult == TroubleshootingStatus.AllProcsAreNotOnSameNetworkInterfaceWithWSSDisabled)
                {
                    // This dialog passes Cancel as the first button and OK as the second, which is
                    // the reverse of the mismatch and subnet dialogs, and it is tested against OK,
                    // not Yes.
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        var dialogResult = MessageDialogService.ShowDualStateMessageBox(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AllProcessorAreNotOnSameNetworkInterfaceCard),
                        languageManager.GetString(I18NStringKey.WarningMessageHeader),
                        languageManager.GetString(I18NStringKey.MessageBoxCancelButtonContent),
                        languageManager.GetString(I18NStringKey.MessageBoxOKButtonContent),
                        CustomDialogIcons.Warning);

                        // Only OK lets the transfer go on; every other result cancels it.
                        if (dialogResult != DualStateDialogResult.Button1)
                        {
                            this.CancelTransfer();
                        }
                    });
                }
                else if (troubleshootingResult == TroubleshootingStatus.AllProcsAreNotOnSameNetworkInterfaceWithWSSEnabled)
                {
                    // Same flow as the previous branch, with the message for WSS enabled.
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        var dialogResult = MessageDialogService.ShowDualStateMessageBox(
                        BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AllProcessorAreNotOnSameNetworkInterface),
                        languageManager.GetString(I18NStringKey.WarningMessageHeader),
                        languageManager.GetString(I18NStringKey.MessageBoxCancelButtonContent),
                        languageManager.GetString(I18NStringKey.MessageBoxOKButtonContent),
                        CustomDialogIcons.Warning);

                        if (dialogResult != DualStateDialogResult.Button1)
                        {
                            this.CancelTransfer();
                        }
                    });
                }
                else if (isTroubleShootingStarted && troubleshootingResult == TroubleshootingStatus.AllProcsAreNotInSameSubnet)
                {
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        var dialogResult = MessageDialogService.ShowDualStateMessageBox(
                            languageManager.GetString(I18NStringKey.ProcessorSecuritySettingWarningMessageAllProcsAreNotInSameSubnet),
                            languageManager.GetString(I18NStringKey.WarningMessageHeader),
                           languageManager.GetString(I18NStringKey.MessageBoxOKButtonContent),
                           languageManager.GetString(I18NStringKey.MessageBoxCancelButtonContent),
                           CustomDialogIcons.Warning);

                        if (dialogResult != DualStateDialogResult.Button1)
                        {
                            this.CancelTransfer();
                        }
                    });
                }
                else if (isTroubleShootingStarted && processorInterConnectionResult.ProcessorInterConnectionStatus != ProcessorInterConnectionStatus.AllProcConnected)
                {
                    UtilityFunctions.RunOnUIThread(Application.Current.Dispatcher, () =>
                    {
                        // The popup is stored in popupView and shown only if one could be created.
                        this.popupView = this.DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, "TransferDetailsDialogForNotConnectedProc", true, languageManager.GetString(I18NStringKey.ProcessorSecuritySettingWarningMessage));
                        if (popupView != null)
                        {
                            popupView.ShowDialogPopup();
                        }
                    });
                }
                else
                {
                    // Validation covers the activated processors of the first system only, while
                    // the loop below runs pipelines for the activated processors of every system.
                    var registeredProcessors = this.TransferInputObject.ProcessorSystemsToTransferTo.FirstOrDefault().ProcessorModelViewCollection.Where(proc => proc.IsActivated);
                    List<Task<PipelineResult>> pipelineResults = new List<Task<PipelineResult>>();
                    this.ValidateProcessorCommunication(registeredProcessors);
                    // The WSS enable status is reset before any pipeline runs.
                    UpdateWssStatusOnProcessorStep.ResetWSSEnableStatus();
                    // ToList takes a snapshot of the activated processors, so a change to
                    // IsActivated during the loop does not alter which processors are handled.
                    foreach (var processorMV in this.TransferInputObject.ProcessorSystemsToTransferTo.SelectMany(procSys => procSys.ProcessorModelViewCollection).Where(proc => proc.IsActivated).ToList())
                    {
                        // Each pipeline gets the connection status found above, which may be the
                        // status read again after troubleshooting.
                        Task<PipelineResult> pipelineResult = new ApplySecuitySettingsPipeline().UpdateSecuritySettingsOnProcessor(processorMV, cancellationTokenSource, processorInterConnectionResult.ProcessorInterConnectionStatus);
                        pipelineResults.Add(pipelineResult);
                        // Awaiting the continuation makes the processors run one after another,
                        // each logged before the next starts; the continuation runs only when the
                        // pipeline ran to completion, otherwise it is cancelled and awaiting it
                        // throws.
                        await pipelineResult.ContinueWith(status =>
                        {
                            // Dispatcher.CurrentDispatcher is the dispatcher of the thread the
                            // continuation runs on, which taskScheduler determines.
                            UtilityFunctions.RunOnUIThread(Dispatcher.CurrentDispatcher, () =>
                            {
                                this.showSecurityStatusOnTransferLog(status, processorMV);
                            }, DispatcherPriority.Normal);
                        }, cancellationTokenSource != null ? cancellationTokenSource.Token : CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, taskScheduler);
                    }

                    var pipelineResultsArray = pipelineResults.ToArray();
                    // Every task has already been awaited in the loop, so this wait only blocks
                    // until all of them are complete, under the given cancellation source.
                    UtilityFunctions.WaitAll(pipelineResultsArray, cancellationTokenSource).Wait();
                    // FailedToDecryptSecureKeyForConnectedProcessor never counts as a failure; if
                    // every failure has that status, the result stays UpToDate.
                    if (pipelineResults.Any(r => r.Result.IsSuccessful == false && r.Result.ProcessorSecurityStatus != ProcessorSecurityStatus.FailedToDecryptSecureKeyForConnectedProcessor))
                    {
                        // ActivationSettingsMissingOrCorrupted takes priority over any other
                        // failure, whatever order the processors ran in.
                        if (pipelineResults.Any(r => (r.Result.ProcessorSecurityStatus == ProcessorSecurityStatus.ActivationSettingsMissingOrCorrupted)))
                        {
                            processorSecurityStatus = ProcessorSecurityStatus.ActivationSettingsMissingOrCorrupted;
                        }
                        else
                        {
                            // The Any check above guarantees a match, so FirstOrDefault is not
                            // null here; for the statuses [success, FailedToDecrypt, X failed],
                            // the method returns X.
                            processorSecurityStatus = pipelineResults.FirstOrDefault(r => r.Result.IsSuccessful == false && (r.Result.ProcessorSecurityStatus != ProcessorSecurityStatus.FailedToDecryptSecureKeyForConnectedProcessor)).Result.ProcessorSecurityStatus;
                        }
                    }
                }
            }

            return processorSecurityStatus;
        }

        /// <summary>
        /// Gets the processor inter communication status.
        /// </summary>
        /// <param name="token">The token.</param>
        private async Task<ProcessorInterConnectionResult> GetProcessorInterCommunicationStatus(CancellationTokenSource token)
        {
            // The whole check runs on a pool thread because it blocks while waiting for the
            // polling task.
            return await Task.Run<ProcessorInterConnectionResult>(() =>
            {
                ProcessorInterConnectionResult processorInterConnectionResult = null;
                // Polling happens only when the feature flag is on and every processor of the
                // first system is activated; otherwise the status is ConnectionNotVerified.
                if (FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.IPLv8NStatusVerification)
                    && this.TransferInputObject.ProcessorSystemsToTransferTo.FirstOrDefault().ProcessorModelViewCollection.All(proc => proc.IsActivated))
                {
                    // This source is cancelled only on timeout, to stop the polling loop.
                    var isConnectionStatusRecorded = new CancellationTokenSource();
                    var statusReceived = Task.Run(async () =>
                    {
                        // The loop repeats only while the status is SomeProcConnectionMissing; any
                        // other status ends it with that result.
                        bool isConnectionMissing = true;
                        do
                        {
                            processorInterConnectionResult = ProcessorSystemConnectionIntegrityHelper.GetProcessorInterConnectionStatusInSystem(this.TransferInputObject.ProcessorSystemsToTransferTo.FirstOrDefault(), token);
                            isConnectionMissing = processorInterConnectionResult.ProcessorInterConnectionStatus == ProcessorInterConnectionStatus.SomeProcConnectionMissing;
                            // Checked after each poll, so a timeout stops the loop at the next
                            // pass and no further delay starts.
                            if (isConnectionStatusRecorded.Token.IsCancellationRequested)
                            {
                                break;
                            }

                            if (isConnectionMissing)
                            {
                                // The pause between polls is set by
                                // WaitForSendingInterCommunicationCommand.
                                await Task.Delay(WaitForSendingInterCommunicationCommand);
                            }
                        }
                        while (isConnectionMissing);
                    }, isConnectionStatusRecorded.Token);
                    // Task.Run unwraps the async lambda, so this waits for the whole polling loop,
                    // up to WaitForInterCommunicationTimeout.
                    if (!statusReceived.Wait(WaitForInterCommunicationTimeout))
                    {
                        // A timeout replaces any result from the polls, and the list of processors
                        // that cannot communicate is left null.
                        processorInterConnectionResult = new ProcessorInterConnectionResult()
                        {
                            ProcessorInterConnectionStatus = ProcessorInterConnectionStatus.ConnectionCommunicationTimeout,
                            ProcessorsToListOfProcNotAbleToCommunicate = null
                        };
                        isConnectionStatusRecorded.Cancel();
                    }
                }
                else
                {
                    processorInterConnectionResult = new ProcessorInterConnectionResult()
                    {
                        ProcessorInterConnectionStatus = ProcessorInterConnectionStatus.ConnectionNotVerified,
                        ProcessorsToListOfProcNotAbleToCommunicate = null
                    };
                }

                // Every result is tagged with the first processor system, on both the polling path
                // and the not-verified path.
                processorInterConnectionResult.ProcessorSystemModelView = this.TransferInputObject.ProcessorSystemsToTransferTo.FirstOrDefault();
                return processorInterConnectionResult;
            });
        }

        /// <summary>
        /// Shows the security status on transfer log.
        /// </summary>
        /// <param name="status">if set to <c>true</c> [status].</param>
        /// <param name="processorMV">The processor MV.</param>
        private void showSecurityStatusOnTransferLog(Task<PipelineResult> status, ProcessorModelView processorMV)
        {
            // The processor's display name goes into the counter string, which is then wrapped in
            // the success or failure message.
            string applySecuritySettingsPipelineResult = languageManager.GetString(I18NStringKey.ProcessorCounter, processorMV.DisplayName);
            // A failed pipeline is logged as a Warning, not Failed, so one processor's failure
            // does not mark the whole log as failed.
            if (status.Result.IsSuccessful == true)
            {
                LogMajorActivity(languageManager.GetString(I18NStringKey.ProcessorSecuritySetting, applySecuritySettingsPipelineResult), 100, ActivityTaskStatus.Succeeded);
            }
            else
            {
                LogMajorActivity(languageManager.GetString(I18NStringKey.ProcessorSecuritySettingFailed, applySecuritySettingsPipelineResult), 100, ActivityTaskStatus.Warning);
            }
        }

        /// <summary>
        /// Cancels the transfer.
        /// </summary>
        private void CancelTransfer()
        {
            // The in-progress flag is cleared before the Cancel event is published, so handlers of
            // the event see the transfer as no longer running.
            IsTransferInProgress = false;
            this.PublishTransferEventWithPublishType(TransferState.Cancel);
        }

        /// <summary>
        /// Shows the post activation settings missing message.
        /// </summary>
        private void ShowPostActivationSettingsMissingMessage(ProcessorSecurityStatus processorSecurityStatus)
        {
            DaldeVoUtilities.LogAppCenterEvent("Failed to enable IPL 1.5", new Dictionary<string, string>() { { "Screen", "Transfer" }, { "Reason to Fail", processorSecurityStatus.ToString() } });
            // Cleared before the popup so that only a change made while the popup is open keeps
            // the transfer going.
            this.isCancelTransfer = false;
            string messageContent = "";
            // ActivationSettingsMissingOrCorrupted selects the reactivation content; every other
            // status selects the content for transferring without processor settings.
            if (processorSecurityStatus == ProcessorSecurityStatus.ActivationSettingsMissingOrCorrupted)
            {
                messageContent = "TransferDetailsReactivationRequired";
            }
            else
            {
                messageContent = "TransferDetailsWithoutProcessorSettings";
            }

            this.popupView = this.DialogService.CreatePopupForGivenContent(this.DynamicMessageContentResolver, messageContent, true, languageManager.GetString(I18NStringKey.ProcessorSecuritySettingWarningMessage));
            if (popupView != null)
            {
                popupView.ShowDialogPopup();
            }

            // Checked after ShowDialogPopup returns; if no popup was created, the flag is still
            // false and the transfer is cancelled.
            if (!this.isCancelTransfer)
            {
                this.CancelTransfer();
            }
        }
    }
}
