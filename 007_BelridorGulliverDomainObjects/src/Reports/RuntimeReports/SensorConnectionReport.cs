/*
 * Produces a localized four-column table of sensor connections for the selected areas, keeping
 * only rows whose status is among the chosen filters. Execute first parses the template
 * parameters, then walks every supported enclosure device in each area and asks each responding
 * controller for its component state. Replies arrive through PropertyChanged events that remove
 * controller ids from a shared list, while Execute polls until that list is empty or a one-minute
 * timer fires. It then builds rows per device kind, and every row goes through AddDataRow, which
 * applies the status filter. The typed table and row classes let each row carry the Sensor it
 * describes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Timers;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// 1. Iterate over Area list and fetch all the Enclosure Devices
    /// 2. Create the final table
    /// </summary>
    internal class SensorConnectionReport : DomainObjectReportBase
    {
        #region Declarations
        /// <summary>
        /// Filled by ParseParameters from the Areas parameter, one fetched Area per selected id.
        /// </summary>
        private IList<Area> areaList = new List<Area>();
        /// <summary>
        /// Statuses a row must have to be added; AddDataRow checks every candidate row against this
        /// list.
        /// </summary>
        private IList<SensorStatus> sensorStatusFilters = new List<SensorStatus>();
        /// <summary>
        /// Devices whose sensor connections are reported, kept free of duplicates so a device
        /// reached from several areas or through a GrafikEyeQ is listed once.
        /// </summary>
        private IList<EnclosureDevice> deviceList = new List<EnclosureDevice>();
        /// <summary>
        /// Ids of controllers that have been asked for state and have not yet replied; the wait
        /// loop in Execute runs while this is non-empty.
        /// </summary>
        private IList<uint> controllerIds = new List<uint>();
        private SensorConnectionDataTable returnDataTable;
		/// <summary>
		/// Set on the timer's thread when one minute has passed, and polled by the wait loop in
		/// Execute.
		/// </summary>
		private volatile bool timerElapsed;
		/// <summary>
		/// These four names are both the localized column headers and the keys used to fill each
		/// row and to sort.
		/// </summary>
		private readonly string systemColumnName = string.Empty;
        private readonly string deviceColumnName = string.Empty;
        private readonly string sensorTypeColumnName = string.Empty;
        private readonly string sensorStatusColumnName = string.Empty;
        private IBelridorI18NReaderInstance stringManager = BelridorI18NReader.GetReader().GetInstance();
        /// <summary>
        /// Sort direction used with the device column when the view's sort expression is built.
        /// </summary>
        private const string sortOrder = "ASC";

        private const int primaryIndex = 0;
        #endregion

        #region Constructor
        /// <summary>
        /// Construction
        /// </summary>
        public SensorConnectionReport()
        {
            // Header text is read in the report culture, so column names follow the report
            // language rather than the UI language.
            systemColumnName = stringManager.GetString(I18NStringKey.Report_System, ReportUtilities.ReportCultureInfo);
            deviceColumnName = stringManager.GetString(I18NStringKey.Report_Device, ReportUtilities.ReportCultureInfo);            
            sensorTypeColumnName = stringManager.GetString(I18NStringKey.Report_SensorType, ReportUtilities.ReportCultureInfo);
            sensorStatusColumnName = stringManager.GetString(I18NStringKey.Report_SensorStatus, ReportUtilities.ReportCultureInfo);
        }
        #endregion

        #region Overridden Method
        /// <summary>
        /// Overridden method
        /// </summary>
        /// <returns></returns>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            // Fills areaList and sensorStatusFilters; both must be set before any rows can be
            // produced.
            ParseParameters(reportTemplate);
            // With no areas there is nothing to query, and with no status filters AddDataRow would
            // reject every row, so no table is built.
            if (areaList.Count == 0 || sensorStatusFilters.Count == 0)
            {
                return null;
            }

            // Kept in a field because AddDataRow writes into it.
            returnDataTable = InitializeReturnDataTable();

            foreach (Area currentArea in areaList)
            {
                foreach (EnclosureDevice ed in currentArea.GetAllEnclosureDevices())
                {
                    // Only these device kinds take part; all other enclosure devices in the area
                    // are skipped.
                    if (ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikEyeQ
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDALIDevice()
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QsIType
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TenEightyQZ6
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TenEightyQZ3
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SeeTouchQSWallStationMContr
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESNSWallStation
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESNSignageGateway
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EclipseESN
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GuardianESN
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QpadstationFiveButton
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QpadstationTenButton
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Qpadstation47Button
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Qpadstation815Button
                        || ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNAdaptive())
                    {
						// Skips devices already handled, including controllers that were added
						// when a GrafikEyeQ led to them.
						if (deviceList.Contains(ed) == false)
						{
							EnclosureDevice controllerDevice;
							if (ed.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikEyeQ)
							{
								deviceList.Add(ed);
								// A GrafikEyeQ is listed itself but is not queried; its controller
								// is reached by following its first link node to the owning link
								// node's parent, and that controller is what gets asked for state.
								controllerDevice = (EnclosureDevice)ed.GetLinkNodes()[0].LinkAssignedTo.GetOwnerLinkNode().BelridorParent;
							}
							else
							{
								controllerDevice = ed;
							}
							// Only controllers that answer the hardware status request are
							// queried, so the wait loop never waits on a device already known to
							// be silent.
							if (RuntimeUtilities.RequestHardwareStatus(controllerDevice) != DeviceResponseStateEnum.NotResponding)
							{
								if (deviceList.Contains(controllerDevice) == false)
								{
									EnclosureDeviceRuntimeDomainObject controllerRTDO = controllerDevice.RuntimeDomainObject as EnclosureDeviceRuntimeDomainObject;
									// The handler is attached before GetDeviceComponentState is
									// called so a reply raised during that call is not missed.
									controllerRTDO.PropertyChanged += new PropertyChangedEventHandler(controllerRTDO_PropertyChanged);
									deviceList.Add(controllerDevice);
									// Registering the id here is what makes the wait loop wait for
									// this controller; the handler removes it when the reply
									// arrives.
									lock (controllerIds) { controllerIds.Add(controllerDevice.Id); }
									controllerRTDO.GetDeviceComponentState();                                    
                                }
							}
							else
							{
								// Device is not responding
								if (controllerDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QsIType
									|| controllerDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TenEightyQZ3
									|| controllerDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TenEightyQZ6)
								{
									if (deviceList.Contains(controllerDevice) == false)
									{
										// Silent QS-type controllers are still listed so their
										// assigned sensors appear, with status NotConfigured, in
										// the QS branch below.
										deviceList.Add(controllerDevice);
									}
								}
							}
						}
                    }
                }
            }
			// wait till all the device return status.
			System.Timers.Timer t = new System.Timers.Timer(60000); //1 minute
			// The timer raises Elapsed on a thread-pool thread; the handler stops it and sets
			// timerElapsed.
			t.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
			t.Start();
			// Ends as soon as every queried controller has replied or one minute has passed; with
			// no controllers queried the loop is skipped at once.
			while (timerElapsed != true && PendingControllerCount() > 0)
			{
				System.Threading.Thread.Sleep(1);
			}

           

            // once all the controllers return the status, iterate over the device list and populate sensor connection report.
            foreach (EnclosureDevice dvc in deviceList)
            {
				// Holds the runtime results for this device, including sensors the hardware
				// reported that are not in the database.
				EnclosureDeviceRuntimeDomainObject dvcRTDO = dvc.RuntimeDomainObject as EnclosureDeviceRuntimeDomainObject;
				dvcRTDO.PropertyChanged -= new PropertyChangedEventHandler(controllerRTDO_PropertyChanged);
                string systemName = string.Empty;
                // System name stays empty when the device has no controlling processor or that
                // processor has no system.
                if (dvc.ControllingProcessor != null && dvc.ControllingProcessor.ProcessorSystemAssignedTo != null)
                {
                    systemName = dvc.ControllingProcessor.ProcessorSystemAssignedTo.Name;
                }
                // Sensors the hardware reported but the database lacks get status NotInDatabase
                // and pass through the same status filter.
                foreach (DeviceNotInDatabase device in dvcRTDO.SensorsNotInDatabase)
                {
                    AddDataRow(systemName, device.Name, device.Type, SensorStatus.NotInDatabase, dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType);
                }
                // iterate over sensor connecton
                if (dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GrafikEyeQ)
                {
                    // GrafikEyeQ rows use one device name for all its connections and keep the
                    // first assigned sensor on the row.
                    string deviceName = RuntimeUtilities.GetDeviceName(dvc, true);
                    foreach (SensorConnection sensorConnection in dvc.GetSensorConnections())
                    {
                        // Connections with no assigned sensor are skipped, which also guarantees
                        // index 0 exists for the sensor type and associated sensor.
                        if (sensorConnection.GetAssignedSensors().Count > 0)
                        {
                            SensorConnectionRuntimeDomainObject sensorConnectionRuntime = sensorConnection.RuntimeDomainObject as SensorConnectionRuntimeDomainObject;
                            AddDataRow(systemName, deviceName, GetSensorTypeFromSensorConnection(sensorConnection), sensorConnectionRuntime.Status, dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType, sensorConnection.GetAssignedSensors()[0]);
                        }
                    }
                }
                else if (dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsDALIDevice() || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SeeTouchQSWallStationMContr
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESNSWallStation || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.EclipseESN
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.GuardianESN
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ESNSignageGateway || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QpadstationFiveButton
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QpadstationTenButton || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Qpadstation47Button
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Qpadstation815Button
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsESNAdaptive()
                    ) // For this enclosure device the connected sensor is more detailed like what engration number is associated instead of Sensor1 list as in QS-Interface
                {
                    // For these devices each row names the device path plus the sensor component
                    // number, e.g. a component number 3 gives the path followed by "\#3".
                    string deviceName = dvc.DisplayPathWithAreaNumber;
                    foreach (SensorConnection sensorConnection in dvc.GetSensorConnections())
                    {
                        if (sensorConnection.GetAssignedSensors().Count > 0)
                        {
                            ushort sensorNumber;
                            switch (dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType)
                            {
                                case EnclosureDeviceType.EclipseESN:
                                case EnclosureDeviceType.GuardianESN:
                                case EnclosureDeviceType.QpadstationFiveButton:
                                case EnclosureDeviceType.QpadstationTenButton:
                                case EnclosureDeviceType.Qpadstation47Button:
                                case EnclosureDeviceType.Qpadstation815Button:
                                case EnclosureDeviceType.SignageQWPadstationType:
                                case EnclosureDeviceType.ESNSignageGateway:
                                case EnclosureDeviceType.QwSIType:
                                case EnclosureDeviceType.QwPadstationType:
                                case EnclosureDeviceType.QwPadstationMCont:
                                case EnclosureDeviceType.QwPadstationSignageMCont:
                                    // These kinds decode the component number from the connection
                                    // detail with the ESN rule.
                                    sensorNumber = RuntimeUtilities.GetSensorComponentNumberForESN(sensorConnection.SensorConnectionDetailInfo);
                                    break;
                                case EnclosureDeviceType.SeeTouchQSWallStationMContr:
                                case EnclosureDeviceType.ESNSWallStation:
                                    // Wall station kinds use the separate ESN Eco decoding.
                                    sensorNumber = RuntimeUtilities.GetSensorComponentNumberForESNEco(sensorConnection.SensorConnectionDetailInfo);
                                    break;
                                default:
                                    // Any other kind admitted by the branch condition, such as
                                    // DALI or ESN adaptive devices, shows component number 0.
                                    sensorNumber = 0;
                                    break;
                            }
                            SensorConnectionRuntimeDomainObject sensorConnectionRuntime = sensorConnection.RuntimeDomainObject as SensorConnectionRuntimeDomainObject;
                            AddDataRow(systemName, deviceName + "\\#" + sensorNumber.ToString(), GetSensorTypeFromSensorConnection(sensorConnection), sensorConnectionRuntime.Status, dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType, sensorConnection.GetAssignedSensors()[0]);
                        }
                    }
                }
                else if (dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QsIType
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TenEightyQZ6
                    || dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.TenEightyQZ3)
                {                    
                    // The hardware is asked again here, so a QS device that stopped answering
                    // after the query phase is also shown as NotConfigured.
                    DeviceResponseStateEnum hardwareStatus = RuntimeUtilities.RequestHardwareStatus(dvc);
                        foreach (SensorConnection sensorConnection in dvc.GetSensorConnections())
                        {
                            if (sensorConnection.GetAssignedSensors().Count > 0)
                            {
                                SensorConnectionRuntimeDomainObject sensorConnectionRuntime = sensorConnection.RuntimeDomainObject as SensorConnectionRuntimeDomainObject;
                                // These rows carry no associated sensor, and their name comes from
                                // the wired or wireless sensor rule in
                                // GetSensorDisplayNameForReport.
                                AddDataRow(systemName, GetSensorDisplayNameForReport(sensorConnection, dvc), GetSensorTypeFromSensorConnection(sensorConnection), hardwareStatus != DeviceResponseStateEnum.NotResponding ? sensorConnectionRuntime.Status : SensorStatus.NotConfigured, dvc.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType);
                            }
                        }
                } 
            }

            // The sort is set on the table's default view, ordering by the device column
            // ascending; callers that read rows through that view see this order.
            returnDataTable.DefaultView.Sort = deviceColumnName + " " + sortOrder;
            return returnDataTable.DefaultView.Table;
        }
        #endregion

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopping the timer makes Elapsed fire only once per report.
            System.Timers.Timer t = sender as System.Timers.Timer;
            t.Stop();
            timerElapsed = true;
        }

        private int PendingControllerCount()
        {
            lock (controllerIds)
            {
                return controllerIds.Count;
            }
        }

        private void controllerRTDO_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            EnclosureDeviceRuntimeDomainObject controller = sender as EnclosureDeviceRuntimeDomainObject;
            // Only the DevicesNotConnected change counts as the controller's reply; other property
            // changes are ignored.
            if (e.PropertyName == "DevicesNotConnected")
            {
                // Unsubscribing keeps later property changes on this controller from touching the
                // report.
                controller.PropertyChanged -= new PropertyChangedEventHandler(controllerRTDO_PropertyChanged);
                lock (controllerIds) { controllerIds.Remove(controller.ObjectId); }
            }
        }
        #region Protected Method

        /// <summary>
        /// Reads the template's parameter values: ListOfDomainObjects adds fetched areas, and ListOfSensorStatus sets
        /// the filter list; parameters with no value set leave the defaults, which are empty lists.
        /// </summary>
        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            foreach (ReportTemplateParameterValue reportTemplateParameterValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if (reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType ==
                    ReportFunctionParameterType.ListOfDomainObjects)
                {
                    if (reportTemplateParameterValue.HasValueBeenSet())
                    {
                        foreach (uint selectedAreaId in reportTemplateParameterValue.GetValuesAsIds())
                        {
                            // Each selected id is fetched and added in selection order, and the
                            // same id selected twice is added twice.
                            areaList.Add(Area.Fetch(selectedAreaId));
                        }
                    }
                }
                else if (reportTemplateParameterValue.ReportFunctionParameterInfo.ParameterType ==
                         ReportFunctionParameterType.ListOfSensorStatus)
                {
                    if (reportTemplateParameterValue.HasValueBeenSet())
                    {
                        // Replaces the whole filter list, so if several SensorStatus parameters
                        // are set the last one wins.
                        sensorStatusFilters = reportTemplateParameterValue.GetValuesAsSensorStatusList();
                    }
                }
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Creates the typed table with the four localized columns, in the order system, device,
        /// sensor type, status.
        /// </summary>
        private SensorConnectionDataTable InitializeReturnDataTable()
        {
            SensorConnectionDataTable returnDataTable = new SensorConnectionDataTable();
            returnDataTable.Columns.Add(systemColumnName);
            returnDataTable.Columns.Add(deviceColumnName);
            returnDataTable.Columns.Add(sensorTypeColumnName);
            returnDataTable.Columns.Add(sensorStatusColumnName);
            return returnDataTable;
        }

        /// <summary>
        /// Adds a row only when sensorStatus is in the filter list; the status is stored as display
        /// text, while the Sensor object rides on the row outside the columns.
        /// </summary>
        private void AddDataRow(string systemName, string deviceName, string sensorType, SensorStatus sensorStatus, EnclosureDeviceType enclosureDeviceType, Sensor associatedSensor)
        {            
            if (sensorStatusFilters.Contains(sensorStatus))
            {
                SensorConnectionDataRow returnDataRow = returnDataTable.NewRow();
                returnDataRow[systemColumnName] = systemName;
                returnDataRow[deviceColumnName] = deviceName;
                returnDataRow[sensorTypeColumnName] = sensorType;
                returnDataRow[sensorStatusColumnName] = RuntimeUtilities.GetSensorStatusString(sensorStatus);
                returnDataRow.AssociatedSensor = associatedSensor;
                returnDataTable.Rows.Add(returnDataRow);
            }
        }

        private void AddDataRow(string systemName, string deviceName, string sensorType, SensorStatus sensorStatus, EnclosureDeviceType enclosureDeviceType)
        {
            // Used for rows with no single sensor to attach, such as not-in-database sensors and
            // QS rows, which therefore have a null AssociatedSensor.
            AddDataRow(systemName, deviceName, sensorType, sensorStatus, enclosureDeviceType, null);
        }

        private string GetSensorTypeFromSensorConnection(SensorConnection sensorConnection)
        {
            // Takes the sensor types of the first assigned sensor as description text, so callers
            // must ensure the connection has at least one assigned sensor.
            return BelridorEnum.GetValueString(sensorConnection.GetAssignedSensors()[0].SensorInfo.SensorTypes, TextFlavor.Description);
        }

        private string GetSensorDisplayNameForReport(SensorConnection sensorConnection, EnclosureDevice enclosureDevice)
        {
            string returnValue = string.Empty;
            Sensor sensor = sensorConnection.GetAssignedSensors()[0];
            // Wireless sensors are named by their own path, wired ones by the device path plus
            // "\#" and the QSM connection number; a sensor that is neither yields an empty name.
            if (sensor.IsWirelessSensor())
            {
                returnValue = sensor.Path.UserUnderstandablePath;
            }
            else if (sensor.IsWiredSensor())
            {
                returnValue = enclosureDevice.DisplayPathWithAreaNumber + "\\#" + RuntimeUtilities.GetSensorConnectionDiplayNumberForQSM(sensorConnection.SensorConnectionDetailInfo);
            }
            return returnValue;
        }
        #endregion
    }

    /// <summary>
    /// Row type that can hold the Sensor a report line refers to, next to the column values.
    /// </summary>
    public class SensorConnectionDataRow : DataRow
    {
        private Sensor associatedSensor;
        /// <summary>
        /// Null for rows built without a sensor, so readers must check before use.
        /// </summary>
        public Sensor AssociatedSensor
        {
            get
            {
                return associatedSensor;
            }
            set
            {
                associatedSensor = value;
            }
        }
        public SensorConnectionDataRow(DataRowBuilder builder)
            : base(builder)
        {
        }

    }
    /// <summary>
    /// Table whose rows are always SensorConnectionDataRow, so rows can be read back with their
    /// associated sensor.
    /// </summary>
    public class SensorConnectionDataTable : DataTable
    {
        public SensorConnectionDataRow NewRow()
        {
            // The cast holds because NewRowFromBuilder below makes the base class build this row
            // type.
            return (SensorConnectionDataRow)base.NewRow();
        }

        public SensorConnectionDataRow this[int index]
        {
            get
            {
                return (SensorConnectionDataRow)this.Rows[index];
            }
        }

        /// <summary>
        /// DataTable calls this to create every row, including those made by NewRow, so every row
        /// gets the typed class.
        /// </summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new SensorConnectionDataRow(builder);
        }

        /// <summary>
        /// Reports the row type to DataTable so it matches the rows built by NewRowFromBuilder.
        /// </summary>
        protected override Type GetRowType()
        {
            return typeof(SensorConnectionDataRow);
        }
    }
}
