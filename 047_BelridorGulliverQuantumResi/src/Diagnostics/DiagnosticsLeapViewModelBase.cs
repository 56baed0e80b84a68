/*
 * Refreshes the live diagnostic status of devices on a processor link and reports the outcome to
 * the rest of the screen. RefreshStatus first collects the activated devices, either from an
 * explicit list or from every filtered node on the link, and marks them as Refreshing. It then runs
 * the reader as background work. When that work completes, the in-progress flags are cleared, the
 * token source is disposed, the link's issue count is set and a completion event is published. The
 * fields refreshTask and cancellationTokenSource are shared with AbortCurrentlyRunningOperations,
 * which the Cancel command, deselecting the tab, a change of action and closing the project all
 * use to stop a running refresh and wait for it. ExportToFile writes the results through an
 * exporter once a writable path has been chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Abstract base for diagnostics view models. Derived classes start refreshes through
    /// RefreshStatus, supply RefreshAllCommand and may override the virtual hooks for tab
    /// selection, refresh logging, completion and abort.
    /// </summary>
    [BelridorLogging]
    public abstract class DiagnosticsLeapViewModelBase : ViewModelBase
    {
        #region Refresh fields

        /// <summary>
        /// Holds the task from the most recent ScheduleBackgroundWork call and is replaced on every
        /// refresh. AbortCurrentlyRunningOperations blocks on it after cancelling.
        /// </summary>
        protected Task refreshTask;
        /// <summary>
        /// Created on the calling thread when the work is scheduled, before the background work
        /// starts. The completion callback disposes the source of its own refresh.
        /// </summary>
        protected CancellationTokenSource cancellationTokenSource;

        #endregion Refresh fields

        #region Private fields

        /// <summary>
        /// Set through the properties below so that changes to CanEnableOperation are announced as
        /// well.
        /// </summary>
        protected bool isRefreshAllOperationInProgress;
        protected bool isRefreshDeviceOperationInProgress;
        private DeviceStatus selectedStatusFilters;

        /// <summary>
        /// This property holds whether the diagnostics tab is selected or not.
        /// </summary>
        protected bool isDiagnosticsTabSelected;

        /// <summary>
        /// This property holds the current diagnostics action.
        /// </summary>
        protected DiagnosticsAction currentDiagnosticsAction;

        #endregion Private fields

        #region Private properties

        /// <summary>
        /// Logger for this class, taken from the shared BelridorLogging instance.
        /// </summary>
        private static ILogger<DiagnosticsLeapViewModelBase> Log => BelridorLogging<DiagnosticsLeapViewModelBase>.Log;

        #endregion Private properties

        #region Public properties

        public bool IsRefreshAllOperationInProgress
        {
            get => this.isRefreshAllOperationInProgress;
            // Raises both notifications on every assignment, even when the value is unchanged, so
            // bindings on CanEnableOperation always re-evaluate.
            set
            {
                this.isRefreshAllOperationInProgress = value;
                this.RaisePropertyChangedEvent(nameof(this.IsRefreshAllOperationInProgress));
                this.RaisePropertyChangedEvent(nameof(this.CanEnableOperation));
            }
        }

        public bool IsRefreshDeviceOperationInProgress
        {
            get => this.isRefreshDeviceOperationInProgress;
            set
            {
                this.isRefreshDeviceOperationInProgress = value;
                this.RaisePropertyChangedEvent(nameof(this.IsRefreshDeviceOperationInProgress));
                this.RaisePropertyChangedEvent(nameof(this.CanEnableOperation));
            }
        }

        /// <summary>
        /// Assigned from the SelectedStatusForClearConnectDevices communication event. It notifies
        /// only when the value actually changes.
        /// </summary>
        public DeviceStatus SelectedStatusFilters
        {
            get => this.selectedStatusFilters;
            set
            {
                if (this.selectedStatusFilters != value)
                {
                    this.selectedStatusFilters = value;
                    this.RaisePropertyChangedEvent(nameof(this.SelectedStatusFilters));
                }
            }
        }

        /// <summary>
        /// False while either kind of refresh is running. For example, a Refresh All in progress
        /// disables operations even though no single-device refresh is active.
        /// </summary>
        public virtual bool CanEnableOperation => !this.IsRefreshAllOperationInProgress && !this.IsRefreshDeviceOperationInProgress;

        /// <summary>
        /// This Property holds the WorkSequencer using for refresh the device statuses.
        /// </summary>
        public IWorkSequencer WorkSequencer { get; set; } = null;

        /// <summary>
        /// Diagnostics data reader doing actual work.
        /// </summary>
        public DeviceStatusDataReaderViaLeap DeviceDiagnosticsDataReader { get; set; } = new DeviceStatusDataReaderViaLeap();

        /// <summary>
        /// This property holds the command for hook up button for "Refresh All".
        /// </summary>
        public ICommand RefreshAllCommand { get; protected set; }

        /// <summary>
        /// This property holds the command for hook up button for "Cancel".
        /// </summary>
        public ICommand CancelCommand { get; protected set; }

        #endregion Public properties

        #region Protected methods

        /// <summary>
        /// Deselection is handled only for the Diagnostics main tab in the Application context.
        /// Project closing is handled only in the Application context.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnObjectSelected);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnStatusFilterModified, QuantumResiUICommunicationType.SelectedStatusForClearConnectDevices);
            this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(this.OnDiagnosticsTabDeSelected, args =>
                args.UIContext == UIContext.Application && args.Data is ApplicationMainTab tab && tab == ApplicationMainTab.Diagnostics);
            this.SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(this.OnCloseProject, args => args.UIContext == UIContext.Application);
            this.SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(this.DiagnosticsActionChanged);
        }

        /// <summary>
        /// Only selection of the Diagnostics main tab in the Application context reaches
        /// OnDiagnosticsTabSelected; all other selections are ignored.
        /// </summary>
        protected virtual void OnObjectSelected(UIEventArgs args)
        {
            if(args.UIContext == UIContext.Application && args.Data is ApplicationMainTab tab && tab == ApplicationMainTab.Diagnostics)
            {
                this.OnDiagnosticsTabSelected(args);
            }
        }

        /// <summary>
        /// Data must hold a DeviceStatus; data of any other type makes the cast throw.
        /// </summary>
        private void OnStatusFilterModified(UIEventArgs args) => this.SelectedStatusFilters = (DeviceStatus)args.Data;

        /// <summary>
        /// Does nothing here; derived classes override it to react when the tab is selected.
        /// </summary>
        protected virtual void OnDiagnosticsTabSelected(UIEventArgs args) { }

        /// <summary>
        /// Clears the tab flag before aborting, then resets the shared LeapDeviceUpdateManager
        /// state after any running refresh has been waited for.
        /// </summary>
        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            this.isDiagnosticsTabSelected = false;
            this.AbortCurrentlyRunningOperations();
            Singleton<LeapDeviceUpdateManager>.Instance.ResetProperties();
        }

        private void OnCloseProject(UICommunicationEventArgs args)
        {
            //To ensure handling scenarios where CloseProject raised from context menu, when the application is opened directly on the Diagnostics tab (View → Diagnostics).
            if (isDiagnosticsTabSelected && this.currentDiagnosticsAction == DiagnosticsAction.DiagnoseClearConnectTypeXLoads)
            {
                this.AbortCurrentlyRunningOperations();
            }
        }

        /// <summary>
        /// While the tab is selected, switching to any action other than
        /// DiagnoseClearConnectTypeXLoads stops the running refresh. The stored action is updated
        /// either way, and becomes null when no event arguments are given.
        /// </summary>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            if (this.isDiagnosticsTabSelected)
            {
                if (eventArgs?.Data != DiagnosticsAction.DiagnoseClearConnectTypeXLoads)
                {
                    this.AbortCurrentlyRunningOperations();
                }
            }

            this.currentDiagnosticsAction = eventArgs?.Data;
        }

        /// <summary>
        /// Only CancelCommand is created here; RefreshAllCommand is left for derived classes to
        /// assign.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.CancelCommand = new DelegateCommand<object>(this.OnCancelRefreshOperation);
        }

        /// <summary>
        /// Runs four steps in order: collect the devices, mark them and set the in-progress flag,
        /// log, then schedule the background read. If no devices are collected it returns with
        /// nothing changed, and onCompletion is not invoked.
        /// </summary>
        protected void RefreshStatus(LinkNodeModelView linkNodeModelView, ProcessorModelView processor, List<ILeapDeviceIdentifyData> deviceIdentifyData = null, Action<IEnumerable<IFirmwareUpgradableObject>> onCompletion = null, bool includeProcessorLink = false)
        {
            var isRefreshAll = false;
            var (activatedLeapDeviceIdentifyDataCollection, activatedDevices) = this.CollectDevicesToRefresh(linkNodeModelView, deviceIdentifyData, ref isRefreshAll, includeProcessorLink);
            if (activatedLeapDeviceIdentifyDataCollection.Count == 0 || activatedDevices.Count == 0)
            {
                return;
            }

            this.ConfigureRefreshOperation(isRefreshAll, activatedLeapDeviceIdentifyDataCollection, activatedDevices);
            LogRefreshEvent(isRefreshAll, processor, linkNodeModelView);
            this.ExecuteRefreshTask(isRefreshAll, linkNodeModelView, processor, activatedLeapDeviceIdentifyDataCollection, activatedDevices, onCompletion);
        }

        /// <summary>
        /// A non-empty explicit list is used as given and leaves isRefreshAll false. Otherwise
        /// every filtered node on the link is wrapped and kept only if its parent is activated and
        /// is not a one-way device. For example, 5 nodes with 1 inactive and 1 one-way yield 3
        /// entries and isRefreshAll true. Only parents that implement IFirmwareUpgradableObject go
        /// into the second list.
        /// </summary>
        private (List<ILeapDeviceIdentifyData>, List<IFirmwareUpgradableObject>) CollectDevicesToRefresh(LinkNodeModelView linkNodeModelView, List<ILeapDeviceIdentifyData> leapDeviceIdentifyData, ref bool isRefreshAll, bool includeLinkNode = false)
        {
            List<ILeapDeviceIdentifyData> activatedLeapDeviceIdentifyDataCollection;

            if (leapDeviceIdentifyData != null && leapDeviceIdentifyData.Count > 0)
            {
                activatedLeapDeviceIdentifyDataCollection = leapDeviceIdentifyData;
            }
            else if (linkNodeModelView != null)
            {
                isRefreshAll = true;
                var deviceNodes = linkNodeModelView.DeviceNodesOnAssignedLinkFiltered;
                // The link node itself, when included, is added after all device nodes.
                var nodes = includeLinkNode ? deviceNodes.Append(linkNodeModelView) : deviceNodes;
                activatedLeapDeviceIdentifyDataCollection = nodes
                    .Select<LinkNodeModelView, ILeapDeviceIdentifyData>(deviceNode => new LeapDeviceIdentifyData(deviceNode))
                    .Where(device => (device.ActivatableParent?.IsActivated ?? false)
                        && !(device.ActivatableParent is DeviceModelViewBase m && m.IsOneWayDevice))
                    .ToList();

                Log.LogInformation("RefreshStatus: Collected {DeviceCount} devices from link {LinkId}", activatedLeapDeviceIdentifyDataCollection.Count, linkNodeModelView.Id);
            }
            else
            {
                Log.LogInformation("RefreshStatus: linkNodeModelView is null and no device list provided");
                activatedLeapDeviceIdentifyDataCollection = new List<ILeapDeviceIdentifyData>();
            }

            var activatedDevices = activatedLeapDeviceIdentifyDataCollection.Select(data => data.ActivatableParent).OfType<IFirmwareUpgradableObject>().ToList();

            // Logs only when identify data exists but none of it maps to an upgradable device;
            // RefreshStatus still returns early because the device list is empty.
            if (activatedDevices.Count == 0 && activatedLeapDeviceIdentifyDataCollection.Count > 0)
            {
                Log.LogInformation("RefreshStatus: No activated devices found");
            }

            return (activatedLeapDeviceIdentifyDataCollection, activatedDevices);
        }

        /// <summary>
        /// Sets the flag before any background work starts, so CanEnableOperation turns false at
        /// once. Every device shows Refreshing until completion, and only discoverable entries have
        /// their data reset.
        /// </summary>
        private void ConfigureRefreshOperation(bool isRefreshAll, List<ILeapDeviceIdentifyData> activatedLeapDeviceIdentifyDataCollection, List<IFirmwareUpgradableObject> activatedDevices)
        {
            if (isRefreshAll)
            {
                this.IsRefreshAllOperationInProgress = true;
            }
            else
            {
                this.IsRefreshDeviceOperationInProgress = true;
            }

            activatedLeapDeviceIdentifyDataCollection.OfType<IDiscoverableLinkDeviceIdentifyData>().ForEach(device => device.ResetData());
            activatedDevices.ForEach(device => device.DeviceDiagnosticsStatus = DeviceDiagnosticsStatusEnum.Refreshing);
        }

        private void ExecuteRefreshTask(bool isRefreshAll, LinkNodeModelView linkNodeModelView, ProcessorModelView processor, List<ILeapDeviceIdentifyData> activatedLeapDeviceIdentifyDataCollection, List<IFirmwareUpgradableObject> activatedDevices, Action<IEnumerable<IFirmwareUpgradableObject>> onCompletion)
        {
            // When no WorkSequencer has been assigned, each refresh builds a new
            // DefaultWorkSequencer on this view model's Dispatcher.
            var workSequencer = this.WorkSequencer ?? new DefaultWorkSequencer(this.Dispatcher);

            // Replaces the shared source on every refresh before the work is scheduled, so an
            // abort issued at any point of this refresh sees its source.
            var refreshCancellationTokenSource = new CancellationTokenSource();
            this.cancellationTokenSource = refreshCancellationTokenSource;

            // The first delegate is the background work. The second runs after it finishes and
            // does not use its result.
            this.refreshTask = workSequencer.ScheduleBackgroundWork(
                () =>
                {
                    // Without a link nothing is read; the devices stay Refreshing until
                    // OnRefreshCompleted resets them to None.
                    if (linkNodeModelView != null)
                    {
                        // The bulk read over the whole link is used only when the feature flag is
                        // enabled and this is a Refresh All. Explicit device lists always go
                        // through ReadDeviceStatus with the link type.
                        if (Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(Belridor.Gulliver.FeatureFlagServiceProvider.FeatureFlagType.OptimiseFirmwareUpdateTime) & isRefreshAll)
                        {
                            Log.LogInformation("DiagnosticsLeapViewModelBase : ExecuteRefreshTask : {ProcessorId} {ProcessorName} Started", processor.Id, processor.Name);
                            this.DeviceDiagnosticsDataReader.ReadAllDevicesStatusAssignedOnLink(activatedLeapDeviceIdentifyDataCollection, linkNodeModelView, refreshCancellationTokenSource, workSequencer);
                        }
                        else
                            this.DeviceDiagnosticsDataReader.ReadDeviceStatus(processor, activatedLeapDeviceIdentifyDataCollection, linkNodeModelView.LinkType, refreshCancellationTokenSource);
                    }
                },
                result =>
                {
                    // Clears the same flag that ConfigureRefreshOperation set for this kind of
                    // refresh.
                    if (isRefreshAll)
                    {
                        this.IsRefreshAllOperationInProgress = false;
                    }
                    else
                    {
                        this.IsRefreshDeviceOperationInProgress = false;
                    }
                    refreshCancellationTokenSource.Dispose();

                    if (linkNodeModelView != null)
                    {
                        // Counts only the devices from this refresh. For example, 3 devices with 1
                        // in Issue give 1, and a single-device refresh overwrites the count with
                        // the count for that subset.
                        linkNodeModelView.IssueCount = (uint)activatedDevices.Count(s => s.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Issue);
                    }
                    // The flags are cleared before this call, and onCompletion runs last so the
                    // caller sees statuses after leftover Refreshing values have been reset to NotStarted.
                    this.OnRefreshCompleted(activatedDevices);
                    Log.LogInformation("DiagnosticsLeapViewModelBase : ExecuteRefreshTask : {ProcessorId} {ProcessorName} Completed", processor.Id, processor.Name);
                    onCompletion?.Invoke(activatedDevices);
                });
        }

        /// <summary>
        /// Does nothing here; derived classes can record the start of a refresh.
        /// </summary>
        protected virtual void LogRefreshEvent(bool isRefreshAll, ProcessorModelView processor, LinkNodeModelView linkNode) { }

        protected virtual void OnCancelRefreshOperation(object obj) => this.AbortCurrentlyRunningOperations();

        /// <summary>
        /// Does nothing unless a refresh is running and a cancellable source exists. The flags are
        /// checked again inside the busy indicator because the completion callback may have cleared
        /// them in the meantime. Cancel then blocks until refreshTask ends, and the busy indicator
        /// is disposed afterwards.
        /// </summary>
        protected virtual void AbortCurrentlyRunningOperations()
        {
            if (this.IsRefreshAllOperationInProgress || this.IsRefreshDeviceOperationInProgress)
            {
                if (this.cancellationTokenSource?.Token.CanBeCanceled == true)
                {
                    BusyAnimationIndicator.BusyText = VisualIdManager.GetManager().GetString(I18NStringKey.UserInterface_Cancelling);

                    using (var busyAnimationIndicator = BusyAnimationIndicator.Instance)
                    {
                        if (this.IsRefreshAllOperationInProgress || this.IsRefreshDeviceOperationInProgress)
                        {
                            this.cancellationTokenSource.Cancel();
                            this.refreshTask?.Wait();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Devices still marked Refreshing, such as those not read because the refresh was cancelled
        /// or had no link, are reset to NotStarted. The ClearConnectTypeXRefreshOperationCompleted event
        /// is then published with this view model's UIContext.
        /// </summary>
        protected virtual void OnRefreshCompleted(IEnumerable<IFirmwareUpgradableObject> activatedDevices)
        {
            var hasIssue = activatedDevices.Any(device => device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Issue);
            if (hasIssue)
            {
                this.AbortCurrentlyRunningOperations();
            }

            var clearConnectTypeXRefreshOperationCompleteEvent = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ClearConnectTypeXRefreshOperationCompleted);
            activatedDevices.Where(device => device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Refreshing).
                ForEach(device => device.DeviceDiagnosticsStatus = DeviceDiagnosticsStatusEnum.NotStarted);
            activatedDevices.ForEach(device => this.RaisePropertyChangedEvent(nameof(IFirmwareUpgradableObject.DeviceDiagnosticsStatus)));
            this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(clearConnectTypeXRefreshOperationCompleteEvent);
        }

        protected void ExportToFile(IDeviceDiagnosticDataExporter exporter)
        {
            // Asks the file service for a path, using ".csv" as the default extension; an empty
            // path means no file was chosen and nothing is exported.
            var filePath = UtilityFunctions.GetFileNameFromFileService(exporter.FileFilter, exporter.DefaultFilename, true, ".csv");
            if (!string.IsNullOrEmpty(filePath))
            {
                ActionResult<bool> checkFolderAccess = UtilityFunctions.HasWriteAccessToFolder(filePath);
                // If the folder is not writable, the access check's message is shown as an error
                // and no export is attempted.
                if (!checkFolderAccess.Result)
                {
                    this.MessageDialogService.ShowError(checkFolderAccess.Message, false);
                    return;
                }
                // The wait cursor is shown only for the duration of the exporter's write.
                UtilityFunctions.SetWaitCursor();
                exporter.ExportToFile(filePath);
                UtilityFunctions.SetDefaultCursor();
            }
        }
        #endregion Protected methods
    }
}
