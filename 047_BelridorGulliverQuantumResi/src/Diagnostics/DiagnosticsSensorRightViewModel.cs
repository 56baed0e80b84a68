/*
 * Drives the sensor-checking panel for whichever leaf area the left-hand tree selects. Selection
 * events set the area. A diagnostics run then marks that area's sensors Pending and asks each
 * distinct controlling device, or the device a QS manager is linked under, for fresh state.
 * Finally it arms a one-shot timer whose callback turns the gathered responses into per-sensor
 * statuses. A shared cancellation source lets an area change abort a run between steps. Identify
 * commands keep at most one sensor flashing through CurrentIdentifyingSensor, and every way out of
 * the mode stops it. Export writes a CSV covering every non-template leaf area in the project,
 * filtered by the status flags the view sends.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Threading;
using System.Windows.Input;
using CommunicationHelper = Belridor.Gulliver.ModelViews.CommunicationHelper;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Panel model for sensor diagnostics, driven by selection, status-filter and action-mode
    /// events rather than by direct calls; runs in progress are cancelled through
    /// cancellationTokenSource whenever the selected area changes.
    /// </summary>
    [BelridorLogging]
    public class DiagnosticsSensorRightViewModel : DiagnosticsViewModelBase
    {
        #region Members
        /// <summary>
        /// Leaf area whose sensors a run refreshes; null when nothing is selected, in which case
        /// runs and timeout processing do nothing.
        /// </summary>
        AreaModelView selectedAreaModelView;
        /// <summary>
        /// One-shot timer armed at the end of a run; its callback builds statuses from the
        /// responses gathered in the meantime.
        /// </summary>
        Timer diagnosticsWaitTimer;
        /// <summary>
        /// Delay in milliseconds (30000 = 30 seconds) between sending the refresh requests and
        /// reading back their results.
        /// </summary>
        private const int CommandTimeOutInterval = 30000;
        /// <summary>
        /// String key for the text used wherever an exported cell has no applicable value.
        /// </summary>
        private const int DASH_STRING_ID = 1317;

        /// <summary>
        /// Flag combination of the statuses chosen in the view; it filters which sensors the export
        /// writes and is listed in the export header.
        /// </summary>
        SensorStatusEnum selectedSensorStatus;
        /// <summary>
        /// Current mode of the diagnostics view; inactive-processor checks run only in
        /// DiagnoseSensors mode.
        /// </summary>
        DiagnosticsAction currentDiagnosticsAction;
        public const string FileFilter = "Verify Sensor Export Files (.csv)|*.csv";
        public const string DefaultSensorDiagnosticsFilename = "Verify Sensor Export";

        /// <summary>
        /// Fetched afresh from VisualIdManager on each access rather than cached.
        /// </summary>
        private static string NotApplicableText
        {
            get { return VisualIdManager.GetManager().GetString((I18NStringKey)DASH_STRING_ID); }
        }

        private static ILogger<DiagnosticsSensorRightViewModel> Log
        {
            get { return BelridorLogging<DiagnosticsSensorRightViewModel>.Log; }
        }

        #endregion Members

        #region Properties

        public ICommand IdentifyCommand { get; private set; }
        public ICommand RefreshCommand { get; private set; }
        public ICommand ExportSensorDiagnosticsCommand { get; private set; }
        /// <summary>
        /// True exactly while a sensor started by StartIdentifyDevice has not yet been stopped
        /// successfully.
        /// </summary>
        public bool IsAnySensorFlashing { get { return (CurrentIdentifyingSensor != null); } }
        /// <summary>
        /// Reentrancy guard for StartStopIdentifyingSensor; while it is set, further identify
        /// clicks are ignored and no message is shown.
        /// </summary>
        public bool IsAnyCommandInProgress { get; set; }

        /// <summary>
        /// Gets or sets the current identifying sensor.
        /// </summary>
        public SensorConnectionModelViewBase CurrentIdentifyingSensor { get; set; }

        /// <summary>
        /// Gets or sets the selected area model view.
        /// </summary>
        public AreaModelView SelectedAreaModelView
        {
            get
            {
                return selectedAreaModelView;
            }
            private set
            {
                // Only a real change notifies, so reselecting the same area raises no binding
                // update.
                if (selectedAreaModelView != value)
                {
                    selectedAreaModelView = value;
                    RaisePropertyChangedEvent("SelectedAreaModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected sensor status.
        /// </summary>
        public SensorStatusEnum SelectedSensorStatus
        {
            get { return selectedSensorStatus; }
            set
            {
                // Notifies on every assignment, even when the flags are unchanged.
                selectedSensorStatus = value;
                RaisePropertyChangedEvent("SelectedSensorStatus");
            }
        }

        /// <summary>
        /// Gets a value indicating whether any processor not active.
        /// </summary>
        /// <value>
        /// <c>True</c> if any processor not active; otherwise, <c>False</c>.
        /// </value>
        public bool IsAnyProcessorNotActive
        {
            get
            {
                bool result = false;
                // Outside DiagnoseSensors mode the processor scan is skipped entirely, so bindings
                // see false.
                if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseSensors)
                {
                    result = VerifyInactiveOrNotRespondingProcessorsExist();
                }

                return result;
            }
        }

        #endregion Properties

        #region Override Functions

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Application-level selections signal tab changes; left-view selections carry the
            // chosen AreaModelView.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnObjectSelected);
            SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(OnObjectDeselected);
            // The view publishes the status filter on this channel; OnFetchingSensorStatus stores
            // it.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnFetchingSensorStatus, (UICommunicationType)QuantumResiUICommunicationType.FetchSensorStatus);
            SubscribeToEvent<ActionSelectorChangedEvent<DiagnosticsAction>, UIEventArgs<DiagnosticsAction>>(DiagnosticsActionChanged);
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            IdentifyCommand = new DelegateCommand<object>(StartStopIdentifyingSensor);
            // CanRefresh always returns true, so the Refresh command is never disabled.
            RefreshCommand = new DelegateCommand<object>(Refresh, CanRefresh);
            ExportSensorDiagnosticsCommand = new DelegateCommand<object>(ExportSensorDiagnostics);
        }

        private void Refresh(object obj)
        {
            // Starts a run through the inherited diagnostics command thread.
            this.StartDiagnosticsCommandThread();
        }

        /// <summary>
        /// Determines whether this instance [can refresh] the specified object.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        /// true if this instance [can refresh] the specified object; otherwise, false.
        /// </returns>
        private bool CanRefresh(object obj)
        {
            return true;
        }

        /// <summary>
        /// Sends the command for diagnostics.
        /// </summary>
        protected override void SendCommandForDiagnostics()
        {
            // The order of steps matters. Any flashing sensor is stopped first. Every filtered
            // sensor is then set to Pending before queries go out, so the view shows them as
            // waiting until the timer callback replaces Pending with real statuses.
            try
            {
                // Offline projects skip the whole run, leaving statuses and the timer untouched.
                if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
                {
                    if (IsAnySensorFlashing)
                    {
                        StopIdentifyDevice();
                    }

                    // Cancellation is checked between every step. Once it is requested,
                    // OperationCanceledException jumps to the catch, so the timer is not armed and
                    // sensors already marked Pending stay Pending until another run.
                    this.cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    // Only leaf areas are processed; selecting a parent area sends no queries.
                    if ((null != SelectedAreaModelView) && (true == SelectedAreaModelView.IsLeaf))
                    {
                        foreach (SensorModelView sensor in SelectedAreaModelView.FilteredSensorsAndCSDSensorsModelViewCollection)
                        {
                            sensor.SensorStatus = SensorStatusEnum.Pending;
                        }

                        this.cancellationTokenSource.Token.ThrowIfCancellationRequested();

                        // Distinct devices, so a device that hosts several sensors is queried only
                        // once.
                        List<EnclosureDeviceModelView> deviceList = GetEnclosureDevicesofSensors();
                        CommunicationHelper.ResetCommunicationIfRequired();

                        foreach (EnclosureDeviceModelView deviceModelView in deviceList)
                        {
                            // For a QS manager this is the device it is linked under; for any
                            // other type it is the device itself.
                            EnclosureDeviceModelView landingModelView = GetLandingDevice(deviceModelView);
                            this.cancellationTokenSource.Token.ThrowIfCancellationRequested();

                            // Ballast-controlling landing devices are not asked for component
                            // state; only their device state is refreshed below.
                            if (CheckForConnectedDevices(landingModelView))
                            {
                                landingModelView.GetDeviceComponentState(this.cancellationTokenSource.Token);
                            }

                            this.cancellationTokenSource.Token.ThrowIfCancellationRequested();

                            landingModelView.RefreshDeviceState(this.cancellationTokenSource.Token);

                            // A QS manager's own state is refreshed in addition to that of its
                            // landing device.
                            if (deviceModelView.EnclosureDeviceType == EnclosureDeviceType.QSManager)
                            {
                                deviceModelView.RefreshDeviceState(this.cancellationTokenSource.Token);
                            }

                            this.cancellationTokenSource.Token.ThrowIfCancellationRequested();
                        }

                        foreach (SensorModelView sensorModelView in SelectedAreaModelView.FilteredSensorsAndCSDSensorsModelViewCollection)
                        {
                            this.cancellationTokenSource.Token.ThrowIfCancellationRequested();
                            if (sensorModelView.IsOccVacSensor)
                            {
                                SensorRuntimeDomainObject sensorRuntimeDomainObjectBase = sensorModelView.SensorRuntimeDomainObject;
                                OccupancyStatusEnum sensorStatus = sensorRuntimeDomainObjectBase.OccupancyStatus;
                            }
                        }

                        // One-shot timer: with period Infinite, DiagnosticsCommandTimeOut runs
                        // once, 30 seconds after the last request, on a thread-pool thread.
                        diagnosticsWaitTimer = new Timer(DiagnosticsCommandTimeOut);
                        diagnosticsWaitTimer.Change(CommandTimeOutInterval, Timeout.Infinite);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // OnSelectedAreaChanged cancels runs in progress, so this path is routine and is
                // logged at information level.
                Log.LogInformation("DiagnosticsSensorRightViewModel : SendCommandForDiagnostics Task Cancelled!");
            }
        }

        /// <summary>
        /// Keeps only sensors that are assigned and activated and whose connection sits on an ESN,
        /// QSM or ballast device, then takes each such device once. Cast throws
        /// InvalidCastException if any of those device views is not an EnclosureDeviceModelView.
        /// </summary>
        private List<EnclosureDeviceModelView> GetEnclosureDevicesofSensors()
        {
            return SelectedAreaModelView.FilteredSensorsAndCSDSensorsModelViewCollection
                            .Where(sensor => (sensor.IsAssignedAndActivated) && (sensor.SensorConnectionAssignedTo != null) && (sensor.SensorConnectionAssignedTo.DeviceModelView.IsESNOrQSMOrBallastDevice == true))
                            .Select(sensor => sensor.SensorConnectionAssignedTo.DeviceModelView).Distinct().Cast<EnclosureDeviceModelView>().ToList();
        }

        /// <summary>
        /// Maps a QS manager to the device that owns the link it sits on, by following its first
        /// link node, that node's assigned link, the link's owner node and the owner's parent id,
        /// then looking that id up in ModelViewCache. A QS manager must therefore have at least one
        /// link node with an assigned link. Other device types map to themselves, and the as cast
        /// yields null if the cached view is of another type.
        /// </summary>
        private EnclosureDeviceModelView GetLandingDevice(EnclosureDeviceModelView enclosureDevice)
        {
            EnclosureDeviceModelView landingDevice = enclosureDevice;
            if (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.QSManager)
            {
                var ownerDeviceId = enclosureDevice.LinkNodes[0].LinkAssignedTo.GetOwnerLinkNode().BelridorParent.Id;
                landingDevice = ModelViewCache.GetModelView(ownerDeviceId, typeof(EnclosureDeviceModelView)) as EnclosureDeviceModelView;
            }
            return landingDevice;
        }

        /// <summary>
        /// Timer callback. It releases the timer, then, if a leaf area is still selected, has each
        /// device from GetEnclosureDevicesofSensors update its response state. It then asks every
        /// filtered sensor to update its status, and finally re-publishes IsAnyProcessorNotActive.
        /// </summary>
        private void DiagnosticsCommandTimeOut(object stateObject)
        {
            this.DisposeDiagnosticsTimer();

            try
            {
                // Reads the area selected now, which may differ from the one the run started with,
                // and rebuilds the device list from it.
                if ((null != SelectedAreaModelView) && SelectedAreaModelView.IsLeaf)
                {
                    List<EnclosureDeviceModelView> deviceList = GetEnclosureDevicesofSensors();

                    // The null-conditional checks let the callback proceed when no cancellation
                    // source exists; a cancelled source ends processing here.
                    this.cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                    foreach (EnclosureDeviceModelView deviceModelView in deviceList)
                    {
                        this.cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                        deviceModelView.UpdateDeviceResponseState();
                    }

                    foreach (SensorModelView sensor in SelectedAreaModelView.FilteredSensorsAndCSDSensorsModelViewCollection)
                    {
                        this.cancellationTokenSource?.Token.ThrowIfCancellationRequested();
                        sensor.UpdateSensorStatus(true);
                    }
                }

                // Raised even when no leaf area is selected, so the processor-state binding is
                // refreshed after every timeout.
                RaisePropertyChangedEvent("IsAnyProcessorNotActive");
            }
            catch (OperationCanceledException ex)
            {
                Log.LogError(ex, "DiagnosticsSensorRightViewModel : DiagnosticsCommandTimeOut Task Cancelled!");
            }
        }

        /// <summary>
        /// Toggles identification. Clicking the flashing sensor stops it. Clicking another sensor
        /// stops the current one and starts the new one only if that stop succeeded. With nothing
        /// flashing, the click starts the chosen sensor. Any failed start or stop shows the
        /// unresponsive-device message, while a click during a command in progress leaves result
        /// true and shows nothing.
        /// </summary>
        private void StartStopIdentifyingSensor(object parameter)
        {
            bool result = true;
            if (!IsAnyCommandInProgress)
            {
                IsAnyCommandInProgress = true;
                SensorConnectionModelViewBase sensorObject = parameter as SensorConnectionModelViewBase;

                if (IsAnySensorFlashing)
                {
                    if (CurrentIdentifyingSensor.Equals(sensorObject))
                    {
                        result = StopIdentifyDevice();
                    }
                    else
                    {
                        result = StopIdentifyDevice();

                        if (result)
                        {
                            result = StartIdentifyDevice(sensorObject);
                        }
                    }
                }
                else
                {
                    result = StartIdentifyDevice(sensorObject);
                }
                // Cleared before returning so the next click is accepted.
                IsAnyCommandInProgress = false;
            }

            if (!result)
            {
                MessageDialogService.ShowInformation(languageManager.GetString(I18NStringKey.IDMS_ERRORSTRING_DEVICEUNRESPONSIVE));
            }
        }

        /// <summary>
        /// Starts the identify device and returns a value indicating whether the device was successfully started.
        /// </summary>
        /// <param name="sensorConnectionModelViewBase">The sensor connection model view base.</param>
        /// <returns>True if the device was successfully started.</returns>
        private bool StartIdentifyDevice(SensorConnectionModelViewBase sensorConnectionModelViewBase)
        {
            // Sends an identify request for the sensor's component number through the device's
            // controlling processor. Only on success is the sensor recorded as current and its
            // first sensor model view marked flashing, so a refused request leaves all state
            // unchanged.
            bool result = false;
            if (sensorConnectionModelViewBase.DeviceModelView.ControllingProcessor.StartDeviceIdentify(sensorConnectionModelViewBase.DeviceModelView, (ushort)sensorConnectionModelViewBase.SensorComponentNumber))
            {
                CurrentIdentifyingSensor = sensorConnectionModelViewBase;
                CurrentIdentifyingSensor.SensorModelViewCollection.First().IsSensorFlashing = true;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Stops the identify device and returns a value indicating whether the device identification has stopped.
        /// </summary>
        /// <returns>True if the device identification has been stopped.</returns>
        private bool StopIdentifyDevice()
        {
            // Requires CurrentIdentifyingSensor to be set, which callers ensure by checking
            // IsAnySensorFlashing first. If the processor refuses, the sensor stays current and
            // marked flashing, so a later stop can try again.
            bool result = false;
            if (CurrentIdentifyingSensor.DeviceModelView.ControllingProcessor.StopDeviceIdentify(CurrentIdentifyingSensor.DeviceModelView, (ushort)CurrentIdentifyingSensor.SensorComponentNumber))
            {
                CurrentIdentifyingSensor.SensorModelViewCollection.First().IsSensorFlashing = false;
                CurrentIdentifyingSensor = null;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Asks for a destination file name, where an empty result means the dialog was cancelled.
        /// It then checks that the folder is writable, showing the returned message and stopping if
        /// not, and writes the file under a wait cursor.
        /// </summary>
        private void ExportSensorDiagnostics(object parameter)
        {
            string destFileName = UtilityFunctions.GetFileNameFromFileService(FileFilter, DefaultSensorDiagnosticsFilename, true, ".csv");

            if (!string.IsNullOrEmpty(destFileName))
            {
                ActionResult<bool> result = UtilityFunctions.HasWriteAccessToFolder(destFileName);
                if (!result.Result)
                {
                    MessageDialogService.ShowError(result.Message);
                    return;
                }

                UtilityFunctions.SetWaitCursor();
                ExportSensorDiagnostics(destFileName);
                UtilityFunctions.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Exports sensor diagnostics for a selected area.
        /// </summary>
        /// <param name="filePath">File path</param>
        private void ExportSensorDiagnostics(string filePath)
        {
            // The whole file content is built in memory first and handed over in one call.
            ImportExportCsvUtility.ExportCSVFile(GetSensorDiagnosticsCSVData(), filePath);
        }

        /// <summary>
        /// Builds the file in order: the project name, the export time, the export type and the
        /// selected statuses as label,value rows, then an empty line, the column headers, and one
        /// row per sensor that passes the status filter. Columns follow
        /// ExportCsvUtility.SensorDiagnosticsPropertyNames in order, and a column name with no case
        /// below gets a null value.
        /// </summary>
        private string GetSensorDiagnosticsCSVData()
        {
            StringBuilder csvStringBuilder = new StringBuilder();
            List<string> diagnosticsPropertyNames = ExportCsvUtility.SensorDiagnosticsPropertyNames;

            //Get all the leaf areas and the associated sensors
            List<SensorModelView> sensorModelViews = ProjectModelView.GetInstance.DomainModelView.RootAreaModelView.InstanceAndNonTemplatedAreaCollection.SelectMany(p =>
                p.GetAllLeafAreas(true).Where(a => !a.IsTemplateArea)).SelectMany(area => area.FilteredSensorsAndCSDSensorsModelViewCollection).ToList();

            // The query above spans every non-template leaf area in the project, not just
            // SelectedAreaModelView; the file opens with the project name on its own line.
            csvStringBuilder.Append(Project.Fetch().Name);
            csvStringBuilder.AppendLine();

            //Add exported on property to csv file
            csvStringBuilder.Append("Export Time");
            csvStringBuilder.Append(',');
            // Local clock time as month/day/year with a 12-hour clock, using the AM/PM designator
            // of ReportCultureInfo.
            csvStringBuilder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", DomainObjects.Reports.ReportUtilities.ReportCultureInfo));
            csvStringBuilder.AppendLine();

            //Add export type property to csv file
            csvStringBuilder.Append("Export Type");
            csvStringBuilder.Append(',');
            csvStringBuilder.Append("Verify Sensors");
            csvStringBuilder.AppendLine();

            //Add selected Sensor status property to csv file
            csvStringBuilder.Append("Statuses included");
            csvStringBuilder.Append(',');

            // Appends the labels of the selected statuses separated by ' : '; the two AppendLine
            // calls end that row and leave one empty line before the headers.
            AddSelectedSensorStatuses(csvStringBuilder);
            csvStringBuilder.AppendLine();
            csvStringBuilder.AppendLine();

            ExportCsvUtility.AddHeadersInCSVFile(csvStringBuilder, diagnosticsPropertyNames);

            foreach (var sensorModelView in sensorModelViews)
            {
                // Stays empty for sensors the filter rejects, which is how their rows are skipped
                // below.
                var keyPairValues = new List<KeyValuePair<string, object>>();

                if (ShouldExportSensorForSelectedStatus(sensorModelView.SensorStatus))
                {
                    foreach (string propertyName in diagnosticsPropertyNames)
                    {
                        object propertyValue = null;
                        switch (propertyName)
                        {
                            case "Sensor Name":
                                //remove all non-ASCII characters
                                propertyValue = Regex.Replace(sensorModelView.DisplayNameWithoutFullPath, @"[^\u0000-\u007F]", string.Empty);
                                break;
                            case "Sensor Type":
                                propertyValue = BelridorEnum.GetValueString(sensorModelView.SensorTypes, TextFlavor.Export);
                                break;
                            case "Area of Sensor Location":
                                propertyValue = sensorModelView.AreaModelView.FullPathWithoutAreaWithAngleSeparator;
                                break;
                            case "Landing Device":
                                // Sensors assigned to a ballast get the N/A export string; all
                                // others get the landing device name stripped of non-ASCII
                                // characters, or the dash text when the name is null.
                                if (sensorModelView.SensorConnectionAssignedTo != null && sensorModelView.SensorConnectionAssignedTo.DeviceModelView.IsBallast)
                                {
                                    propertyValue = VisualIdManager.GetManager().GetString(I18NStringKey.IDMS_EXPORTTEMPLATE_NA);
                                }
                                else
                                {
                                    propertyValue = GetValueForLandingDeviceProperties(sensorModelView.LandingDeviceName, @"[^\u0000-\u007F]");
                                }
                                break;
                            case "Status":
                                propertyValue = BelridorEnum.GetValueString(sensorModelView.SensorStatus, typeof(I18NInformationAttribute));
                                break;
                            case "Value":
                                propertyValue = NotApplicableText;
                                // Only sensors whose status is Connected report a reading; any other
                                // status, or a Connected sensor with no assignment or no stored reading,
                                // keeps NotApplicableText.
                                if (sensorModelView.SensorStatus == SensorStatusEnum.Connected)
                                {
                                    if (sensorModelView.IsOccVacSensor)
                                    {
                                        //gettting sensor's occupancy status from runtime domain object
                                        propertyValue = BelridorEnum.GetValueString(sensorModelView.SensorRuntimeDomainObject.OccupancyStatus);
                                    }
                                    else if (sensorModelView.SensorConnectionAssignedTo != null)
                                    {
                                        switch (sensorModelView.SensorConnectionAssignedTo.ObjectType)
                                        {
                                            case ObjectType.DaylightingSensorConnection:
                                            // Both daylighting connection types are read from the
                                            // connection view's CurrentSensorReading, which
                                            // requires that view to be a
                                            // DaylightingSensorConnectionModelView.
                                            case ObjectType.VirTapDaylightingSensorConnection:
                                                //getting daylight sensor's reading light intensity
                                                propertyValue = $"{((DaylightingSensorConnectionModelView)sensorModelView.SensorConnectionAssignedTo).CurrentSensorReading} " +
                                                                $"{GetCultureToUnitForLightIntensity()}";
                                                break;

                                            case ObjectType.RFShadowSensorConnection:
                                                //getting the RFShadow sensor's reading light intensity
                                                ushort? shadowSensorReading = ((RFShadowSensorConnectionRuntimeDomainObject)sensorModelView.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject).ShadowSensorReading;
                                                if (shadowSensorReading.HasValue)
                                                {
                                                    propertyValue = $"{shadowSensorReading.Value} " +
                                                                    $"{GetCultureToUnitForLightIntensity()}";
                                                }
                                                break;
                                            default:
                                                //getting sensors other than daylighting and shadow sensor's reading light intensity
                                                ushort? photoValue = sensorModelView.SensorConnectionAssignedTo.SensorConnectionRuntimeDomainObject.PhotoValue;
                                                if (photoValue.HasValue)
                                                {
                                                    propertyValue = $"{photoValue} " +
                                                                    $"{GetCultureToUnitForLightIntensity()}";
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                            case "Landing Device Type":
                                // If the sensor is assigned to a load, check if that load is a ballast.
                                // If so, the value should be N/A.
                                if (sensorModelView.SensorConnectionAssignedTo != null && sensorModelView.SensorConnectionAssignedTo.DeviceModelView.IsBallast)
                                {
                                    propertyValue = VisualIdManager.GetManager().GetString(I18NStringKey.IDMS_EXPORTTEMPLATE_NA);
                                }
                                else
                                {
                                    // No pattern is passed, so the device type is written as
                                    // stored, and a null type gives the dash text.
                                    propertyValue = GetValueForLandingDeviceProperties(sensorModelView.LandingDeviceType, null);
                                }
                                break;
                            case "Landing Device Area":
                                // Wireless or RF temperature sensors and unassigned sensors get
                                // the dash text; otherwise the path of the device's grandparent
                                // model view is used.
                                if (sensorModelView.SensorTypes.IsWirelessOrRFTemperatureSensor() || sensorModelView.SensorConnectionAssignedTo == null)
                                {
                                    propertyValue = NotApplicableText;
                                }
                                else
                                {
                                    propertyValue = sensorModelView.SensorConnectionAssignedTo.DeviceModelView.ParentModelView.ParentModelView.FullPathWithoutAreaWithAngleSeparator;
                                }
                                break;
                            case "Landing Device Link Assignment":
                                //remove all non-ASCII characters
                                if (sensorModelView.SensorConnectionAssignedTo != null && !string.IsNullOrEmpty(sensorModelView.SensorConnectionAssignedTo.DeviceModelView.AssignedTo))
                                {
                                    propertyValue = Regex.Replace(sensorModelView.SensorConnectionAssignedTo.DeviceModelView.AssignedTo, @"[^\u0000-\u007F]", string.Empty);
                                }
                                else
                                {
                                    propertyValue = NotApplicableText;
                                }
                                break;
                            case "Ballast Addr / QSM Slot":
                                // Zero counts as no address, e.g. SensorNumber 0 writes the dash
                                // text while 3 writes 3; the object cast lets both branches of the
                                // conditional share one type.
                                propertyValue = (sensorModelView.SensorConnectionAssignedTo == null || sensorModelView.SensorNumber == 0) ? NotApplicableText : (object)sensorModelView.SensorNumber;
                                break;
                        }

                        keyPairValues.Add(new KeyValuePair<string, object>(propertyName, propertyValue));
                    }
                }

                // A line break is written before each row rather than after it.
                if (keyPairValues.Count > 0)
                {
                    csvStringBuilder.AppendLine();
                    ImportExportCsvUtility.AddCSVData(csvStringBuilder, keyPairValues);
                }
            }

            return csvStringBuilder.ToString();
        }

        /// <summary>
        /// Pending sensors are never exported. Any other status passes when all of its flag bits
        /// are among the selected ones; e.g. with Connected and Stale selected, a Stale sensor passes and
        /// a NotAssigned one does not.
        /// </summary>
        private bool ShouldExportSensorForSelectedStatus(SensorStatusEnum sensorStatus)
        {
            bool result = false;
            if (sensorStatus != SensorStatusEnum.Pending)
            {
                if ((SelectedSensorStatus & sensorStatus) == sensorStatus)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the statuses in a fixed order (Connected, Stale, NotAssigned, NotConnected, Unknown) and
        /// appends the label of each selected one followed by ' : '.
        /// </summary>
        private void AddSelectedSensorStatuses(StringBuilder csvStringBuilder)
        {
            //getting all selected statuses possible from the diagnostics statuses
            List<SensorStatusEnum> diagnosticsSensorStatsuses = new List<SensorStatusEnum>();
            diagnosticsSensorStatsuses.Add(SensorStatusEnum.Connected);
            diagnosticsSensorStatsuses.Add(SensorStatusEnum.Stale);
            diagnosticsSensorStatsuses.Add(SensorStatusEnum.NotAssigned);
            diagnosticsSensorStatsuses.Add(SensorStatusEnum.NotConnected);
            diagnosticsSensorStatsuses.Add(SensorStatusEnum.Unknown);

            foreach (var sensorStatus in diagnosticsSensorStatsuses)
            {
                if ((SelectedSensorStatus & sensorStatus) == sensorStatus)
                {
                    switch (sensorStatus)
                    {
                        case SensorStatusEnum.Failed:
                            break;
                        case SensorStatusEnum.Connected:
                            //ok
                            csvStringBuilder.Append($"{languageManager.GetString(I18NStringKey.IDMS_SENSORSTATUS_VALID)} : ");
                            break;
                        case SensorStatusEnum.Stale:
                            //check sensor status
                            csvStringBuilder.Append($"{VisualIdManager.GetManager().GetString(I18NStringKey.IDMS_DIAGNOSTICSSTATUS_CHECKSENSORSTATUS)} : ");
                            break;
                        case SensorStatusEnum.NotAssigned:
                            //sensor not assigned
                            csvStringBuilder.Append($"{languageManager.GetString(I18NStringKey.IDMS_SENSORSTATUSLOOKUP_SENSORINACTIVE)} : ");
                            break;
                        case SensorStatusEnum.NotConnected:
                            //connection error
                            csvStringBuilder.Append($"{VisualIdManager.GetManager().GetString(I18NStringKey.IDMS_DIAGNOSTICSSTATUS_CONNECTIONERROR)} : ");
                            break;
                        case SensorStatusEnum.Unknown:
                            //unknown
                            csvStringBuilder.Append($"{VisualIdManager.GetManager().GetString(I18NStringKey.IDMS_DAYLIGHTSENSOR_RESUME_UNKNOWN)} : ");
                            break;
                    }
                }
            }

            //removing the trailing white spaces and last colon
            if (csvStringBuilder.ToString().EndsWith(" "))
            {
                csvStringBuilder.Length--;
                csvStringBuilder.Length--;
            }
        }

        /// <summary>
        /// Returns the dash text for null, the value unchanged when no pattern is given, or the
        /// value with every match of the pattern removed.
        /// </summary>
        private string GetValueForLandingDeviceProperties(string property, string regularExpression)
        {
            string propertyValue = NotApplicableText;
            if (property != null)
            {
                propertyValue = property;

                if (regularExpression != null)
                {
                    propertyValue = Regex.Replace(property, regularExpression, string.Empty);
                }
            }
            return propertyValue;
        }

        private string GetCultureToUnitForLightIntensity()
        {
            // The culture name en-US, compared case-insensitively, selects the foot-candle unit
            // string; every other culture gets lux.
            return string.Compare(I18NManager.CurrentCulture.Name, "en-US", StringComparison.OrdinalIgnoreCase) == 0 ? languageManager.GetString(I18NStringKey.IDMS_SENSOR_FOOTCANDLE) : languageManager.GetString(I18NStringKey.IDMS_SENSOR_LUX);
        }

        /// <summary>
        /// Called when [diagnostics tab selected].
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnDiagnosticsTabSelected(UIEventArgs args)
        {
            // Re-raises both properties so bindings re-read processor state and the current area
            // when the tab is shown again in DiagnoseSensors mode.
            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseSensors)
            {
                RaisePropertyChangedEvent("IsAnyProcessorNotActive");
                RaisePropertyChangedEvent("SelectedAreaModelView");
            }
        }

        /// <summary>
        /// Called when [object deselected].
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnObjectDeselected(UIEventArgs args)
        {
            // Leaving the Diagnostics tab stops any flashing sensor, and deselecting an area in
            // the left view clears SelectedAreaModelView; other contexts are ignored.
            if (args.UIContext == UIContext.Application)
            {
                ApplicationMainTab appTab = args.Data as ApplicationMainTab;
                if (appTab != null && appTab == ApplicationMainTab.Diagnostics)
                {
                    OnDiagnosticsTabDeSelected(args);
                }
                return;
            }
            else if (args.UIContext == QuantumResiUIContext.DiagnosticsSensorLeftView)
            {
                if (args.Data is AreaModelView)
                {
                    OnAreaDeSelected(args);
                }
            }
        }

        /// <summary>
        /// Called when [diagnostics tab de-selected].
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnDiagnosticsTabDeSelected(UIEventArgs args)
        {
            // Stops identification so no sensor keeps flashing while the tab is hidden.
            if (IsAnySensorFlashing)
            {
                StopIdentifyDevice();
            }
        }

        /// <summary>
        /// Called when [project closed].
        /// </summary>
        /// <param name="obj">The obj.</param>
        protected new void OnProjectClosed(UICommunicationEventArgs obj)
        {
            // Stops the flashing sensor before the base class closes the project.
            if (IsAnySensorFlashing)
            {
                StopIdentifyDevice();
            }
            base.OnProjectClosed(obj);
        }

        /// <summary>
        /// Diagnostics view has two modes. Diagnose Sensors or 'Assign Sensors'. update flags appropriately.
        /// </summary>
        /// <param name="eventArgs">The event args.</param>
        private void DiagnosticsActionChanged(UIEventArgs<DiagnosticsAction> eventArgs)
        {
            // IsAnyProcessorNotActive reads this field, so it is stored before the notifications
            // below are raised.
            currentDiagnosticsAction = eventArgs.Data;

            if (currentDiagnosticsAction == DiagnosticsAction.DiagnoseSensors)
            {
                RaisePropertyChangedEvent("IsAnyProcessorNotActive");
                RaisePropertyChangedEvent("SelectedAreaModelView");
            }
            else
            {
                // Leaving DiagnoseSensors mode stops identification so no sensor keeps flashing in
                // the other mode.
                if (IsAnySensorFlashing)
                {
                    StopIdentifyDevice();
                }
            }
        }
        #endregion Override Functions

        #region Event Handlers

        /// <summary>
        /// Called when [object selected].
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnObjectSelected(UIEventArgs args)
        {
            // Selecting the Diagnostics tab refreshes bindings, and an AreaModelView selected in
            // the left view starts an area change; other contexts and data are ignored.
            if (args.UIContext == UIContext.Application)
            {
                ApplicationMainTab appTab = args.Data as ApplicationMainTab;
                if (appTab != null && appTab == ApplicationMainTab.Diagnostics)
                {
                    OnDiagnosticsTabSelected(args);
                }
                return;
            }
            else if (args.UIContext == QuantumResiUIContext.DiagnosticsSensorLeftView)
            {
                if (args.Data is AreaModelView)
                {
                    OnSelectedAreaChanged(args);
                }
            }
        }

        /// <summary>
        /// Called when [selected area changed].
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            // Identification is stopped before the area is replaced, so no sensor is left flashing
            // once its list changes.
            if (IsAnySensorFlashing)
            {
                StopIdentifyDevice();
            }
            // The direct cast requires the data to be an AreaModelView, which OnObjectSelected has
            // already checked.
            this.SelectedAreaModelView = (AreaModelView)args.Data;

            //Cancel the ongoing thread to get the latest status
            CancelTask(this.cancellationTokenSource);
        }

        /// <summary>
        /// Called when [area selection cleared].
        /// </summary>
        /// <param name="args">The args.</param>
        private void OnAreaDeSelected(UIEventArgs args)
        {
            // With the area cleared, later runs and timer callbacks skip their work.
            this.SelectedAreaModelView = null;
        }

        /// <summary>
        /// When this event is raised, the View sends the sensor statuses selected for display and export.
        /// </summary>
        /// <param name="args">The <see cref="Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs"/> instance containing the event data.</param>
        private void OnFetchingSensorStatus(UIEventArgs args)
        {
            // Data must hold a boxed SensorStatusEnum flag combination; the unboxing cast throws
            // InvalidCastException otherwise.
            SelectedSensorStatus = (SensorStatusEnum)args.Data;
        }

        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// Verifies if any inactive or not responding processors exist.
        /// </summary>
        /// <returns></returns>
        private bool VerifyInactiveOrNotRespondingProcessorsExist()
        {
            // Scans every processor in every processor system and stops at the first one that is
            // not activated or whose last response was not ResponseReceived (007 sets it when the processor answers); a project with no processors
            // yields false.
            bool response = false;

            foreach (ProcessorSystemModelView processorSystemModelView in ProjectModelView.GetInstance.DomainModelView.ProcessorSystemModelViewCollection)
            {
                foreach (ProcessorModelView processorModelView in processorSystemModelView.ProcessorModelViewCollection)
                {
                    if ((false == processorModelView.IsActivated) ||
                        (DeviceResponseStateEnum.ResponseReceived != processorModelView.ResponseReceived))
                    {
                        response = true;
                        break;
                    }
                }

                // Ends the outer loop too once a match is found, since the inner break leaves only
                // the inner loop.
                if (true == response)
                {
                    break;
                }
            }

            return response;
        }

        /// <summary>
        /// Checks for connected devices.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        private bool CheckForConnectedDevices(EnclosureDeviceModelView device)
        {
            // False for ballast-controlling device types, which makes SendCommandForDiagnostics
            // skip the component-state query for them.
            return !(device.EnclosureDeviceType.IsBallastControllingDevice());
        }

        /// <summary>
        /// Disposes the diagnostics timer.
        /// </summary>
        private void DisposeDiagnosticsTimer()
        {
            // Called at the start of the timer callback, so each run's timer is released once it
            // has fired.
            if (null != diagnosticsWaitTimer)
            {
                diagnosticsWaitTimer.Dispose();
            }
        }

        #endregion Private Methods
    }
}
