/*
 * Builds the rows of a devices report for a lighting-control project from everything under
 * RootArea. Execute reads the view option, then defines the table's columns, then fills it.
 * Devices are added first, filtered by IsDeviceApplicableForReport, and then sensors are added,
 * including the children of sensor groups. Each row gets area, name, type, serial number and
 * activation status. When a controlling processor is found, the row also gets its room, panel,
 * name, IP address and a backslash-separated link path, which can be extended with the
 * sensor-network enclosure device and the connection the item sits on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Reports.RuntimeReports
{
    /// <summary>
    /// Report over the project's device tree; RootArea, which supplies all devices and sensor
    /// bases, comes from DomainObjectReportBase.
    /// </summary>
    class DevicesReport : DomainObjectReportBase
    {
        /// <summary>
        /// Set only in ParseParameters; keeps the enum's default value when the template sets no
        /// view-option parameter.
        /// </summary>
        private DevicesReportViewOptions viewOption;

        /// <summary>
        /// The order matters: the columns must exist before any row cell is written by column name,
        /// because the DataRow indexer throws for an unknown column.
        /// </summary>
        internal override DataTable Execute(ReportTemplate reportTemplate)
        {
            var returnDataTable = new DataTable();

            ParseParameters(reportTemplate);
            InitializeReturnDataTable(returnDataTable, reportTemplate);

            GetDevicesReport(returnDataTable);

            return returnDataTable;
        }

        protected override void ParseParameters(ReportTemplate reportTemplate)
        {
            // Every parameter is checked, so if several view-option parameters are set, the last
            // one wins.
            foreach (var paramValue in reportTemplate.GetReportTemplateParameterValues())
            {
                if ((paramValue.ReportFunctionParameterInfo.ParameterType == ReportFunctionParameterType.DevicesReportViewOption) 
                    &&
                    paramValue.HasValueBeenSet())
                {
                    // Enum.Parse throws ArgumentException when the stored string names no
                    // DevicesReportViewOptions member.
                    this.viewOption = (DevicesReportViewOptions)Enum.Parse(typeof(DevicesReportViewOptions), paramValue.GetValueAsString());
                }
            }
        }

        private void GetDevicesReport(DataTable returnDataTable)
        {
            // Only Sensor instances are kept from the sensor bases here; SensorGroup entries are
            // expanded separately below.
            ReadOnlyCollection<DomainDeviceBase> devices = this.RootArea.GetAllDevices();          
            List<Sensor> sensors = this.RootArea.GetAllSensorBases().Where(sb => sb as Sensor != null).Cast<Sensor>().ToList();
            foreach (DomainDeviceBase device in devices)
            {
                if (IsDeviceApplicableForReport(device))
                {
                    AddDeviceRow(device, returnDataTable);
                }
            }

            // Wireless and wired sensor groups are children of areas
            foreach (var sensorGroup in this.RootArea.GetAllSensorBases().Where(sb => sb as SensorGroup != null))
            {
                // The Where clause above guarantees this cast succeeds.
                var group = (SensorGroup)sensorGroup;
                // Wireless sensor groups are already there in the collection since there might be mirror sensors as well, wired doens't support it, so adding
                foreach (Sensor childSensor in group.GetChildSensors().ToList())
                {
                    // In a group with two or more children, wall-station children are skipped; a
                    // group's only child is always added, whatever its type.
                    if (group.GetChildSensors().Count > 1)
                    {
                        if (childSensor.SensorTypes.Equals(SensorTypes.WallStation))
                        {                      
                            continue;
                        }                       
                    }                    
                    sensors.Add(childSensor);
                }
            }
            // Show only the sensors which have no links or whose first link is a processor link
            foreach (Sensor sensor in sensors.Where(c => c.GetLinksAssignedTo().Count() <= 0 || c.GetLinksAssignedTo().First().LinkInfo.LinkType.IsProcessorLink()))
            {
                // Sensor rows always come after all device rows, so the table keeps this order:
                // devices first, then sensors.
                AddSensorRow(sensor, returnDataTable);
            }
        }

        private bool IsDeviceApplicableForReport(DomainDeviceBase device)
        {
            // Non Main lumberg panel LPD and Mounted DH support for Main and ESN for today.
            if (device is EnclosureDevice)
            {
                // An enclosure device of one of the five listed types is excluded outright. Any
                // other enclosure device on one of the listed panel kinds is included only if it
                // is a Support, RMK or virtual Support device. An enclosure device with any other
                // parent continues to the general checks below.
                var enclosureDevice = (EnclosureDevice)device;
                if ((!enclosureDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.WaterLinkQSUGateway))
                    && (!enclosureDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.PassThroughEthernet))
                    && (!enclosureDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.QSLinkRepeatedModule))
                    && !enclosureDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.LumbergDIN_8)
                    && !enclosureDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.LumbergDIN_4))
                {
                    // This null test is what makes the cast on the next line succeed.
                    if (enclosureDevice.BelridorParent as Enclosure != null)
                    {
                        var parentEnclosure = (Enclosure)enclosureDevice.BelridorParent;
                        if (parentEnclosure.IsGenericPanel || 
                            parentEnclosure.IsGPPanel || parentEnclosure.IsLegacyGPPanel || parentEnclosure.IsLPDimmingPanel || parentEnclosure.IsLegacyLPPanel ||
                            parentEnclosure.IsXPPanel || parentEnclosure.IsLegacyXPPanel)
                        {
                           // valid only for Support devices on generic, GP, LP and XP panels
                            if ((enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LumbergSupport)
                                || (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LumbergRMK)
                                || (enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.LumbergVirtualSupport))
                            {
                                return true;
                            }

                            return false;
                        }
                    }
                }
                else 
                {
                    return false;
                }
            }

            // Keypad has link directly on the Control station object  TS
            if (device != null && device.ModelInfo != null && device.ModelInfo.ControlStationDeviceInfo != null)
            {
                // A touch dimmer is reported whatever its link connections are.
                if (device.ModelInfo.ControlStationDeviceInfo.DeviceType.Equals(DeviceType.TouchDimmer))
                {
                    return true;
                }
            }

            if (device != null)
            {
                // Generic virtual buttons are never reported, even when they have qualifying link
                // connections.
                if (device.DeviceClassType.Equals(DeviceClass.GenericVirtualButton))
                {
                    return false;
                }
            }

            var connectableOwner = device as IConnectableOwner;

            if (connectableOwner != null)
            {
                // Every connection type of every connectable is flattened, and only LinkConnection
                // entries are kept.
                var linkConnections = connectableOwner.GetConnectables().SelectMany(c => c.ConnectionTypes).OfType<LinkConnection>();

                // One qualifying link type among all the device's connectables is enough. A
                // connectable owner with no link connections gives false.
                return linkConnections.Any(ct => IsLinkTypeApplicableForReport(ct.LinkType));
            }

            // A device that is not an IConnectableOwner, and was not accepted above, is left out.
            return false;
        }

        private bool IsLinkTypeApplicableForReport(LinkType linkType)
        {
            // This one filter decides both which devices are reported and which link names go into
            // the ProcessorLink column.
            return linkType.IsMyRoomOrQSLink() || linkType.IsPowerPanelLink();
        }

        private void AddCommonColumnValues(DomainObjectBase device, DataRow collectionRow)
        {
            // if Generic device (subpanel) is moved to top area, fetching the parent area info is getting area, so using area the device belongs to
            var area = (Area)device.GetAncestorObject(ObjectType.Area);
            // The area is the nearest Area ancestor of the object itself, not of its parent. The
            // cast assumes such an ancestor exists.
            collectionRow[ReportConstants.DevicesReportColumns.AreaId.Text] = area.Id;
            collectionRow[ReportConstants.DevicesReportColumns.AreaName.Text] = area.ReportName;
        }

        private void AddCommonProcessorColumnValues(Processor processor, DataRow collectionRow)
        {
            // With a null processor, none of these cells are written, so they stay DBNull.
            if (processor != null)
            {
                // EquipmentRoom holds the full path of the area that contains the processor, which
                // can be different from the device's own area written by AddCommonColumnValues.
                collectionRow[ReportConstants.DevicesReportColumns.EquipmentRoom.Text] = ((Area)processor.GetAncestorObject(ObjectType.Area)).FullPath;
                collectionRow[ReportConstants.DevicesReportColumns.Panel.Text] = processor.BelridorParent.Name;
                collectionRow[ReportConstants.DevicesReportColumns.Processor.Text] = processor.DisplayName;
                // The IP cell is left DBNull when the processor has no address.
                if (processor.IPAddress != null)
                {
                    collectionRow[ReportConstants.DevicesReportColumns.ProcessorIP.Text] = processor.IPAddress.ToString();
                }
                collectionRow[ReportConstants.DevicesReportColumns.ProcessorId.Text] = processor.Id;
            }
        }

        private string GetConnectionName(IConnection connection)
        {            
            var sensorConnection = connection as SensorConnection; 
            if (sensorConnection != null)
            {
                // IsWireless picks one of two localized labels, and a space is appended to it.
                var type = sensorConnection.IsWireless ? VisualIdManager.GetManager().GetString(I18NStringKey.String_25770, ReportUtilities.ReportCultureInfo) + " " : VisualIdManager.GetManager().GetString(I18NStringKey.String_25769, ReportUtilities.ReportCultureInfo) + " ";
                // The result starts with a backslash so that it can be appended straight onto a
                // link path. A wired connection adds its group number and a wireless one adds
                // nothing. For example, a wired connection in group 3 gives "\", then the wired
                // label, a space and "3".
                return string.Format(@"\{0}{1}", type, sensorConnection.IsWireless ? string.Empty : sensorConnection.SensorConnectionDetailInfo.GroupNumber.ToString());
            }
            // A connection that is not a SensorConnection adds nothing to the path.
            return string.Empty;
        }

        private (string, string) GetActivationData(DomainDeviceBase device)
        {
            var csDevice = device as ControlStationDevice;
            // Control-station devices read their serial number and state through methods, and
            // other devices through properties. A non-zero serial is shown as uppercase hex, so
            // 255 becomes "FF". A zero serial is shown as the localized dash message.
            return csDevice != null
                       ? (csDevice.GetSerialNumber() != 0
                              ? csDevice.GetSerialNumber().ToString("X")
                              : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DashMessage), csDevice.GetSerialNumberState().GetDisplayString())
                       : (device.SerialNumber != 0 ? device.SerialNumber.ToString("X") : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DashMessage), device.SerialNumberState.GetDisplayString());
        }

        private void AddDeviceRow(DomainDeviceBase device, DataTable returnDataTable)
        {
            var collectionRow = returnDataTable.NewRow();
            AddCommonColumnValues(device, collectionRow);

            // The name is written as "parent\device", for example "Panel A\Dimmer 1".
            collectionRow[ReportConstants.DevicesReportColumns.DeviceName.Text] = device.BelridorParent.Name + @"\" + device.Name;         
            collectionRow[ReportConstants.DevicesReportColumns.DeviceType.Text] = BelridorEnum.GetValueString(device.DeviceClassType, null);

            var (item1, item2) = this.GetActivationData(device);
            collectionRow[ReportConstants.DevicesReportColumns.SerialNumber.Text] = item1;
            collectionRow[ReportConstants.DevicesReportColumns.ActivationStatus.Text] = item2;
            if (device.ControllingProcessor != null)
            {   
                AddCommonProcessorColumnValues(device.ControllingProcessor, collectionRow);

                // Only the first child link node is checked to choose the branch. A ballast-type
                // link is named from the communications master device's first qualifying link, not
                // from this device's own.
                if (device.ChildLinkNodes.First().LinkType.IsLinkTypeBallast())
                {
                    collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] = device.CommunicationsMasterDevice.ChildLinkNodes.First(l => IsLinkTypeApplicableForReport(l.LinkAssignedTo.LinkInfo.LinkType)).LinkAssignedTo.Name;
                    // The wired-input node is found through the link that the device's first
                    // non-owner link node is assigned to. Its owner and that owner's parent extend
                    // the path. For example, "Link 1" becomes "Link 1\Panel A\Owner\Wired Input 2"
                    // when NumberInGroup is 2.
                    var gppinput = device.GetFirstNonOwnerLinkNode().LinkAssignedTo.GetOwnerLinkNode();
                    var owner = gppinput.BelridorParent;
                    collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] += @"\" + owner.BelridorParent.Name + @"\" + owner.Name + @"\" + "Wired Input " + gppinput.LinkNodeInfo.NumberInGroup;
                }
                else
                {                    
                    // First child link node whose assigned link passes the report's link-type
                    // filter.
                    collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] = device.ChildLinkNodes.First(l => IsLinkTypeApplicableForReport(l.LinkAssignedTo.LinkInfo.LinkType)).LinkAssignedTo.Name;

                    // Appending the ESN device name and terminal bank the device is connected to, if any.
                    var deviceOwner = device as IConnectableOwner;
                    if (deviceOwner != null && deviceOwner.GetConnectables().Count() > 0)
                    {
                        // The FirstOrDefault check guards the First calls below, so the ESN suffix
                        // is added only when some connectable is connected to a SensorConnection.
                        if (deviceOwner.GetConnectables().FirstOrDefault(c => c.ConnectedTo() != null && c.ConnectedTo().Count() >0 && c.ConnectedTo().Any(cn => cn is SensorConnection)) != null)
                        {
                            var sensorConnection = deviceOwner.GetConnectables().First(c => c.ConnectedTo() != null && c.ConnectedTo().Any(cn => cn is SensorConnection)).ConnectedTo().First(c => c is SensorConnection);
                            var esnDevice = sensorConnection.ConnectionOwner as EnclosureDevice;
                            if (esnDevice != null)
                            {
                               // The suffix is added only when the connection's owner is a
                               // sensor-network enclosure device. Any other owner leaves the path
                               // as just the link name.
                               if (esnDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.EnclosureSensorNetwork) || esnDevice.EnclosureDeviceType.IsESNDevice())
                               {
                                   collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] += @"\" + esnDevice.BelridorParent.Name + @"\" + esnDevice.Name;
                                   collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] += GetConnectionName(sensorConnection);
                               }
                            }
                        }
                   }                                             
                }
            }
            else
            {
                // Rows without a controlling processor get -1 in ProcessorId and DBNull in the
                // other processor columns.
                collectionRow[ReportConstants.DevicesReportColumns.ProcessorId.Text] = -1;
            }

            returnDataTable.Rows.Add(collectionRow);
        }

        private void AddSensorRow(Sensor sensor, DataTable returnDataTable)
        {
            var collectionRow = returnDataTable.NewRow();
            AddCommonColumnValues(sensor, collectionRow);

            // Sensors use DisplayName, without the "parent\" prefix that device rows get.
            collectionRow[ReportConstants.DevicesReportColumns.DeviceName.Text] = sensor.DisplayName;            
            collectionRow[ReportConstants.DevicesReportColumns.DeviceType.Text] = BelridorEnum.GetValueString(sensor.SensorTypes, null);
            // Same serial rule as GetActivationData: uppercase hex when non-zero, localized dash
            // when zero.
            collectionRow[ReportConstants.DevicesReportColumns.SerialNumber.Text] = sensor.SerialNumber != 0 ? sensor.SerialNumber.ToString("X") : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DashMessage);
            collectionRow[ReportConstants.DevicesReportColumns.ActivationStatus.Text] = sensor.SerialNumberState.GetDisplayString();

            //It can be orphan too if it does not have links, so it should be taken connected to any of the connections
            if (sensor != null && sensor.SensorConnectionAssignedTo != null && sensor.SensorConnectionAssignedTo.BelridorParent != null && ((DomainDeviceBase)sensor.SensorConnectionAssignedTo.BelridorParent).ControllingProcessor != null)
            {
                // The processor is taken from the device that owns the connection the sensor is
                // assigned to, not from the sensor itself.
                var processor = ((DomainDeviceBase)sensor.SensorConnectionAssignedTo.BelridorParent).ControllingProcessor;
                AddCommonProcessorColumnValues(processor, collectionRow);

                // We would display only implict and PIP links, oligher links(sysvar links) shouldn't be displayed, So filling only if the link type filter is met                
                var link = sensor.GetLinksAssignedTo().FirstOrDefault(l => IsLinkTypeApplicableForReport(l.LinkInfo.LinkType));
                // Only a link that passes the link-type filter is written. Otherwise ProcessorLink
                // stays DBNull here.
                if (link != null)
                {
                    collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] = link.Name;
                }

                // We are getting connection info anyways to display the sensor physically connected to which ESN device            
                IConnectableOwner connectable = sensor;
                if (connectable != null)
                {
                    // The sensor is the connectable owner here. The path is taken from its first
                    // connectable that is connected to a SensorConnection.
                    var sensorConnection = connectable.GetConnectables().First(c => c.ConnectedTo() != null && c.ConnectedTo().Any(cn => cn is SensorConnection)).ConnectedTo().First(c => c is SensorConnection);
                    var esnDevice = sensorConnection.ConnectionOwner as EnclosureDevice;
                    if (esnDevice != null)
                    {
                        if (esnDevice.EnclosureDeviceType.Equals(EnclosureDeviceType.EnclosureSensorNetwork) || esnDevice.EnclosureDeviceType.IsESNDevice())
                        {
                            // If no link name was written above, the cell still holds DBNull,
                            // which concatenates as an empty string. The path then starts with the
                            // backslash, as in "\Panel\ESN".
                            collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] += @"\" + esnDevice.BelridorParent.Name + @"\" + esnDevice.Name;
                            collectionRow[ReportConstants.DevicesReportColumns.ProcessorLink.Text] += this.GetConnectionName(sensorConnection);
                        }
                    }
                }                
            }
            else
            {
                // A sensor with no assigned connection, or whose connection owner has no
                // controlling processor, is marked with -1, just like device rows.
                collectionRow[ReportConstants.DevicesReportColumns.ProcessorId.Text] = -1;
            }            

            returnDataTable.Rows.Add(collectionRow);
        }

        private void InitializeReturnDataTable(DataTable returnDataTable, ReportTemplate reportTemplate)
        {
            // AreaId and ProcessorId are the only integer columns, which lets ProcessorId hold the
            // -1 marker. All other cells are text.
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.AreaId.Text, typeof(System.Int32));           
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.ProcessorId.Text, typeof(System.Int32));          
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.AreaName.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.DeviceName.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.DeviceType.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.SerialNumber.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.ActivationStatus.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.EquipmentRoom.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.Panel.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.Processor.Text, typeof(System.String));
            // ProcessorLink holds the backslash-joined path that AddDeviceRow and AddSensorRow
            // build step by step with +=.
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.ProcessorLink.Text, typeof(System.String));
            returnDataTable.Columns.Add(ReportConstants.DevicesReportColumns.ProcessorIP.Text, typeof(System.String));
        }
    }
}
