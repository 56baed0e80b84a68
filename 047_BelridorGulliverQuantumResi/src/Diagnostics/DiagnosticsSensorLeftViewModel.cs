/*
 * Backs the area tree on the diagnostics tab and runs sensor diagnostics in the background.
 * Choosing a leaf area, or entering the tab while the DiagnoseSensors action is active, cancels
 * any earlier run and starts a new one. A run marks sensors Unknown, asks their enclosure devices
 * for state and then arms a one-shot timer; when it fires, sensors still Unknown are flagged. The
 * cancellation sources and the timer field are shared between the UI thread, pool tasks and the
 * timer callback, and each new run replaces them. The very first start also queues a one-time pass
 * over every leaf area that has sensors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using AreaModelView = Belridor.Gulliver.ModelViews.AreaModelView;
using SensorModelView = Belridor.Gulliver.ModelViews.SensorModelView;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    #region DiagnosticsSensorLeftViewModel

    /// <summary>
    /// SensorLEftViewModel is ViewModel that is the binding context for Diagnostics Left Grid
    /// </summary>
    [BelridorLogging]
    public class DiagnosticsSensorLeftViewModel : TreeViewModel
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        #region Events/Delegates

        #endregion

        #region Fields

        /// <summary>
        /// Replaced on every StartDiagnosticsThreads call and cancelled by AbortDiagnosticsThread,
        /// so an earlier send loop stops at its next cancellation check.
        /// </summary>
        private CancellationTokenSource diagnosticsCommandCancellationToken;
        /// <summary>
        /// Created only on the first start and cancelled only on project close or dispose, so
        /// leaving the tab does not stop the one-time pass.
        /// </summary>
        private CancellationTokenSource runtimePropertiesCancellationToken;
        private SensorStatusEnum selectedSensorStatus;
        private AreaModelView selectedArea;
        /// <summary>
        /// One-shot timer armed after a run's requests are sent; DisposeDiagnosticsTimer both
        /// disposes it and sets it to null.
        /// </summary>
        private Timer diagnosticsWaitTimer;
        /// <summary>
        /// Milliseconds: 30000 ms is the 30-second due time, used with a Timeout.Infinite period so
        /// the timer fires once.
        /// </summary>
        private const int CommandTimeOutInterval = 30000;
        /// <summary>
        /// Toggled only by the tab selected and deselected handlers; action changes start or abort
        /// runs only while this is true.
        /// </summary>
        private bool isDiagnosticsTabSelected;
        /// <summary>
        /// Last action received; entering the tab starts diagnostics only when this is
        /// DiagnoseSensors.
        /// </summary>
        private DiagnosticsAction currentDiagnosticsAction;

        /// <summary>
        /// Cleared on the first start, so the runtime-properties pass runs at most once per
        /// instance.
        /// </summary>
        private bool isTabLoadedForFirstTime = true;
        #endregion

        #region Constructor

        #endregion

        #region Public Properties

        /// <summary>
        /// Source collection provided to the base TreeViewModel object
        /// </summary>
        public override ICollection SourceCollection => ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection;

        public SensorStatusEnum SelectedSensorStatus
        {
            get { return selectedSensorStatus; }
            set
            {
                // Publishes FetchSensorStatus only on a real change; assigning the current value
                // publishes nothing.
                if (selectedSensorStatus != value)
                {
                    selectedSensorStatus = value;
                    var uiCommunicationEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.FetchSensorStatus, selectedSensorStatus);
                    EventMessenger.PublishUICommunicationEvent(uiCommunicationEventArgs);
                }
            }
        }

        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            protected set
            {
                // Order matters: the old area gets its deselected event and IsSelected false
                // before the field changes, then the new area gets its selected event and
                // IsSelected true.
                if (value != selectedArea)
                {
                    if (selectedArea != null)
                    {
                        var deSelectedArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deSelectedArgs);
                        selectedArea.IsSelected[UIContext] = false;
                    }
                    selectedArea = value;

                    if (selectedArea != null)
                    {
                        var selectedArgs = new UIEventArgs(UIContext, selectedArea);
                        EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedArgs);
                        selectedArea.IsSelected[UIContext] = true;

                        // Only leaf areas start diagnostics, and this does not check the tab flag
                        // or the current action; choosing a non-leaf area leaves any running
                        // diagnostics untouched.
                        if (selectedArea.IsLeaf)
                        {
                            StartDiagnosticsForSensors();
                        }
                    }

                    RaisePropertyChangedEvent("SelectedArea");
                }
            }
        }
        #endregion

        #region Public Methods
        protected override void ConfigureEventSubscriptions()
        {
            // Tab events pass only in the Application context when Data is the Diagnostics tab;
            // action changes are taken unfiltered.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnDiagnosticsTabSelected,
                                                                args => args.UIContext == UIContext.Application &&
                                                                args.Data is ApplicationMainTab &&
                                                                (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);

            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnDiagnosticsTabDeSelected,
                                                                    args => args.UIContext == UIContext.Application &&
                                                                            args.Data is ApplicationMainTab &&
                                                                            (ApplicationMainTab)args.Data == ApplicationMainTab.Diagnostics);

            SubscribeToEvent<CloseProjectEvent, CloseProjectEventArgs>(OnCloseProject, 
                                                                        args => args.UIContext == UIContext.Application);

            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }
        public override void Initialize()
        {
            base.Initialize();
            // Runs after base initialization and publishes only if the field held some other
            // value.
            SelectedSensorStatus = SensorStatusEnum.All;
        }
        #endregion

        #region Private Methods

        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            isDiagnosticsTabSelected = true;
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseSensors)
            {
                // If this selects a new leaf area, its setter has already started a run; the next
                // call cancels that run and starts a fresh one.
                SelectFirstLeafAreaIfCurrentViewInitialised();
                StartDiagnosticsForSensors();
            }
        }

        /// <summary>
        /// Acts only while the tab is selected: DiagnoseSensors selects an area and starts a run,
        /// and any other action aborts the command run. The action is always recorded at the end,
        /// even when the tab is not selected.
        /// </summary>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            if (eventArgs.Data != null)
            {
                if (isDiagnosticsTabSelected)
                {
                    if (eventArgs.Data == DiagnosticsAction.DiagnoseSensors)
                    {
                        SelectFirstLeafAreaIfCurrentViewInitialised();
                        StartDiagnosticsForSensors();
                    }
                    else
                    {
                        AbortDiagnosticsThread();
                    }
                }
            }
            currentDiagnosticsAction = eventArgs.Data;
        }
        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            // Aborts only the command run and its timer; the one-time runtime-properties task
            // keeps going.
            isDiagnosticsTabSelected = false;
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseSensors)
            {
                AbortDiagnosticsThread();
            }
        }
        private void OnCloseProject(UICommunicationEventArgs args)
        {
            // When the tab is not selected or another action is active, nothing is cancelled here.
            if (isDiagnosticsTabSelected && currentDiagnosticsAction == DiagnosticsAction.DiagnoseSensors)
            {
                CancelToken(runtimePropertiesCancellationToken);
                AbortDiagnosticsThread();
            }
        }

        /// <summary>
        /// Method to start diagnostics on send diagnostics command to SeVR
        /// </summary>
        private void StartDiagnosticsForSensors()
        {
            // Aborting first keeps at most one command run and one armed timer alive.
            AbortDiagnosticsThread();
            StartDiagnosticsThreads();
        }

        /// <summary>
        /// Cancels the command source and disposes the timer; runtimePropertiesCancellationToken is
        /// left alone.
        /// </summary>
        private void AbortDiagnosticsThread()
        {
            CancelToken(diagnosticsCommandCancellationToken);
            DisposeDiagnosticsTimer();
        }

        private void StartDiagnosticsThreads()
        {
            if (isTabLoadedForFirstTime)
            {
                isTabLoadedForFirstTime = false;
                runtimePropertiesCancellationToken = new CancellationTokenSource();
                // The lambda reads the field when the task runs, not when it is queued.
                Task.Run(() => { InitializeRuntimeProperties(runtimePropertiesCancellationToken); });
            }

            var commandCancellationToken = new CancellationTokenSource();
            diagnosticsCommandCancellationToken = commandCancellationToken;
            // The task uses the source created for this run, even if the field is replaced later.
            Task.Run(() => { SendCommandForDiagnostics(commandCancellationToken); });
        }
        private void InitializeRuntimeProperties(CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                // Unlike the command run, this covers sensors in every leaf area that has sensors,
                // and it never arms the timeout timer.
                if (GulliverConfiguration.Instance.IsCommunicationModeOnline && SelectedArea != null && !cancellationTokenSource.IsCancellationRequested)
                {
                    List<SensorModelView> sensorsInFilteredArea = this.GetAllSensorsInFilteredAreas();
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    List<EnclosureDeviceModelView> enclosureDevices = GetEnclosureDevicesOfSensors(sensorsInFilteredArea);

                    foreach (var sensor in sensorsInFilteredArea)
                    {
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        // Sensors are set to Unknown before any request is sent, so a reply can
                        // overwrite the status and the timeout can tell silent sensors apart.
                        sensor.SensorStatus = SensorStatusEnum.Unknown;
                    }
                    SendCommandToDeviceForSensorStatus(enclosureDevices, cancellationTokenSource);
                    foreach (SensorModelView sensorModelView in sensorsInFilteredArea)
                    {
                        // The ping runs once per matching sensor, so a processor that controls
                        // three such sensors is pinged three times; each ping gets its own new
                        // source that none of these tokens can cancel.
                        if (sensorModelView.ParentModelView is ControlStationDeviceModelView csd && csd.ControllingProcessor != null && csd.LinkNodeOnControllingProcessor.IsLinkNodeSupportsLEAP())
                        {
                            // If Connected processor is actually not connected and trueted , then wrongly sensors replenishment ie removal/addition of device state is sent from SEVR.
                            // Hence to controller the READ commmand flow , we are introducing the Client side Ping and updating the connection status to LAP disconnected or disconnected.
                            // This LAp disconnected / disconnected state will be done by the device layer through RefreshDeviceStateMethod, so no need to take any action 
                            csd.ControllingProcessor.PingProcessorAndUpdateStatus(new CancellationTokenSource());
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Keeps sensors that are assigned and activated and that have a connection whose device
        /// passes IsESNOrQSMOrBallastDevice, then removes duplicate devices. For example, sensors A
        /// and B on D1, C on D2 and an unassigned E give [D1, D2]. Cast throws if a device is not
        /// an EnclosureDeviceModelView.
        /// </summary>
        private List<EnclosureDeviceModelView> GetEnclosureDevicesOfSensors(List<SensorModelView> sensorsInFilteredArea) => sensorsInFilteredArea.Where(sensor => sensor.IsAssignedAndActivated && sensor.SensorConnectionAssignedTo != null && sensor.SensorConnectionAssignedTo.DeviceModelView.IsESNOrQSMOrBallastDevice).Select(sensor => sensor.SensorConnectionAssignedTo.DeviceModelView).Distinct().Cast<EnclosureDeviceModelView>().ToList();

        /// <summary>
        /// Ballast-controlling devices skip GetDeviceComponentState but still get
        /// RefreshDeviceState.
        /// </summary>
        private bool CheckForConnectedDevices(EnclosureDeviceModelView device) => !device.EnclosureDeviceType.IsBallastControllingDevice();

        /// <summary>
        /// Method to Get the list of areas that have Sensors. This is used to refresh the runtime properties of the areas with Sensors. 
        /// </summary>
        private List<AreaModelView> GetListOfAreasContainingSensors()
        {
            // Joins leaf areas that have sensors with non-leaf areas that have sensors; Union
            // drops duplicates. The only caller keeps just the leaf areas.
            return SourceCollection.Cast<AreaModelView>()
                                   .SelectMany(p => p.GetAllLeafAreas(true))
                                   .Where(q => q.DescendantSensorsForSensorReport.Count > 0)
                                   .ToList()
                                   .Union(SourceCollection.Cast<AreaModelView>()
                                                          .SelectMany(p => p.AllNonLeafAreas)
                                                          .Where(q => q.DescendantSensorsForSensorReport.Count > 0))
                                   .ToList();
        }

        private List<SensorModelView> GetAllSensorsInSelectedArea()
        {
            var collection = new List<SensorModelView>();
            // Without a selection the result is an empty list, so the run sends nothing.
            if (SelectedArea != null)
            {
                collection = SelectedArea.FilteredSensorsAndCSDSensorsModelViewCollection.ToList();
            }
            return collection;
        }
        private List<SensorModelView> GetAllSensorsInFilteredAreas()=> GetListOfAreasContainingSensors()
                                   .Where(area => area.IsLeaf).SelectMany(area => area.FilteredSensorsAndCSDSensorsModelViewCollection)
                                   .ToList();

        /// <summary>
        /// Method to send Diagnostics Command to SeVR
        /// </summary>
        private void SendCommandForDiagnostics(CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                // Clears any timer still held before this run arms its own.
                DisposeDiagnosticsTimer();
                if (GulliverConfiguration.Instance.IsCommunicationModeOnline && SelectedArea != null && !cancellationTokenSource.IsCancellationRequested)
                {
                    var sensorsInSelectedArea = this.GetAllSensorsInSelectedArea();
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    List<EnclosureDeviceModelView> enclosureDevices = GetEnclosureDevicesOfSensors(sensorsInSelectedArea);
                    foreach (var sensor in sensorsInSelectedArea)
                    {
                        cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        sensor.SensorStatus = SensorStatusEnum.Unknown;
                    }
                    SendCommandToDeviceForSensorStatus(enclosureDevices, cancellationTokenSource);
                    // The timer is armed only after every request call has returned, so the 30
                    // seconds count from the end of sending.
                    if (!cancellationTokenSource.IsCancellationRequested)
                    {
                        // This constructor creates the timer unarmed; Change arms it, and the
                        // callback runs on a pool thread.
                        var waitTimer = new Timer(DiagnosticsCommandTimeOut);
                        waitTimer.Change(CommandTimeOutInterval, Timeout.Infinite);
                        Interlocked.Exchange(ref diagnosticsWaitTimer, waitTimer)?.Dispose();
                        if (cancellationTokenSource.IsCancellationRequested)
                        {
                            Interlocked.CompareExchange(ref diagnosticsWaitTimer, null, waitTimer);
                            waitTimer.Dispose();
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
        }
        /// <summary>
        /// For each device the landing device is resolved first and the token is checked after
        /// that. The landing device gets component state (unless it is ballast-controlling) and a
        /// refresh, and a shade device is refreshed as well. For example, shade S landing on P
        /// produces P component state, P refresh, then S refresh.
        /// </summary>
        private void SendCommandToDeviceForSensorStatus(List<EnclosureDeviceModelView> enclosureDevices, CancellationTokenSource cancellationTokenSource)
        {
            foreach (EnclosureDeviceModelView? enclosureDevice in enclosureDevices)
            {
                EnclosureDeviceModelView landingDevice = this.GetLandingDevice(enclosureDevice);
                cancellationTokenSource.Token.ThrowIfCancellationRequested();
                if (CheckForConnectedDevices(landingDevice))
                {
                    Log.LogInformation("Verify sensor: GetDeviceComponentState() method and Enclosure device is {EnclosureDeviceType}", landingDevice.EnclosureDeviceType);
                    landingDevice.GetDeviceComponentState();
                }
                Log.LogInformation("Verify sensor: RefreshDeviceState() method and Enclosure device is {EnclosureDeviceType}", landingDevice.EnclosureDeviceType);
                landingDevice.RefreshDeviceState();
                if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.ShadeDevice)
                {
                    Log.LogInformation("Verify sensor: RefreshDeviceState() method and Enclosure device is {EnclosureDeviceType}", enclosureDevice.EnclosureDeviceType);
                    enclosureDevice.RefreshDeviceState();
                }
            }
        }

        private EnclosureDeviceModelView GetLandingDevice(EnclosureDeviceModelView enclosureDevice)
        {
            EnclosureDeviceModelView landingEnclosureDevice = enclosureDevice;
            // A shade device follows its first link node's assigned link to the owner link node
            // and looks up that node's parent by Id in ModelViewCache. This needs at least one
            // link node with an assigned link; `as` gives null if the cached view is not an
            // EnclosureDeviceModelView.
            if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.ShadeDevice)
            {
                landingEnclosureDevice = ModelViewCache.GetModelView((enclosureDevice.LinkNodes[0].LinkAssignedTo.GetOwnerLinkNode()).BelridorParent.Id, typeof(EnclosureDeviceModelView)) as EnclosureDeviceModelView;
            }
            return landingEnclosureDevice;
        }

        /// <summary>
        /// Method that set the diagnostics status of the sensors to Unknown if the SEVR is not able to check the diagnostics status is reported to 
        /// the GP
        /// </summary>
        private void DiagnosticsCommandTimeOut(object stateObject)
        {
            // Disposes the timer first so the field no longer refers to a timer that has already
            // fired.
            DisposeDiagnosticsTimer();

            if (SelectedArea != null)
            {
                // The sensors come from every leaf area, not only the selected one.
                var sensorsInFilteredArea = this.GetAllSensorsInFilteredAreas();
                List<EnclosureDeviceModelView> enclosureDevices = GetEnclosureDevicesOfSensors(sensorsInFilteredArea);
                // The Unknown list is taken before device response updates and pings, so status
                // changes made by those calls do not change which sensors get flagged.
                var notRespondedSensors = sensorsInFilteredArea.Where(sensor => sensor.SensorStatus == SensorStatusEnum.Unknown).ToList();
                foreach (var device in enclosureDevices)
                {
                    device.UpdateDeviceResponseState();
                }
                foreach (SensorModelView sensorModelView in sensorsInFilteredArea)
                {
                    if (sensorModelView.ParentModelView is ControlStationDeviceModelView csd && csd.ControllingProcessor != null && csd.LinkNodeOnControllingProcessor.IsLinkNodeSupportsLEAP())
                    {
                        // If Connected processor is actually not connected and trueted , then wrongly sensors replenishment ie removal/addition of device state is sent from SEVR.
                        // Hence to controller the READ commmand flow , we are introducing the Client side Ping and updating the connection status to LAP disconnected or disconnected.
                        // This LAp disconnected / disconnected state will be done by the device layer through RefreshDeviceStateMethod, so no need to take any action 
                        csd.ControllingProcessor.PingProcessorAndUpdateStatus(new CancellationTokenSource());
                    }
                }
                foreach (var sensor in notRespondedSensors)
                {
                    // Only the sensors captured above are passed to UpdateSensorStatus(true).
                    sensor.UpdateSensorStatus(true);
                }
            }
        }


        /// <summary>
        /// Dispose the diagnosticsWaitTimer
        /// </summary>
        private void DisposeDiagnosticsTimer()
        {
            // The null check makes repeated calls harmless, as happens when abort and the callback
            // both run.
            Timer timer = Interlocked.Exchange(ref diagnosticsWaitTimer, null);
            if (timer != null)
            {
                timer.Dispose();
            }
        }

        private void CancelToken(CancellationTokenSource cancellationTokenSource)
        {
            // Accepts null or an already-cancelled source; the source is not disposed.
            if (cancellationTokenSource != null && !cancellationTokenSource.IsCancellationRequested)
            {
                cancellationTokenSource.Cancel();
            }
        }

        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            // Does nothing until the base view model reports Initialized.
            if (Initialized)
            {
                SelectFirstLeafArea();
            }
        }

        private void SelectFirstLeafArea()
        {
            // Selects again when there is no selection, when the selection is not a leaf, or when
            // it is a leaf without sensors.
            if ((SelectedArea == null) || (SelectedArea != null && (!SelectedArea.IsLeaf || SelectedArea.DescendantSensorsForSensorReport.Count == 0)))
            {
                AreaModelView rootAreaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;

                // Picks the first leaf that is not deleted, not a template and has sensors, or
                // null if there is none. Assigning a leaf runs the setter, which starts
                // diagnostics.
                this.SelectedArea = rootAreaModelView.GetAllLeafAreas().FirstOrDefault(area => !area.IsDeleted && !area.IsTemplateArea && area.DescendantSensorsForSensorReport.Count != 0);
            }
            if (SelectedArea != null)
            {
                ExpandAllParentAreas(SelectedArea);
            }
        }

        /// <summary>
        /// Walks up the parents and expands each one, stopping at the first parent that is not an
        /// AreaModelView.
        /// </summary>
        private void ExpandAllParentAreas(AreaModelView areaModelView)
        {
            if (areaModelView.ParentModelView is AreaModelView parentAreaModelView)
            {
                parentAreaModelView.IsExpanded[UIContext] = true;
                ExpandAllParentAreas(parentAreaModelView);
            }
        }

        #endregion

        #region Protected Methods

        protected override void SelectedItemChanged(object parameter)
        {
            // A null parameter keeps the current area; a non-area parameter makes the cast throw.
            if (parameter != null)
            {
                SelectedArea = (AreaModelView)parameter;
            }
        }
        protected override void OnDispose()
        {
            // Cancels both sources and disposes the timer before base disposal.
            CancelToken(runtimePropertiesCancellationToken);
            AbortDiagnosticsThread();
            base.OnDispose();
        }
        #endregion
    }
    #endregion
}
