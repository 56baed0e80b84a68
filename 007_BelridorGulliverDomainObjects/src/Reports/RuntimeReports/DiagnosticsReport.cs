/*
 * Produces a diagnostics table of system, device, type and status for the selected areas by
 * polling the live runtime state of processors, keypads and enclosure devices. It also asks
 * communication links and ballast controllers which devices they see that the project does not
 * contain. Execute reads the parameters and gathers and filters the devices. It then primes each
 * device's runtime response, blocking until telemetry arrives or a timeout passes. Next it walks
 * the areas, adding rows and sending the not-in-database queries. Last it waits on a shared list
 * of pending ids that the property-changed handler and a one-shot timer remove from. The waiting
 * lists, sent-command dictionary and data table are instance fields shared between Execute, the
 * event handler and timer callbacks, so Execute must run before any of them have meaning.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Threading;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    [BelridorLogging]
    class DiagnosticsReport : DomainObjectReportBase
    {
        #region Fields
        /// <summary>
        /// Direction appended to the device column name to build the DataView sort expression, for
        /// example "Device ASC".
        /// </summary>
        private const string sortOrder = "ASC";
        /// <summary>
        /// Running counter behind CurrentSubItemIndex; UpdateProgress pre-increments it, so Execute
        /// resets it to 0 and the first update reports 1.
        /// </summary>
        private int subItemIndex;
        /// <summary>
        /// Filled by ParseParameters from the Area parameter; each report template value is
        /// appended, so an area listed twice appears twice.
        /// </summary>
        private List<Area> areaList = new List<Area>();
        private DataTable returnDataTable;
        private ReportTemplate reportTemplate;
        /// <summary>
        /// Statuses a device must map to for a row to be written; replaced wholesale by
        /// ParseParameters when the status parameter is set.
        /// </summary>
        private List<DeviceStatus> deviceStatusFilters = new List<DeviceStatus>();
        private DiagnosticsReportProgress reportProgressObject;
        /// <summary>
        /// Ids to which a component-state query has already been sent, keyed by LinkNode and
        /// EnclosureDevice only; these are the sole keys created, so indexing with any other object
        /// type would throw.
        /// </summary>
        private Dictionary<ObjectType, List<uint>> idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent;
        /// <summary>
        /// Ids whose not-in-database answer is still outstanding: ballast controllers are removed
        /// when their DevicesNotInDatabase property changes, link nodes when the link timeout
        /// callback runs. Execute's final wait loop ends when this list is empty.
        /// </summary>
        private List<uint> idsOfObjectsWaitingForGetDeviceComponentStateCommand;
        /// <summary>
        /// Runtime object ids still expected to raise ResponseRecieved during a priming step; each
        /// priming method fills it, polls it, then clears it before returning.
        /// </summary>
        private List<uint> idsOfDevicesWaitingForResponseReceivedTelemetry;
        /// <summary>
        /// Set by the 60 second timer's Elapsed handler to end the final wait loop even when
        /// answers are still pending.
        /// </summary>
        private bool timerElapsed;
        /// <summary>
        /// True only when at least one device in the current priming step reported Unknown and was
        /// refreshed; when false the priming wait loop is skipped entirely.
        /// </summary>
        private bool wait;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// The four column names are localized strings that serve both as the DataTable column
        /// names and as the keys AddDataRow writes with, so they must be distinct because a
        /// DataTable rejects duplicate column names.
        /// </summary>
        private readonly string systemColumnName = string.Empty;
        private readonly string deviceColumnName = string.Empty;
        private readonly string deviceTypeColumnName = string.Empty;
        private readonly string deviceStatusColumnName = string.Empty;
        /// <summary>
        /// Devices already written as rows during the area walk; a device reached from more than
        /// one area is reported once.
        /// </summary>
        private List<DomainDeviceBase> alreadyAddedDeviceList = new List<DomainDeviceBase>();
        /// <summary>
        /// Devices found on each link, keyed by link node id; filled only by the link timeout
        /// callback and read when adding not-in-database rows.
        /// </summary>
        private Dictionary<uint, List<DeviceNotInDatabase>> deviceNotInDatabaseCollection;
        /// <summary>
        /// One-shot timer that fires the link timeout callback; each area with linked processors
        /// replaces it with a new timer.
        /// </summary>
        private System.Threading.Timer diagnosticsWaitTimer;
        /// <summary>
        /// Every link timeout timer created during the run, held so none is collected before it
        /// fires.
        /// </summary>
        private List<System.Threading.Timer> diagnosticsWaitTimers = new List<System.Threading.Timer>();
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes an instance of the <see cref="DiagnosticsReport"/> class.
        /// </summary>
        public DiagnosticsReport()
        {
            // Headers are read once per report instance, so the table uses the language active
            // when the report object was created.
            this.systemColumnName = this.stringManager.GetString(I18NStringKey.S2NxP_System);
            this.deviceColumnName = this.stringManager.GetString(I18NStringKey.S2NxP_Device);
            this.deviceTypeColumnName = this.stringManager.GetString(I18NStringKey.S2NxP_DeviceType);
            this.deviceStatusColumnName = this.stringManager.GetString(I18NStringKey.S2NxP_DeviceStatus);
        }
        #endregion

        #region Functions
        /// <summary>
        /// Executes report logic for matters template passed to it.
        /// </summary>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // Fills areaList and deviceStatusFilters; with either left empty there is nothing to
            // report, and null is returned before any device is queried.
            this.ParseParameters(reportTemplate);
            if (this.areaList.Count == 0 || this.deviceStatusFilters.Count == 0)
            {
                return null;
            }
            // The table is created before any device is touched, because AddDevice and the
            // not-in-database methods write into it directly.
            this.returnDataTable = this.InitializeReturnDataTable();
            this.reportTemplate = reportTemplate;
            // Only link nodes and enclosure devices ever receive a component-state query, so these
            // two keys are all the dictionary needs.
            this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent = new Dictionary<ObjectType, List<uint>>();
            this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent.Add(ObjectType.LinkNode, new List<uint>());
            this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent.Add(ObjectType.EnclosureDevice, new List<uint>());
            this.idsOfObjectsWaitingForGetDeviceComponentStateCommand = new List<uint>();
            this.idsOfDevicesWaitingForResponseReceivedTelemetry = new List<uint>();
            this.deviceNotInDatabaseCollection = new Dictionary<uint, List<DeviceNotInDatabase>>();
            this.reportProgressObject = new DiagnosticsReportProgress();
            // One major item per area; the major bar is hidden and CurrentMajorItemIndex is
            // advanced per area in the walk below.
            this.reportProgressObject.TotalNumberOfMajorItems = this.areaList.Count;
            this.reportProgressObject.CurrentMajorItemIndex = 1;
            this.reportProgressObject.ShowMajorProgressBar = false;
            this.subItemIndex = 0;

            // First pass gathers devices from every area at once so each can be primed a single
            // time before the per-area walk.
            List<Processor> processorList = new List<Processor>();
            List<uint> procssorToTransferToIds = new List<uint>();
            List<ControlStationDevice> controlStationList = new List<ControlStationDevice>();
            List<EnclosureDevice> enclosureList = new List<EnclosureDevice>();
            foreach (Area area in this.areaList)
            {
                processorList.AddRange(area.GetAllProcessors());
                // Processors to transfer to may lie outside the area's own processors; their ids
                // are resolved to objects below and merged in.
                procssorToTransferToIds.AddRange(area.ProcessorsToTransferToIds);
                controlStationList.AddRange(area.GetAllControlStationDevices());
                enclosureList.AddRange(area.GetAllEnclosureDevices());
            }

            List<Processor> processorListFromIds = this.GetProcessorListFromIds(procssorToTransferToIds.AsReadOnly());
            List<Processor> completeProcessorList = new List<Processor>(processorList);
            completeProcessorList.AddRange(processorListFromIds);
            // Distinct uses the processors' default equality, so a processor both owned by an area
            // and listed as a transfer target is kept once.
            completeProcessorList = completeProcessorList.Distinct().ToList();
            completeProcessorList = this.FilterProcessorCollection(completeProcessorList);
            ReadOnlyCollection<ControlStationDevice> filteredCSDCollection = this.FilterCSDCollection(controlStationList);
            ReadOnlyCollection<EnclosureDevice> allEDCollection = this.FilterEDCollection(enclosureList);
            // Parents of shade-type enclosure devices, which must answer before their shades can
            // be judged.
            ReadOnlyCollection<EnclosureDevice> parentOfRCSEnclosureDevice = this.GetParentEDs(allEDCollection);
            // Sub-item total is the device counts plus one per area plus a fixed 5; for example 2
            // processors, 3 keypads, 4 enclosure devices, 1 parent and 2 areas give 2+3+4+1+2+5 =
            // 17.
            this.reportProgressObject.TotalNumberOfSubItems = completeProcessorList.Count + filteredCSDCollection.Count + allEDCollection.Count + parentOfRCSEnclosureDevice.Count + this.areaList.Count + 5;
            this.UpdateProgress();

            // 3 step waiting for response -- prime ResponseReceived properties for each object for which reponse telemetry will be 
            // received to unknown so that these telemetry can be received later
            this.PrimeResponseReceivedForProcessor(completeProcessorList);
            // Processors are primed first because later steps, such as the link queries, only act
            // on processors whose ResponseRecieved is already Present; parent enclosure devices
            // come next, so shade parents answer before their children.
            this.PrimeResponseRecievedForEnclosureDevice(parentOfRCSEnclosureDevice);
            this.PrimeResponseRecievedForEnclosureDevice(allEDCollection);
            this.PrimeResponseReceivedForControllStationDevice(filteredCSDCollection);

            // step 3 - add 5000 in wait time to allow the device with large no. of link nodes respond for their RCS and Link Nodes
            Thread.Sleep(5000);

            // Cleared at the start of the walk so duplicate suppression covers only the current
            // run.
            this.alreadyAddedDeviceList.Clear();
            foreach (Area area in this.areaList)
            {
                // IndexOf finds the first occurrence, so an area listed twice reports the same
                // major index both times.
                this.reportProgressObject.CurrentMajorItemIndex = this.areaList.IndexOf(area) + 1;
                List<Processor> areaProcessorList = new List<Processor>(area.GetAllProcessors());
                // The per-area lists are refiltered against the system assignment because the
                // first pass's filtered lists covered all areas together.
                areaProcessorList = this.FilterProcessorCollection(areaProcessorList);
                ReadOnlyCollection<uint> processorToTransferIds = area.ProcessorsToTransferToIds;
                List<Processor> processorToTransfer = this.GetProcessorListFromIds(processorToTransferIds);
                processorToTransfer = this.FilterProcessorCollection(processorToTransfer);
                ReadOnlyCollection<ControlStationDevice> areaCSDCollection = area.GetAllControlStationDevices();
                ReadOnlyCollection<ControlStationDevice> csdCollection = this.FilterCSDCollection(new List<ControlStationDevice>(areaCSDCollection));
                ReadOnlyCollection<EnclosureDevice> areaEDCollection = area.GetAllEnclosureDevices();
                ReadOnlyCollection<EnclosureDevice> edCollection = this.FilterEDCollection(new List<EnclosureDevice>(areaEDCollection));

                // Sends a not-in-database query on each QS link of the transfer-target processors
                // and arms a 5 second timer that collects the answers into
                // deviceNotInDatabaseCollection.
                this.GetNotInDatabaseDevicesOnTheLinkNodes(processorToTransfer);

                // 3 step waiting for response -- STEP 4
                this.AddProcessors(areaProcessorList.AsReadOnly());
                this.AddControlStationDevices(csdCollection);
                // AddEnclosureDevices rechecks the device type even though FilterEDCollection has
                // already applied the same test.
                this.AddEnclosureDevices(edCollection);
            }

            // Upper bound of 60 seconds for all outstanding not-in-database answers; the timer
            // raises Elapsed on another thread, which only flips timerElapsed.
            System.Timers.Timer timer = new System.Timers.Timer(60000);
            timer.Elapsed += this.timer_Elapsed;
            timer.Start();
            // Polls every 100 ms; if nothing was queried the list is already empty and the loop is
            // skipped at once.
            while (!this.timerElapsed && this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Count > 0)
            {
                Thread.Sleep(100);
            }
            timer.Stop();
            timer.Dispose();
            foreach (uint id in this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.EnclosureDevice])
            {
                EnclosureDevice.Fetch(id).RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
            }
            // Not-in-database rows are added only when that status was requested, and only for
            // queries that finished before the wait ended.
            if (this.deviceStatusFilters.Contains(DeviceStatus.NotInDatabase))
            {
                this.AddDevicesNotInDatabase();
            }

            // The sort is stored on the table's DefaultView, so consumers reading through that
            // view see rows ordered by device name ascending.
            this.returnDataTable.DefaultView.Sort = this.deviceColumnName + " " + sortOrder;
            return this.returnDataTable.DefaultView.Table;
        }

        /// <summary>
        /// Stops the timer so Elapsed fires once, then releases the wait loop in Execute.
        /// </summary>
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer timer = ((System.Timers.Timer)sender);
            timer.Stop();
            this.timerElapsed = true;
        }

        /// <summary>
        /// Values are written by localized column name, matching the names
        /// InitializeReturnDataTable used; all four columns hold strings.
        /// </summary>
        private void AddDataRow(string systemName, string deviceName, string deviceType, string deviceStatus)
        {
            DataRow newRow = this.returnDataTable.NewRow();
            newRow[this.systemColumnName] = systemName;
            newRow[this.deviceColumnName] = deviceName;
            newRow[this.deviceTypeColumnName] = deviceType;
            newRow[this.deviceStatusColumnName] = deviceStatus;
            this.returnDataTable.Rows.Add(newRow);
        }

        /// <summary>
        /// Only supported enclosure device types are reported; others are dropped even if they were
        /// passed in.
        /// </summary>
        private void AddEnclosureDevices(ReadOnlyCollection<EnclosureDevice> edCollection)
        {
            foreach (EnclosureDevice enclosureDevice in edCollection)
            {
                if (this.IsEnclosureDeviceOfInterest(enclosureDevice))
                {
                    this.AddDevice(enclosureDevice);
                }
            }
        }


        /// <summary>
        /// Each keypad goes through AddDevice, which applies the system check, status filter and
        /// duplicate check.
        /// </summary>
        private void AddControlStationDevices(ReadOnlyCollection<ControlStationDevice> csdCollection)
        {
            foreach (ControlStationDevice controlStationDevice in csdCollection)
            {
                this.AddDevice(controlStationDevice);
            }
        }

        /// <summary>
        /// Processors have no controlling processor, so AddDevice uses the processor itself to find
        /// the system name.
        /// </summary>
        private void AddProcessors(ReadOnlyCollection<Processor> processorCollection)
        {
            foreach (Processor processor in processorCollection)
            {
                this.AddDevice(processor);
            }
        }

        /// <summary>
        /// Resolves the system through the controlling processor, asks for the device's live
        /// status, maps it to a report status and writes one row if the status passes the filter
        /// and the device is not yet listed. Devices with no processor or no system are silently
        /// skipped.
        /// </summary>
        private void AddDevice(DomainDeviceBase device)
        {
            Processor controllingProcessor;
            if (device.ObjectType == ObjectType.Processor)
            {
                controllingProcessor = device as Processor;
            }
            else
            {
                controllingProcessor = device.ControllingProcessor;
            }

            if (controllingProcessor == null)
            {
                return;
            }

            ProcessorSystem processorSystemAssignedto = controllingProcessor.ProcessorSystemAssignedTo;
            if (processorSystemAssignedto == null)
            {
                return;
            }

            // Looking up the response state can itself send a component-state query for ballast
            // controllers and shade parents, so this call has side effects beyond reading.
            DeviceStatus deviceStatus = RuntimeUtilities.GetDeviceStatusFromDeviceResponseState(GetDeviceResponseState(device));
            if (!this.deviceStatusFilters.Contains(deviceStatus))
            {
                return;
            }

            //check that you do not add the same device repeatedly, hence adding duplicate data.
            if (!this.alreadyAddedDeviceList.Contains(device))
            {
                this.alreadyAddedDeviceList.Add(device);
                this.AddDataRow(
                    processorSystemAssignedto.Name,
                    RuntimeUtilities.GetDeviceName(device, true),
                    RuntimeUtilities.GetDeviceTypeName(device),
                    RuntimeUtilities.GetDeviceStatusString(deviceStatus));
            }
        }

        /// <summary>
        /// Parses the parameters of interest for this report.
        /// </summary>
        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            // Area values accumulate across parameters; the status list is replaced by the last
            // set value; parameters that were never set are ignored.
            foreach (ReportTemplateParameterValue parameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if (parameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.ListOfDomainObjects)
                {
                    if (parameterValue.HasValueBeenSet())
                    {
                        foreach (uint areaId in parameterValue.GetValuesAsIds())
                        {
                            // Each selected area id is fetched into a domain object; the list is
                            // not deduplicated here.
                            this.areaList.Add(Area.Fetch(areaId));
                        }
                    }
                }
                else if (parameterValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.ListOfDeviceStatus)
                {
                    if (parameterValue.HasValueBeenSet())
                    {
                        this.deviceStatusFilters = parameterValue.GetValuesAsDeviceStatusList();
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a data table with proper column names for the return data table.
        /// </summary>
        /// <returns>The data table initialized.</returns>
        private DataTable InitializeReturnDataTable()
        {
            // Columns default to string type, which matches the strings AddDataRow writes.
            DataTable returnTable = new DataTable();
            returnTable.Columns.Add(this.systemColumnName);
            returnTable.Columns.Add(this.deviceColumnName);
            returnTable.Columns.Add(this.deviceTypeColumnName);
            returnTable.Columns.Add(this.deviceStatusColumnName);
            return returnTable;
        }

        /// <summary>
        /// Whitelist of enclosure device types that appear in the report and are primed; any type
        /// not listed, including new ones, returns false and is left out.
        /// </summary>
        private bool IsEnclosureDeviceOfInterest(EnclosureDevice enclosureDevice)
        {
            switch (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
            {
                case EnclosureDeviceType.RGBTunableLED:
                case EnclosureDeviceType.ForwardPhaseDimmer:
                case EnclosureDeviceType.ELVDimmer:
                case EnclosureDeviceType.ReversePhaseDimmer:
                case EnclosureDeviceType.InLineFlourescentDimmer:
                case EnclosureDeviceType.ShadingSystemWithoutScene:
                case EnclosureDeviceType.FadeTo0To10VDimmer:
                case EnclosureDeviceType.ELVSwitch:
                case EnclosureDeviceType.WAYF:
                case EnclosureDeviceType.ReversePhaseDimmerV2:
                case EnclosureDeviceType.SSVDimmer:
                case EnclosureDeviceType.ElectronicElevatorDimmer:
                case EnclosureDeviceType.DaliMaster:
                case EnclosureDeviceType.ShadeControlPowPak4xV2:
                case EnclosureDeviceType.ArtemisFive:
                case EnclosureDeviceType.ArtemisTen:
                case EnclosureDeviceType.Artemis:
                case EnclosureDeviceType.ArtemisKeypad:
                case EnclosureDeviceType.DaliMasterV2:
                case EnclosureDeviceType.Elimo:
                case EnclosureDeviceType.ElimoKeypad:
                case EnclosureDeviceType.ArtemisKeypadV2:
                case EnclosureDeviceType.MotionSensor:
                case EnclosureDeviceType.OccupancySensor:
                case EnclosureDeviceType.VRF_Adapter_1_Channel:
                case EnclosureDeviceType.KAIpoint:
                case EnclosureDeviceType.Antlia4:
                case EnclosureDeviceType.Antlia4Keypad:
                case EnclosureDeviceType.ArtemisPocketDimmer:
                case EnclosureDeviceType.ArtemisKeypadP:
                case EnclosureDeviceType.WAYF2:
                case EnclosureDeviceType.ArtemisKeypadPSector:
                case EnclosureDeviceType.DaliMasterInfusion:
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Updates the progress.
        /// </summary>
        private void UpdateProgress()
        {
            // Pre-increment means the index reported is the count of completed steps including
            // this one; the template forwards the progress object to its listeners.
            this.reportProgressObject.CurrentSubItemIndex = Interlocked.Increment(ref this.subItemIndex);
            this.reportTemplate.UpdateProgress(this.reportProgressObject);
        }

        /// <summary>
        /// Returns the device status based on various Get Device Component State command responses.
        /// </summary>
        private DeviceResponseStateEnum GetDeviceResponseState(DomainDeviceBase device)
        {
            // Chooses which device must answer before this one can be trusted, then delegates the
            // actual status lookup.
            DomainDeviceBase controllingDevice = null;
            switch (device.ObjectType)
            {
                case ObjectType.EnclosureDevice:
                    switch (((EnclosureDevice)device).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        // Ballast-controller-like types answer for devices behind them, so a
                        // component-state query is sent to them as a side effect; their gate is
                        // the controlling processor.
                        case EnclosureDeviceType.Antlia4:
                        case EnclosureDeviceType.Artemis:
                        case EnclosureDeviceType.DaliMaster:
                        case EnclosureDeviceType.DaliMasterV2:
                        case EnclosureDeviceType.DaliMasterInfusion:
                        case EnclosureDeviceType.KAIpoint:
                            controllingDevice = device.ControllingProcessor;
                            this.SendGetDeviceComponentStateOnBallastController(((EnclosureDevice)device));
                            break;
                        // For shades the gating device is the enclosure device owning the link
                        // that the shade's first link node is on; that parent receives the query,
                        // so the shade needs at least one link node.
                        case EnclosureDeviceType.ShadingSystemWithoutScene:
                        case EnclosureDeviceType.ShadeControlPowPak4xV2:
                            controllingDevice = ((DomainDeviceBase)((EnclosureDevice)device).GetLinkNodes()[0].LinkAssignedTo.GetOwnerLinkNode().BelridorParent);
                            SendGetDeviceComponentStateOnBallastController(((EnclosureDevice)controllingDevice));
                            break;
                        default:
                            controllingDevice = device.ControllingProcessor;
                            break;
                    }
                    break;
                case ObjectType.ControlStationDevice:
                    controllingDevice = device.ControllingProcessor;
                    break;
                case ObjectType.Processor:
                    // Processors have no gate; their own status is returned directly.
                    controllingDevice = null;
                    break;
            }

            return this.GetDeviceResponseStateBasedOnControllingDevice(device, controllingDevice);
        }

        /// <summary>
        /// Returns the device status based on various Get Device Component State command responses.
        /// </summary>
        private DeviceResponseStateEnum GetDeviceResponseStateBasedOnControllingDevice(DomainDeviceBase device, DomainDeviceBase controllingDevice)
        {
            // Starts as Present so that with no gate, or a gate that answered, the device's own
            // status decides the result.
            DeviceResponseStateEnum deviceStatus = DeviceResponseStateEnum.Present;
            if (controllingDevice != null)
            {
                DeviceResponseStateEnum status;
                // Shades are gated twice: first the parent's processor, then the parent itself;
                // either being NotPresent or Unknown makes the shade Unknown without querying it.
                if (device.ObjectType == ObjectType.EnclosureDevice && ((((EnclosureDevice)device).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadingSystemWithoutScene) || (((EnclosureDevice)device).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeControlPowPak4xV2)))
                {
                    // Example: processor Present, parent NotPresent gives Unknown; processor and
                    // parent both Present fall through to the shade's own status.
                    status = RuntimeUtilities.RequestHardwareStatus(controllingDevice.ControllingProcessor);
                    if (status == DeviceResponseStateEnum.NotPresent || status == DeviceResponseStateEnum.Unknown)
                    {
                        deviceStatus = DeviceResponseStateEnum.Unknown;
                    }
                    else
                    {
                        status = RuntimeUtilities.RequestHardwareStatus(controllingDevice);
                        if (status == DeviceResponseStateEnum.NotPresent || status == DeviceResponseStateEnum.Unknown)
                        {
                            deviceStatus = DeviceResponseStateEnum.Unknown;
                        }
                    }
                }
                else
                {
                    // Any other device is gated once by its controlling processor or parent.
                    status = RuntimeUtilities.RequestHardwareStatus(controllingDevice);
                    if (status == DeviceResponseStateEnum.NotPresent || status == DeviceResponseStateEnum.Unknown)
                    {
                        deviceStatus = DeviceResponseStateEnum.Unknown;
                    }
                }
            }

            // Unknown from a gate short-circuits so the device's own possibly stale state is never
            // reported.
            if (deviceStatus == DeviceResponseStateEnum.Unknown)
            {
                return deviceStatus;
            }
            
            deviceStatus = RuntimeUtilities.RequestHardwareStatus(device);
            return deviceStatus;
        }

        /// <summary>
        /// Method that adds data to the return data table for the New Devices Not In Database.
        /// </summary>
        private void AddDevicesNotInDatabase()
        {
            // Ballast controllers are read before link nodes, so their rows come first before the
            // final sort.
            this.AddBallastsNotInDatabaseToDataTable(this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.EnclosureDevice]);
            this.AddDevicesNotInDatabaseOfLinkNodeToDataTable(this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.LinkNode]);
        }

        /// <summary>
        /// Event handler for PropertyChanged event on the runtime domain objects.
        /// </summary>
        private void Diagnostics_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Sender is assumed to be a runtime domain object; each branch unsubscribes the
            // handler after counting the object so it is removed from its waiting list once.
            IRuntimeDomainObject domainObject = sender as IRuntimeDomainObject;
            if (e.PropertyName == "DevicesNotInDatabase")
            {
                // Raised when a component-state answer arrives; this releases a ballast controller
                // from the final wait in Execute.
                domainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                lock (this.idsOfObjectsWaitingForGetDeviceComponentStateCommand) { this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Remove(domainObject.ObjectId); }
                this.UpdateProgress();
            }

            if (e.PropertyName == "ResponseRecieved")
            {
                if (domainObject.ObjectType == ObjectType.EnclosureDevice)
                {
                    // An enclosure device's ResponseRecieved is reset to Unknown by priming, and
                    // that reset also raises a change; only a settled value counts as the answer.
                    if (((EnclosureDeviceRuntimeDomainObject)domainObject).ResponseRecieved != DeviceResponseStateEnum.Unknown)
                    {
                        domainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                        lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Remove(domainObject.ObjectId); }
                        this.UpdateProgress();
                    }
                }
                else
                {
                    // Processors and keypads count any ResponseRecieved change as their answer.
                    domainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                    lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Remove(domainObject.ObjectId); }
                    this.UpdateProgress();
                }
            }

            // Shades report through ResponseRecievedForAllConnectedDevices instead; again only a
            // value other than Unknown completes the wait.
            if (e.PropertyName == "ResponseRecievedForAllConnectedDevices" && domainObject.ObjectType == ObjectType.EnclosureDevice && (((DomainDeviceBase)domainObject.DomainObject).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadingSystemWithoutScene || ((DomainDeviceBase)domainObject.DomainObject).ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeControlPowPak4xV2))
            {
                if (((EnclosureDeviceRuntimeDomainObject)domainObject).ResponseRecievedForAllConnectedDevices != DeviceResponseStateEnum.Unknown)
                {
                    domainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                    lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Remove(domainObject.ObjectId); }
                    this.UpdateProgress();
                }
            }
        }

        /// <summary>
        /// Method that sends the Get Device Component State command on EnclosureDevices like ballast processor (like Ballast Controller, Artemis, KAIpoint, etc.)
        /// </summary>
        /// <param name="controllingDevice">The device representing the ballast controller.</param>
        private void SendGetDeviceComponentStateOnBallastController(EnclosureDevice controllingDevice)
        {
            // A query is sent only to a controller that currently answers; Unknown or NotPresent
            // controllers are skipped and contribute no not-in-database rows.
            switch (RuntimeUtilities.RequestHardwareStatus(controllingDevice))
            {
                case DeviceResponseStateEnum.Unknown:
                case DeviceResponseStateEnum.NotPresent:
                    break;
                default:
                    // The sent-list makes each controller receive one query per report, even when
                    // many devices share it.
                    if (!this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.EnclosureDevice].Contains(controllingDevice.Id))
                    {
                        // Removing before adding prevents double subscription; subscribing before
                        // sending ensures the DevicesNotInDatabase change is not missed.
                        controllingDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                        controllingDevice.RuntimeDomainObject.PropertyChanged += this.Diagnostics_PropertyChanged;
                        this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.EnclosureDevice].Add(controllingDevice.Id);
                        lock (this.idsOfObjectsWaitingForGetDeviceComponentStateCommand) { this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Add(controllingDevice.Id); }
                        ((EnclosureDeviceRuntimeDomainObject)controllingDevice.RuntimeDomainObject).GetDeviceComponentState();
                    }
                    break;
            }
        }

        /// <summary>
        /// Method that adds data to data table for newly found devices which are not in Database.
        /// </summary>
        /// <param name="dbis">List of all ids to add the new devices to data table.</param>
        private void AddBallastsNotInDatabaseToDataTable(List<uint> dbis)
        {
            // Controllers still in the waiting list did not answer in time and are skipped, so
            // their BallastsNotInDatabase is never read.
            foreach (uint id in dbis)
            {
                if (!this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Contains(id))
                {
                    EnclosureDevice enclosureDevice = EnclosureDevice.Fetch(id);
                    EnclosureDeviceRuntimeDomainObject runtimeDomainObject = enclosureDevice.RuntimeDomainObject as EnclosureDeviceRuntimeDomainObject;

                    // Get the system name
                    string systemName = enclosureDevice.ControllingProcessor.ProcessorSystemAssignedTo.Name;
                    // Every row here carries the same localized NotInDatabase status regardless of
                    // the status filter's other entries.
                    string deviceStatus = RuntimeUtilities.GetDeviceStatusString(DeviceStatus.NotInDatabase);
                    foreach (DeviceNotInDatabase device in runtimeDomainObject.BallastsNotInDatabase)
                    {
                        this.AddDataRow(systemName, device.Name, device.Type, deviceStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Reads Processors from collection of processor ids.
        /// </summary>
        /// <param name="processorIds"></param>
        /// <returns></returns>
        private List<Processor> GetProcessorListFromIds(ReadOnlyCollection<uint> processorIds)
        {
            // Ids that no longer resolve to a processor are dropped rather than returning null
            // entries.
            List<Processor> processorsToRead = new List<Processor>();
            foreach (var procId in processorIds)
            {
                Processor processor = Processor.FetchProcessor(procId);
                if (processor != null)
                {
                    processorsToRead.Add(processor);
                }
            }

            return processorsToRead;
        }

        /// <summary>
        /// Get all Parent ED for the RCS ED
        /// </summary>
        /// <param name="edCollection"></param>
        /// <returns></returns>
        private ReadOnlyCollection<EnclosureDevice> GetParentEDs(ReadOnlyCollection<EnclosureDevice> edCollection)
        {
            // Collects the distinct parent enclosure devices of shade-type devices, using the same
            // link-owner walk as GetDeviceResponseState; non-shade devices add nothing.
            Collection<EnclosureDevice> parentList = new Collection<EnclosureDevice>();
            foreach (EnclosureDevice enclosureDevice in edCollection)
            {
                if (enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadingSystemWithoutScene || enclosureDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeControlPowPak4xV2)
                {
                    var parentED = (EnclosureDevice)enclosureDevice.GetLinkNodes()[0].LinkAssignedTo.GetOwnerLinkNode().BelridorParent;
                    // A shade whose parent lookup yields null is ignored; several shades on one
                    // parent add it once.
                    if (parentED != null && !parentList.Contains(parentED))
                    {
                        parentList.Add(parentED);
                    }
                }
            }

            return new ReadOnlyCollection<EnclosureDevice>(parentList);
        }

        /// <summary>
        /// Find all Devices not in database on all Link Nodes for a list of processors.
        /// </summary>
        /// <param name="processorList">List of processors whose link nodes need to be iterated.</param>
        private void GetNotInDatabaseDevicesOnTheLinkNodes(List<Processor> processorList)
        {
            // Queries only QS links of processors that have a system and have already answered
            // Present during priming.
            foreach (Processor proc in processorList)
            {
                if (proc.ProcessorSystemAssignedTo != null &&
                    ((ProcessorRuntimeDomainObject)proc.RuntimeDomainObject).ResponseRecieved == DeviceResponseStateEnum.Present)
                {
                    foreach (LinkNode linkNode in proc.GetLinkNodes())
                    {
                        if (linkNode.LinkAssignedTo.IsQSLink)
                        {
                            this.SendGetDeviceComponentStateOnLinkNode(linkNode);
                        }
                    }
                }
            }

            // The timer is armed whenever any processor has a QS link, even if none was Present;
            // due in 5000 ms with an infinite period, it fires exactly once.
            if (processorList.Any(proc => proc.GetLinkNodes().Any(ln => ln.LinkAssignedTo.IsQSLink)))
            {
                this.diagnosticsWaitTimer = this.CreateTimer(processorList);
                this.diagnosticsWaitTimers.Add(this.diagnosticsWaitTimer);
                this.diagnosticsWaitTimer.Change(5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// CReate timer for the unresponsive commands.
        /// </summary>
        /// <param name="processorList"></param>
        /// <returns></returns>
        private System.Threading.Timer CreateTimer(List<Processor> processorList)
        {
            // The lambda captures this area's processor list, so the callback later resolves
            // exactly the links of these processors.
            return new System.Threading.Timer(x => this.NotInDataBaseCommandTimeOut(x, processorList));
        }

        /// <summary>
        /// Time out method for the commands not in DB recieved response telemetry.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="processorList"></param>
        private void NotInDataBaseCommandTimeOut(object state, List<Processor> processorList)
        {
            // Stops collecting further answers before reading the communicator's accumulated map.
            Singleton<DeviceNotInDatabaseCommunicator>.Instance.UnregisterForCommandReceivedEvent();
            foreach (Processor proc in processorList)
            {
                foreach (LinkNode linkNode in proc.GetLinkNodes())
                {
                    List<DeviceNotInDatabase> devicesNotInDb = new List<DeviceNotInDatabase>();
                    // Map keys are zero-based: example processor address 0 and LinkNodeInfoNumber
                    // 2 give the key (0, 1).
                    uint procAddress = proc.AddressOfProcessorInSystemZeroBased;
                    uint linkNumber = linkNode.LinkNodeInfo.LinkNodeInfoNumber - 1;
                    var processorLinkToDevicesNotInDBMap = Singleton<DeviceNotInDatabaseCommunicator>.Instance.ProcessorLinkToDevicesNotInDBMap;
                    // Tuple keys compare by value, so the Tuple.Create lookups below find the
                    // entry matched here.
                    if (processorLinkToDevicesNotInDBMap.Keys.Any(x => x.Item1 == procAddress && x.Item2 == linkNumber))
                    {
                        foreach (DeviceNotInDatabase device in processorLinkToDevicesNotInDBMap[Tuple.Create(procAddress, linkNumber)])
                        {
                            UpdateDeviceNotInDatabaseDetails(device, linkNode);
                        }

                        devicesNotInDb = processorLinkToDevicesNotInDBMap[Tuple.Create(procAddress, linkNumber)];
                    }

                    // Every link node of the processor gets an entry, empty when no devices were
                    // found, so later reads by id do not fail.
                    this.deviceNotInDatabaseCollection[linkNode.Id] = devicesNotInDb;
                    // Removing an id that was never queued has no effect, but progress is still
                    // advanced for each link node.
                    lock (this.idsOfObjectsWaitingForGetDeviceComponentStateCommand) { this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Remove(linkNode.Id); }
                    this.UpdateProgress();
                }
            }
        }

        #region DeviceNotInDatabaseUpdateLogic

        /// <summary>
        /// Updates name and Zero based Address of the devices not in database dkeeping in mind the link nubmer on which they are preent and the repeater addresses of that link number. Called when time out and all the commands recieved their response telemetry.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="linkNode"></param>
        private static void UpdateDeviceNotInDatabaseDetails(DeviceNotInDatabase device, LinkNode linkNode)
        {
            // Builds the display name from the link node's parent path, the localized link word
            // with the link description, and the localized processor word; the values depend only
            // on the link node.
            IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
            string linkString = stringManager.GetString(I18NStringKey.S2NxP_Link);
            string procString = stringManager.GetString(I18NStringKey.S2NxP_Processor);
            // Example shape: parent path, backslash, link word, space, description, backslash,
            // processor word.
            string globalDeviceDisplayPath = ((DomainDeviceBase)linkNode.BelridorParent).DisplayPathWithAreaNumber + "\\" + linkString + " " + linkNode.LinkNodeInfo.Description + "\\" + procString;
            // Same path without the area number, stored separately for displays that omit it.
            string globalDeviceDisplayPathWithoutAreaNumber = ((DomainDeviceBase)linkNode.BelridorParent).DisplayPath + "\\" + linkString + " " + linkNode.LinkNodeInfo.Description + "\\" + procString;
            string linkNumberAndAddressDescripion = linkString + " " + linkNode.LinkNodeInfo.Description + " - " + procString;
            device.Name = globalDeviceDisplayPath;
            device.NameWithoutAreaNumber = globalDeviceDisplayPathWithoutAreaNumber;
            device.LinkNumberAndAddress = linkNumberAndAddressDescripion;
        }

        #endregion

        /// <summary>
        /// Method that sends the GetDeviceComponentState command on the link node passed.
        /// </summary>
        /// <param name="linkNode">The linkNode on which the command is to be sent.</param>        
        private void SendGetDeviceComponentStateOnLinkNode(LinkNode linkNode)
        {
            // Each link node is queried once per report; its id also joins the waiting list until
            // the timeout callback removes it.
            if (!this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.LinkNode].Contains(linkNode.Id))
            {
                this.idsOfObjectsForWhichGetDeviceComponentStateCommandIsSent[ObjectType.LinkNode].Add(linkNode.Id);
                lock (this.idsOfObjectsWaitingForGetDeviceComponentStateCommand) { this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Add(linkNode.Id); }
                Singleton<DeviceNotInDatabaseCommunicator>.Instance.SendDeviceNotInDatabaseCommand(linkNode);
            }
        }

        /// <summary>
        /// Method that adds data to data table for the New devices not in database on the Link Nodes.
        /// </summary>
        /// <param name="linkNodes">List of all LinkNode ids to add the new devices to the data table.</param>
        private void AddDevicesNotInDatabaseOfLinkNodeToDataTable(List<uint> linkNodes)
        {
            // Only link nodes already resolved by the timeout callback are read, so the collection
            // entry for each id exists.
            foreach (uint id in linkNodes)
            {
                if (!this.idsOfObjectsWaitingForGetDeviceComponentStateCommand.Contains(id))
                {
                    // Get the system name
                    Processor controllingProcessor = (Processor)((LinkNode)((LinkNodeRuntimeDomainObject)LinkNode.Fetch(id).RuntimeDomainObject).DomainObject).BelridorParent;
                    string systemName = controllingProcessor.ProcessorSystemAssignedTo.Name;
                    string deviceStatus = RuntimeUtilities.GetDeviceStatusString(DeviceStatus.NotInDatabase);
                    foreach (DeviceNotInDatabase device in this.deviceNotInDatabaseCollection[id])
                    {
                        this.AddDataRow(systemName, device.Name, device.Type, deviceStatus);
                    }
                }
            }
        }

        /// <summary>
        /// Prime the ResponseRecieve tlemetrey to unknown for all Processors.
        /// </summary>
        /// <param name="processorsList"></param>
        private void PrimeResponseReceivedForProcessor(List<Processor> processorsList)
        {
            // Each priming method resets wait so only devices refreshed in this step can hold it
            // open.
            this.wait = false;
            foreach (Processor processor in processorsList)
            {
                // Subscribes before refreshing so a fast ResponseRecieved change is not lost.
                processor.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                processor.RuntimeDomainObject.PropertyChanged += this.Diagnostics_PropertyChanged;
                lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Add(processor.RuntimeDomainObject.ObjectId); }
                // A device whose status is already known needs no refresh and is immediately
                // removed from the waiting list and unsubscribed.
                if (RuntimeUtilities.RequestHardwareStatus(processor) == DeviceResponseStateEnum.Unknown)
                {
                    this.RefreshDeviceState(processor);
                    this.wait = true;
                }
                else
                {
                    lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Remove(processor.RuntimeDomainObject.ObjectId); }
                    processor.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                }
            }

            Stopwatch waitForSeconds = new Stopwatch();
            waitForSeconds.Start();
            // Processors get up to 20 seconds; the loop also ends as soon as every refreshed
            // processor has answered.
            while (this.wait && (this.idsOfDevicesWaitingForResponseReceivedTelemetry.Count > 0 && (waitForSeconds.Elapsed < TimeSpan.FromSeconds(20))))
            {
                Thread.Sleep(100);
            }

            waitForSeconds.Stop();
            // Ids still listed after the timeout are dropped, so a silent device does not hold
            // later steps open; its handler is removed as well.
            foreach (Processor processor in processorsList)
            {
                processor.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
            }
            lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Clear(); }
        }

        private void PrimeResponseReceivedForLinkNode(List<Processor> processorList)
        {
            foreach (Processor processor in processorList)
            {
                if (processor.ProcessorSystemAssignedTo != null &&
                    ((ProcessorRuntimeDomainObject)processor.RuntimeDomainObject).ResponseRecieved == DeviceResponseStateEnum.Present)
                {
                    foreach (LinkNode linkNode in processor.GetLinkNodes())
                    {
                        ((LinkNodeRuntimeDomainObject)linkNode.RuntimeDomainObject).GetDeviceComponentState();
                    }
                }
            }
        }

        /// <summary>
        /// Prime the ResponseRecieve tlemetrey to unknown for all CSDs.
        /// </summary>
        /// <param name="csdCollection"></param>
        private void PrimeResponseReceivedForControllStationDevice(ReadOnlyCollection<ControlStationDevice> csdCollection)
        {
            // Same pattern as the processor step, with a 30 second limit for keypads.
            this.wait = false;
            foreach (ControlStationDevice controlStationDevice in csdCollection)
            {
                controlStationDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                controlStationDevice.RuntimeDomainObject.PropertyChanged += this.Diagnostics_PropertyChanged;
                lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Add(controlStationDevice.RuntimeDomainObject.ObjectId); }
                if (RuntimeUtilities.RequestHardwareStatus(controlStationDevice) == DeviceResponseStateEnum.Unknown)
                {
                    this.RefreshDeviceState(controlStationDevice);
                    this.wait = true;
                }
                else
                {
                    controlStationDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                    lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Remove(controlStationDevice.RuntimeDomainObject.ObjectId); }
                }
            }

            Stopwatch waitForSeconds = new Stopwatch();
            waitForSeconds.Start();
            // Up to 30 seconds, ending early once every refreshed keypad has raised
            // ResponseRecieved.
            while (this.wait && (this.idsOfDevicesWaitingForResponseReceivedTelemetry.Count > 0 && (waitForSeconds.Elapsed < TimeSpan.FromSeconds(30))))
            {
                Thread.Sleep(100);
            }

            waitForSeconds.Stop();
            foreach (ControlStationDevice controlStationDevice in csdCollection)
            {
                controlStationDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
            }
            lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Clear(); }
        }

        /// <summary>
        /// Prime the ResponseRecieve tlemetrey to unknown for all EDs.
        /// </summary>
        /// <param name="edCollection"></param>
        private void PrimeResponseRecievedForEnclosureDevice(ReadOnlyCollection<EnclosureDevice> edCollection)
        {
            // Same pattern for enclosure devices, with the longest limit because shades answer
            // through their parent links.
            this.wait = false;
            foreach (EnclosureDevice enclosureDevice in edCollection)
            {
                enclosureDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                enclosureDevice.RuntimeDomainObject.PropertyChanged += this.Diagnostics_PropertyChanged;
                lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Add(enclosureDevice.RuntimeDomainObject.ObjectId); }
                if (RuntimeUtilities.RequestHardwareStatus(enclosureDevice) == DeviceResponseStateEnum.Unknown)
                {
                    this.RefreshDeviceState(enclosureDevice);
                    this.wait = true;
                }
                else
                {
                    enclosureDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
                    lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Remove(enclosureDevice.RuntimeDomainObject.ObjectId); }
                }
            }

            Stopwatch waitForSeconds = new Stopwatch();
            waitForSeconds.Start();
            // Up to 150 seconds; for enclosure devices the handler counts only settled values, so
            // an Unknown change does not end the wait.
            while (this.wait && (this.idsOfDevicesWaitingForResponseReceivedTelemetry.Count > 0 && (waitForSeconds.Elapsed < TimeSpan.FromSeconds(150))))
            {
                Thread.Sleep(100);
            }

            waitForSeconds.Stop();
            foreach (EnclosureDevice enclosureDevice in edCollection)
            {
                enclosureDevice.RuntimeDomainObject.PropertyChanged -= this.Diagnostics_PropertyChanged;
            }
            lock (this.idsOfDevicesWaitingForResponseReceivedTelemetry) { this.idsOfDevicesWaitingForResponseReceivedTelemetry.Clear(); }
        }

        /// <summary>
        /// Function to get the state of indvidual device.
        /// </summary>
        /// <param name="device"></param>
        private void RefreshDeviceState(DomainDeviceBase device)
        {
            // Dispatches the refresh to the runtime object type for the device; object types not
            // listed are left untouched.
            switch (device.ObjectType)
            {
                case ObjectType.ProcessorSystem:
                    ((ProcessorSystemRuntimeDomainObject)device.RuntimeDomainObject).RefreshDeviceState();
                    break;
                case ObjectType.Link:
                    ((LinkRuntimeDomainObject)device.RuntimeDomainObject).RefreshDeviceState();
                    break;
                case ObjectType.ControlStationDevice:
                case ObjectType.AccessControlSystemDevice:
                case ObjectType.BACnetControlStationDevice:
                    ((ControlStationDeviceRuntimeDomainObject)device.RuntimeDomainObject).RefreshDeviceState();
                    break;
                // Dampers are refreshed through the keypad runtime type.
                case ObjectType.Damper:
                    ((ControlStationDeviceRuntimeDomainObject)device.RuntimeDomainObject).RefreshDeviceState();
                    break;
                case ObjectType.Processor:
                    ((ProcessorRuntimeDomainObject)device.RuntimeDomainObject).RefreshDeviceState();
                    break;
                case ObjectType.EnclosureDevice:
                    ((EnclosureDeviceRuntimeDomainObject)device.RuntimeDomainObject).RefreshDeviceState();
                    break;
            }
        }

        /// <summary>
        /// Filters the processors based in their system.
        /// </summary>
        /// <param name="processorList">The processor list to be filtered.</param>
        private List<Processor> FilterProcessorCollection(List<Processor> processorList)
        {
            // Keeps the first occurrence of each processor in input order; the Contains check
            // makes this quadratic in list length.
            Collection<Processor> filteredList = new Collection<Processor>();
            foreach (Processor processor in processorList)
            {
                if (this.IsDeviceAssignedToProcessorSystem(processor) && !filteredList.Contains(processor))
                {
                    filteredList.Add(processor);
                }
            }

            return new List<Processor>(filteredList);
        }

        /// <summary>
        /// Filters the ED collection based on system and EDDevice type.
        /// </summary>
        /// <param name="enclosureList">The list of enclosure devices.</param>
        private ReadOnlyCollection<EnclosureDevice> FilterEDCollection(List<EnclosureDevice> enclosureList)
        {
            // A device must be a supported type and belong to a system; duplicates are dropped
            // keeping the first occurrence.
            Collection<EnclosureDevice> filteredList = new Collection<EnclosureDevice>();
            foreach (EnclosureDevice enclosure in enclosureList)
            {
                if (this.IsEnclosureDeviceOfInterest(enclosure) &&
                    this.IsDeviceAssignedToProcessorSystem(enclosure) && !filteredList.Contains(enclosure))
                {
                    filteredList.Add(enclosure);
                }
            }

            return new ReadOnlyCollection<EnclosureDevice>(filteredList);
        }

        /// <summary>
        /// Filters the CSD collection on system.
        /// </summary>
        /// <param name="areaCSDList">The csd list.</param>
        private ReadOnlyCollection<ControlStationDevice> FilterCSDCollection(List<ControlStationDevice> areaCSDList)
        {
            // Keeps keypads whose controlling processor has a system, dropping duplicates in input
            // order.
            Collection<ControlStationDevice> filteredList = new Collection<ControlStationDevice>();
            foreach (ControlStationDevice csd in areaCSDList)
            {
                if (this.IsDeviceAssignedToProcessorSystem(csd) && !filteredList.Contains(csd))
                {
                    filteredList.Add(csd);
                }
            }

            return new ReadOnlyCollection<ControlStationDevice>(filteredList);
        }
        /// <summary>
        /// Filter the proc, ED, csd based on whether it exists on a system.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsDeviceAssignedToProcessorSystem(DomainDeviceBase device)
        {
            // Enclosure devices and keypads count as assigned only through a controlling processor
            // that has a system; no processor means false.
            if (device.ObjectType == ObjectType.EnclosureDevice || device.ObjectType == ObjectType.ControlStationDevice)
            {
                Processor controllingProcessor = device.ControllingProcessor;
                if (controllingProcessor != null)
                {
                    return controllingProcessor.ProcessorSystemAssignedTo != null;
                }

                return false;
            }

            // Processors and every other object type return true here; AddDevice still skips a
            // processor whose system is null.
            if (device.ObjectType == ObjectType.Processor)
            {
                Processor processor = (Processor)device;
                ProcessorSystem systemAssignedTo = processor.ProcessorSystemAssignedTo;
                return true;
            }

            return true;
        }

        #endregion

        private static Microsoft.Extensions.Logging.ILogger<DiagnosticsReport> Log => BelridorLogging<DiagnosticsReport>.Log;
    }
}
