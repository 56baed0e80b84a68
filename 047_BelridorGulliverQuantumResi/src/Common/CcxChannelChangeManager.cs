/*
 * Changes the radio channel of a PegasusLink. It picks a strategy (injected or from the factory)
 * and stops with a popup unless the strategy's prerequisite state is Success. For the runtime
 * strategy it checks processor firmware, then each device's firmware and availability, on the
 * sequencer's background work, and asks the user to confirm before a live change. A live change
 * sets the new channel on the link first, requests a project save, starts a timer-driven progress
 * bar and runs the strategy in the background. Continuations then report the result, restore the
 * previous channel on a faulted task and dispose the bar.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Threading;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Activate;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Instance fields progressTimer, ProgressBarForLiveChannelUpdate and progressBarText are
    /// shared between UpdateChannelAtRuntime, its continuations and the timer handler, so one
    /// instance drives one bar and one timer at a time.
    /// </summary>
    [BelridorLogging]
    public class CcxChannelChangeManager
    {
        readonly IAppMonitor appMonitor;
        readonly IWorkSequencer sequencer;
        /// <summary>
        /// Ceiling for timer-driven progress; ticks stop adding once the bar reaches it.
        /// </summary>
        protected const int ProgressBarMaxValue = 100;
        /// <summary>
        /// One percent per tick, so the bar climbs from 0 to 100 in 100 × 4.8 s = 480 s if the
        /// update runs that long.
        /// </summary>
        private const double ProgressUpdateInterval = 4800; //In Milliseconds

        /// <summary>
        /// Created by InitializeAndStartTimer for each live update; the continuations and
        /// ResetProgressBarAndShowMessage stop progress by detaching ProgressBarTimerElapsed from
        /// it.
        /// </summary>
        private System.Timers.Timer progressTimer;

        /// <summary>
        /// Passed to every raised channel-change UI event and to SaveProject, so the events carry
        /// the caller's context.
        /// </summary>
        private readonly UIContext callingViewModelUIContext;

        /// <summary>
        /// Null until the first live update; InitializeProgressBarForLiveChannelUpdate disposes any
        /// previous bar before replacing it.
        /// </summary>
        private ProgressBar ProgressBarForLiveChannelUpdate { get; set; }
        /// <summary>
        /// Text shown on every timer tick; ResetProgressBarAndShowMessage overwrites it with the
        /// success or failure message.
        /// </summary>
        private string progressBarText = VisualIdManager.GetManager().GetI18NManager().
            GetString(I18NStringKey.QRESIProgressBarMessageDefaultState);

        /// <summary>
        /// Without an injected sequencer, foreground work is bound to the dispatcher of the thread
        /// that constructs the manager.
        /// </summary>
        public CcxChannelChangeManager(UIContext callingViewModelUIContext, IAppMonitor appMonitor,
            IWorkSequencer workSequencer = null)
        {
            this.callingViewModelUIContext = callingViewModelUIContext;
            this.appMonitor = appMonitor;
            sequencer = workSequencer ?? new DefaultWorkSequencer(Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Returns early after a disallowed popup, a failed prerequisite check or a declined
        /// confirmation; otherwise it awaits the scheduling of the live update, or applies a
        /// design-time change synchronously.
        /// </summary>
        public async Task UpdateChannel(PegasusLink pegasusLink, byte channel, ICcxChannelChangeStrategy strategy = null)
        {
            // The Started/Ended pair brackets the strategy lookup; CcxChannelChangeViewModel
            // toggles ShowCheckingProcConnection on these two events.
            CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.ProvisioningProcessorsStarted);

            var ccxChannelChangeStrategy = strategy ?? await CcxChannelChangeStrategyFactory.GetStrategyAsync(pegasusLink, appMonitor);

            CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.ProvisioningProcessorsEnded);

            // Checked before any firmware work, so a strategy that already failed its own checks
            // never reaches the device queries.
            if (ccxChannelChangeStrategy.PrerequisiteChecksState != ChannelChangePrerequisiteChecksState.Success)
            {
                CcxChannelChangeInteractionHandler.ShowChannelChangeDisallowedPopup(sequencer, ccxChannelChangeStrategy.PrerequisiteChecksState);
                return;
            }

            var belridorI18NReader = VisualIdManager.GetManager().GetI18NManager();

            //If strategy is CcxChannelChangeAtRunTimeStrategy => Check Firmware status of Procs and devices and if not fetched online, exclude Procs and devices in prerequisites state if Procs are offline

            if (ccxChannelChangeStrategy is CcxChannelChangeAtRunTimeStrategy)
            {
                // This Started/Ended pair brackets the processor and device checks and drives
                // ShowCheckingDeviceFirmware in the view model.
                CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.CheckingDeviceFirmwareStarted);

                var prerequisiteCheckResult = await CheckChannelChangePrerequisites(pegasusLink);

                CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.CheckingDeviceFirmwareEnded);

                if (prerequisiteCheckResult.State != ChannelChangePrerequisiteChecksState.Success)
                {
                    CcxChannelChangeInteractionHandler.ShowChannelChangeDisallowedPopup(sequencer, prerequisiteCheckResult.State);
                    return;
                }

                // The popup lists the devices found not responding; only RightOption proceeds, and
                // any other answer leaves the link unchanged.
                var popUpResult = CcxChannelChangeInteractionHandler.ShowChannelChangeConfirmationPopup(prerequisiteCheckResult.NotRespondingDevices, belridorI18NReader);

                if (popUpResult == DualStateDialogResult.Button2)
                {
                    // The old value is captured before the link takes the new channel, so the
                    // faulted continuation in UpdateChannelAtRuntime can put it back.
                    var previousChannel = pegasusLink.Channel;
                    pegasusLink.Channel = channel;

                    // UpdateChannelAtRuntime itself schedules the strategy call as further
                    // background work and returns that task.
                    await sequencer.ScheduleBackgroundWork<Task<CcxChannelChangeStatus>>(() => UpdateChannelAtRuntime(ccxChannelChangeStrategy, pegasusLink, channel, previousChannel));
                }
            }
            else if (ccxChannelChangeStrategy is CcxChannelChangeAtDesignTimeStrategy)
            {
                // No firmware or availability checks run for the design-time strategy; the channel
                // is applied only when the handler allows it.
                if (CcxChannelChangeInteractionHandler.CanChangeCcxChannelAtDesignTime(belridorI18NReader, pegasusLink))
                {
                    ccxChannelChangeStrategy.UpdateChannel(pegasusLink, channel);
                }
            }
        }

        /// <summary>
        /// Order matters: the save request, the live-started event and the progress bar all come
        /// before the strategy runs. The two continuations then split completion from fault, and
        /// each path ends by resetting and disposing the bar.
        /// </summary>
        private Task<CcxChannelChangeStatus> UpdateChannelAtRuntime(ICcxChannelChangeStrategy ccxChannelChangeStrategy, PegasusLink pegasusLink, byte channel, byte? previousChannel)
        {
            // SaveProjectForCcxChannelUpdatePreviousToStrategyApplication
            var uiCommunicationEventArgs = new UICommunicationEventArgs(UICommunicationType.SaveProject);
            // Published after UpdateChannel has already put the new channel on the link, and
            // before the strategy runs.
            ServiceLocator.Instance.GetEventMessenger().PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
            CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.CcxLiveChannelChangeStarted);
            InitializeProgressBarForLiveChannelUpdate();
            // TaskScheduler.FromCurrentSynchronizationContext throws when the thread has no
            // context. A plain SynchronizationContext posts to the thread pool, so the
            // continuations below run on pool threads, which is why their UI work goes through
            // WaitOnForegroundWork.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var uiContextScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            // The previous channel is handed to the strategy along with the new one.
            var task = sequencer.ScheduleBackgroundWork(() => ccxChannelChangeStrategy.UpdateChannel(pegasusLink, channel, previousChannel));

            // OnlyOnRanToCompletion means this runs for any returned status, Success or not; a
            // thrown exception goes to the faulted continuation instead.
            var completionTask = task.ContinueWith(status =>
                {
                    // On success the bar goes to 100 and is disposed, the project is saved with
                    // the result, and the finished popup is shown on the foreground.
                    if (status.Result == CcxChannelChangeStatus.Success)
                    {
                        ResetProgressBarAndShowMessage(CcxChannelChangeStatus.Success);
                        Log.LogInformation("Saving the project after successful CCX live channel update for LinkId: {LinkId}", pegasusLink.Id);
                        CcxChannelChangeInteractionHandler.SaveProject(callingViewModelUIContext, status.Result);

                        sequencer.WaitOnForegroundWork(CcxChannelChangeInteractionHandler.ShowChannelChangeFinishedPopup);
                    }
                    else
                    {
                        // Ticks are detached first so no further increment lands while the failure
                        // message is shown. A non-success status leaves the new channel on the
                        // link; only the faulted path restores it.
                        if (progressTimer != null)
                            progressTimer.Elapsed -= ProgressBarTimerElapsed;

                        sequencer.WaitOnForegroundWork(() => ResetProgressBarAndShowMessage(status.Result));
                    }
                },
                CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, uiContextScheduler);

            // Runs only when the strategy task threw. It reports and logs the exception, stops
            // ticks, restores the channel, raises a save and shows the failure state.
            task.ContinueWith(status =>
                {
                    CcxChannelChangeInteractionHandler.OnChannelChangeException($"CCX live channel update FAILED for LinkId:{pegasusLink.Id} Channel:{channel} Status:{status.Status} Error:{status.Exception?.Message}",status.Exception, appMonitor);
                    if (status.Exception != null) Log.LogError(status.Exception);

                    if (progressTimer != null)
                        progressTimer.Elapsed -= ProgressBarTimerElapsed;

                    // previousChannel is nullable, so a link that had no channel gets null back.
                    pegasusLink.Channel = previousChannel;

                    // Raised after the restore, so the save follows the link holding its previous
                    // channel again.
                    CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.SaveProject);

                    sequencer.WaitOnForegroundWork(() => ResetProgressBarAndShowMessage(CcxChannelChangeStatus.Failure));
                },
                CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, uiContextScheduler);

            // In test mode the call blocks until the completion continuation ends. If the task
            // faulted, that continuation is cancelled, and WaitAny returns on cancellation as
            // well.
            if (UtilityFunctions.IsInTestMode)
            {
                Task.WaitAny(completionTask);
            }

            // The strategy task is returned, not the continuations, so awaiting it does not wait
            // for the UI cleanup.
            return task;
        }

        /// <summary>
        /// Processor firmware is checked first, and device statuses are queried only if it passes,
        /// so an outdated processor returns without any device requests.
        /// </summary>
        public async Task<ChannelChangePrerequisiteResult> CheckChannelChangePrerequisites(PegasusLink pegasusLink)
        {
            var processorModelView = ModelViewCache.GetModelView<ProcessorModelView>(pegasusLink.GetOwnerLinkNode().BelridorParent as Processor);
            var channelChangePrerequisiteChecks = new ChannelChangePrerequisiteResult
            {
                State  = await sequencer.ScheduleBackgroundWork(() => CheckProcessorFirmware(processorModelView)),
            };

            if (channelChangePrerequisiteChecks.State != ChannelChangePrerequisiteChecksState.Success)
            {
                return channelChangePrerequisiteChecks;
            }

            // The whole result is replaced by the device check's result; a link with Id 12 is
            // queried with the href "/link/12".
            channelChangePrerequisiteChecks = await sequencer.ScheduleBackgroundWork(() =>  CheckDeviceExpandedStatuses(processorModelView, $"/link/{pegasusLink.Id}"));

            return channelChangePrerequisiteChecks;
        }
        /// <summary>
        /// Starts at Success and walks every device status. Each device's firmware state overwrites
        /// the running state, while a null state keeps it, so the last non-null state wins.
        /// Example: device A is outdated (DeviceFirmwareNotUpToDate) and device B is up to date
        /// (null), so the result stays DeviceFirmwareNotUpToDate. Offline-unreachable firmware
        /// returns at once with the not-responding devices collected so far.
        /// </summary>
        private static ChannelChangePrerequisiteResult CheckDeviceExpandedStatuses(ProcessorModelView processor, string linkHref)
        {
            var channelChangePrerequisiteChecks = new ChannelChangePrerequisiteResult
            {
                State  = ChannelChangePrerequisiteChecksState.Success,
            };

            var deviceExpandedStatuses = DeviceRequestHandler.GetDeviceExpandedStatuses(processor, linkHref);

            foreach (var deviceExpandedStatus in deviceExpandedStatuses)
            {
                // Devices that own links are skipped entirely: no firmware check and no
                // not-responding entry.
                if (deviceExpandedStatus.Device?.OwnedLinks != null)
                {
                    continue;
                }

                // A null Device compares unequal to "Addressed" and is skipped, so the later uses
                // of Device.href never see a null Device.
                if (deviceExpandedStatus.Device?.AddressedState != DeviceAddressStatus.Addressed.ToString())
                {
                    continue;
                }

                // Only "Unknown" is re-queried; the fresh answer replaces it and may itself still
                // be "Unknown".
                if (deviceExpandedStatus.DeviceStatus?.Availability == "Unknown")
                {
                    deviceExpandedStatus.DeviceStatus.Availability = GetDeviceStatus(processor, deviceExpandedStatus.Device.href);
                }

                channelChangePrerequisiteChecks.State =
                    GetFirmwareStatus(deviceExpandedStatus) ?? channelChangePrerequisiteChecks.State;

                // Offline-unreachable firmware is the one state that stops the scan; any other
                // state can still be overwritten by a later device.
                if (channelChangePrerequisiteChecks.State ==
                    ChannelChangePrerequisiteChecksState.FirmwareUnreachableForOfflineDevices)
                {
                    return channelChangePrerequisiteChecks;
                }

                // Only "Unavailable" and "Unknown" count as not responding; a null DeviceStatus
                // fails both comparisons and is skipped.
                if (deviceExpandedStatus.DeviceStatus?.Availability != "Unavailable" &&
                    deviceExpandedStatus.DeviceStatus?.Availability != "Unknown")
                {
                    continue;
                }
                
                // A device whose href has no model view is logged and left out of the list.
                var notRespondingDeviceHref = GetNotRespondingDevicePath(deviceExpandedStatus.Device.href);

                if (notRespondingDeviceHref != null)
                {
                    channelChangePrerequisiteChecks.AddNotRespondingDevice(notRespondingDeviceHref);
                }
            }
            
            return channelChangePrerequisiteChecks;
        }

        /// <summary>
        /// Missing firmware contents map to an unreachable state chosen by availability. Otherwise
        /// the result is null when no entry is behind, including when the contents are empty.
        /// </summary>
        private static ChannelChangePrerequisiteChecksState? GetFirmwareStatus(
            DeviceExpandedStatus deviceExpandedStatus)
        {
            if (deviceExpandedStatus?.Device?.FirmwareImage?.Contents == null)
            {
                return HandleNullFirmwareForDevice(deviceExpandedStatus);
            }

            return CompareDeviceFirmware(
                deviceExpandedStatus.Device.FirmwareImage.Contents.Select(firmwareContent => firmwareContent.OS));
        }

        /// <summary>
        /// An href without a parsable id yields "Unknown" without querying the processor.
        /// </summary>
        private static string GetDeviceStatus(ProcessorModelView processor, string href)
        {
            var deviceId = href.GetIdFromHref();

            return deviceId == null ? "Unknown" : DeviceStatusDataReaderViaLeap.GetDeviceStatus(processor, deviceId.Value.ToString());
        }
          
        /// <summary>
        /// Returns the model view's path without the root area for display in the confirmation
        /// popup, or null when no model view exists.
        /// </summary>
        private static string GetNotRespondingDevicePath(string href)
        {
            var modelView = href.GetDomainObjectModelViewBase();

            if (modelView == null)
            {
                Log.LogInformation("Could not find DO Model View for href: {Href}. It could be deleted from project or it was an unknown object type.", href);
                return null;
            }

            return modelView.FullPathWithoutRootArea;
        }
        
        /// <summary>
        /// Only "Available" counts as online; null, "Unknown", "Unavailable" or any other value
        /// gives the offline state, which ends the whole device scan.
        /// </summary>
        private static ChannelChangePrerequisiteChecksState HandleNullFirmwareForDevice(DeviceExpandedStatus deviceExpandedStatus)
        {
            return deviceExpandedStatus?.DeviceStatus?.Availability == "Available"
                ? ChannelChangePrerequisiteChecksState.FirmwareUnreachableForOnlineDevices
                : ChannelChangePrerequisiteChecksState.FirmwareUnreachableForOfflineDevices;
        }

        /// <summary>
        /// Any entry whose installed version compares below its available-for-upload version marks
        /// the device outdated. Equal or newer versions leave the state unchanged, so an
        /// all-current list returns null.
        /// </summary>
        private static ChannelChangePrerequisiteChecksState? CompareDeviceFirmware(IEnumerable<DeviceFirmware> firmwareContents)
        {
            ChannelChangePrerequisiteChecksState? state = null;

            foreach (var firmwareContent in firmwareContents)
            {
                if (FirmwareFileProvider.Instance.CompareFirmwareVersions(firmwareContent.Firmware.DisplayName,
                        firmwareContent.AvailableForUpload.DisplayName) < 0)
                {
                    state = ChannelChangePrerequisiteChecksState.DeviceFirmwareNotUpToDate;
                }
            }

            return state;
        }

        /// <summary>
        /// Passes only when the processor reports it cannot upgrade firmware, meaning nothing newer
        /// is available for it.
        /// </summary>
        private static ChannelChangePrerequisiteChecksState CheckProcessorFirmware(ProcessorModelView processor)
        {
            return !processor.CanUpgradeFirmware()
                ? ChannelChangePrerequisiteChecksState.Success
                : ChannelChangePrerequisiteChecksState.CoprocFirmwareNotUpToDate;
        }

        /// <summary>
        /// A System.Timers.Timer without a SynchronizingObject repeats by default and raises
        /// Elapsed on thread-pool threads, so ticks continue until the handler is detached.
        /// </summary>
        private void InitializeAndStartTimer()
        {
            progressTimer?.Dispose();
            progressTimer = new System.Timers.Timer();

            progressTimer.Interval = ProgressUpdateInterval;

            progressTimer.Elapsed += ProgressBarTimerElapsed;
            progressTimer.Start();
        }

        private void ProgressBarTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // The pattern checks both non-null and below 100; at 99 one tick sets 100, and later
            // ticks do nothing.
            if (ProgressBarForLiveChannelUpdate is { Value: < ProgressBarMaxValue })
                ProgressBarForLiveChannelUpdate.Update(progressBarText, ProgressBarForLiveChannelUpdate.Value + 1);
        }

        private void DisposeProgressBarForLiveChannelUpdate()
        {
            ApplicationViewModel.Instance.DisposeProgressBar(ProgressBarForLiveChannelUpdate);
        }

        /// <summary>
        /// Registers the new bar with the application view model before initializing it with the
        /// current text, then starts the tick timer.
        /// </summary>
        internal void InitializeProgressBarForLiveChannelUpdate()
        {
            if(ProgressBarForLiveChannelUpdate != null)
            {
                DisposeProgressBarForLiveChannelUpdate();
            }

            ProgressBarForLiveChannelUpdate = new ProgressBar();
            
            ApplicationViewModel.Instance.InitializeProgressBar(ProgressBarForLiveChannelUpdate);
            progressBarText = VisualIdManager.GetManager().GetI18NManager().
                GetString(I18NStringKey.QRESIProgressBarMessageDefaultState);
            ProgressBarForLiveChannelUpdate.Initialize(progressBarText);
            ProgressBarForLiveChannelUpdate.ShowValueInStatusText = true;
            InitializeAndStartTimer();
        }

        /// <summary>
        /// Returns at once when no bar was ever created. Success sets 100; both failure statuses
        /// keep the current value, show an error dialog and raise CcxLiveChannelChangeFinished. Any
        /// other status only runs the finally block.
        /// </summary>
        private void ResetProgressBarAndShowMessage(CcxChannelChangeStatus ccxChannelChangeStatus)
        {
            if (ProgressBarForLiveChannelUpdate == null)
                return;

            ProgressBarForLiveChannelUpdate.ShowValueInStatusText = false;

            try
            {
                switch (ccxChannelChangeStatus)
                {
                    case CcxChannelChangeStatus.Success:
                        progressBarText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QRESIProgressBarMessageSucceeded);
                        ProgressBarForLiveChannelUpdate.Update(progressBarText, 100);
                        break;
                    case CcxChannelChangeStatus.ProcessNotStarted:
                    {
                        progressBarText =
                            VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QRESIProgressBarMessageFailed);
                        ProgressBarForLiveChannelUpdate.Update(progressBarText, ProgressBarForLiveChannelUpdate.Value);
                        ServiceLocator.Instance.GetMessageDialogService().ShowError(VisualIdManager.GetManager()
                            .GetI18NManager().GetString(I18NStringKey.QRESICcxChannelChangeProcessorNotStarted));
                        CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.CcxLiveChannelChangeFinished);
                        break;
                    }
                    case CcxChannelChangeStatus.Failure:
                        progressBarText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.QRESIProgressBarMessageFailed);
                        ProgressBarForLiveChannelUpdate.Update(progressBarText, ProgressBarForLiveChannelUpdate.Value);
                        ServiceLocator.Instance.GetMessageDialogService().ShowError(VisualIdManager.GetManager()
                            .GetI18NManager().GetString(I18NStringKey.QRESICcxChannelChangeFailed));
                        CcxChannelChangeInteractionHandler.RaiseChannelChangeUIEvent(callingViewModelUIContext, UICommunicationType.CcxLiveChannelChangeFinished);
                        break;
                }
            }
            finally
            {
                // Should come in the end after all processing is done, to remove any event bindings.
                if (progressTimer != null)
                {
                    progressTimer.Elapsed -= ProgressBarTimerElapsed;
                    progressTimer.Dispose();
                }

                // Runs for every status, so the bar is always handed back to the application view
                // model for disposal.
                DisposeProgressBarForLiveChannelUpdate();
            }
        }

        /// <summary>
        /// Shared logger used by both the instance and static members.
        /// </summary>
        private static ILogger<CcxChannelChangeManager> Log => BelridorLogging<CcxChannelChangeManager>.Log;
    }
}
