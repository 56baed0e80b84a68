/*
 * Produces the radio-device diagnostics CSV for one selected link node, using the base class for
 * the preamble, the status filtering and the statuses line. GetCsvData writes the preamble, then
 * the column heading line, then one row per device. A device gets a row only if its link node
 * supports LEAP, its activatable parent is firmware-upgradable and its status passes the filter.
 * The column list is chosen by whether the link type is Pegasus, and GetPropertyValue fills each
 * cell by matching the column name. Discovery counts and link-quality values are looked up by link
 * node in the identify-data list given at construction; a device with no entry there gets
 * placeholder text in those cells.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.ModelViews.Utilities;
    using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;

    /// <summary>
    /// Exports the device diagnostics data to comma separated string builder.
    /// </summary>
    public class DeviceDiagnosticDataExporter : DeviceDiagnosticDataCsvExporterBase
    {
        /// <summary>
        /// LAP CCX event Link Node
        /// </summary>
        private readonly LinkNodeModelView selectedProcLinkNodeModelView;

        /// <summary>
        /// Device's LapIdentify data for CCX device
        /// </summary>
        private readonly List<LeapDeviceIdentifyData> leapIdentifyDeviceDataCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceDiagnosticDataExporter"/> class.
        /// Initializes LAP CCX event LinkNode.
        /// </summary>
        /// <param name="selectedProcLinkNodeModelView">LAP CCX event LinkNode.</param>
        /// <param name="selectedStatusFilters">The Selected Status Filter by user.</param>
        /// <param name="leapIdentifyDeviceDataCollection">LAP CCX device IdentifyData collection.</param>
        public DeviceDiagnosticDataExporter(LinkNodeModelView selectedProcLinkNodeModelView, DeviceStatus selectedStatusFilters, List<LeapDeviceIdentifyData> leapIdentifyDeviceDataCollection)
            : base(selectedStatusFilters)
        {
            // The device set, the report heading and the column choice all come from this link
            // node.
            this.selectedProcLinkNodeModelView = selectedProcLinkNodeModelView;
            // The list is stored as given, not copied, so the discovery and link-status columns
            // use whatever entries it holds when ExportToFile runs.
            this.leapIdentifyDeviceDataCollection = leapIdentifyDeviceDataCollection;

        }

        #region Properties

        /// <summary>
        /// Gets the filters for export file.
        /// </summary>
        public override string FileFilter => "Verify CCX Files (.csv)|*.csv";

        /// <summary>
        /// Gets the default filename for export file.
        /// </summary>
        public override string DefaultFilename => "Verify Radio Devices";

        #endregion

        #region Methods

        /// <summary>
        /// Gets the CSV data.
        /// </summary>
        /// <returns>The CSV data.</returns>
        protected override string GetCsvData()
        {
            var csvStringBuilder = new StringBuilder();

            // The preamble goes first and ends with a blank line, so the column heading line
            // follows that separator.
            this.AppendHeaderInformation(csvStringBuilder);

            // One column list drives both the heading line and every row's cells, which keeps
            // cells in line with their headings.
            List<string> diagnosticsPropertyNames = GetReportColumns();
            ExportCsvUtility.AddHeadersInCSVFile(csvStringBuilder, diagnosticsPropertyNames);
            this.AppendDeviceData(csvStringBuilder, diagnosticsPropertyNames);

            return csvStringBuilder.ToString();
        }

        /// <summary>
        /// Appends the line noting which statuses are included in the drop-down for Verify.
        /// </summary>
        /// <param name="csvStringBuilder">The CSV string builder to append the line to.</param>
        protected override void AppendStatuses(StringBuilder csvStringBuilder)
        {
            csvStringBuilder.Append("Statuses included");
            csvStringBuilder.Append(',');

            // The selected status names follow the label on the same line. The AppendLine below
            // ends that line before the base class adds the blank separator line.
            this.AddSelectedDeviceStatuses(csvStringBuilder);

            csvStringBuilder.AppendLine();
        }

        /// <summary>
        /// Add the device's data to the string builder with format specified.
        /// </summary>
        /// <param name="csvStringBuilder">The string builder to append the data.</param>
        /// <param name="propertyNames">The device's properties to add to string builder.</param>
        private void AppendDeviceData(StringBuilder csvStringBuilder, List<string> propertyNames)
        {
            // Only nodes in the filtered device collection whose link node supports LEAP are
            // visited, and the collection's order becomes the row order.
            foreach (var pegasusLinkNode in this.selectedProcLinkNodeModelView.DeviceNodesOnAssignedLinkFiltered.Where(d => d.IsLinkNodeSupportsLEAP()))
            {
                // A node whose activatable parent is not an IFirmwareUpgradableObject produces no
                // row.
                if (pegasusLinkNode.ActivatableParentModelView is IFirmwareUpgradableObject device)
                {
                    if (this.ShouldExportDeviceForSelectedStatus(device))
                    {
                        // One value is built per column name, in column order.
                        var devicePropertyValues = this.GetDevicePropertyValues(pegasusLinkNode, device, propertyNames);

                        //Add only device have the property values
                        if (devicePropertyValues.Count > 0)
                        {
                            // The count is zero only when the column list is empty, because
                            // GetDevicePropertyValues adds an entry for every name. The line break
                            // goes before each row, so rows follow the heading line and the text
                            // ends right after the last row.
                            csvStringBuilder.AppendLine();
                            ImportExportCsvUtility.AddCSVData(csvStringBuilder, devicePropertyValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns device's properties according to the property names, that are specified.
        /// </summary>
        /// <param name="pegasusLinkNode">Pegasus LinkNode</param>
        /// <param name="device">The device to get properties.</param>
        /// <param name="propertyNames">The device properties that specified to get.</param>
        /// <returns>The device's properties value in List with KeyValuePair of propert name and value mapping.</returns>
        private List<KeyValuePair<string, object>> GetDevicePropertyValues(LinkNodeModelView pegasusLinkNode, IFirmwareUpgradableObject device, List<string> propertyNames)
        {
            var devicePropertyValues = new List<KeyValuePair<string, object>>();
            foreach (var propertyName in propertyNames)
            {
                var value = this.GetPropertyValue(pegasusLinkNode, device, propertyName);
                devicePropertyValues.Add(new KeyValuePair<string, object>(propertyName, value));
            }

            return devicePropertyValues;
        }

        /// <summary>
        /// Gets the device's specific property defined by propert name.
        /// </summary>
        /// <param name="pegasusLinkNode">The Pegasus LinkNode</param>
        /// <param name="device">The device to get its property.</param>
        /// <param name="propertyName">Specific name of the property to get.</param>
        /// <returns>The specific property.</returns>
        private string GetPropertyValue(LinkNodeModelView pegasusLinkNode, IFirmwareUpgradableObject device, string propertyName)
        {
            // Cells are matched to column headings by exact text; a heading that is not listed
            // here, or is spelled differently, gives an empty cell.
            switch (propertyName)
            {
                case "Device Name":
                    // Non-ASCII characters are removed from the name, so an accented letter is
                    // dropped rather than replaced with a plain one.
                    return this.NonAsciiCharacterRegex().Replace(GetNameForCSV(device), "");
                case "Serial #":
                    // The cast requires every exported device to also be an
                    // IActivatableObjectModelView; any other type throws InvalidCastException
                    // here.
                    return FormatSerialNumber(((IActivatableObjectModelView)device).SerialNumber);
                case "Location":
                    // A device with no area ancestor gets an empty location; otherwise the cell
                    // holds the area's path with non-ASCII characters removed.
                    return this.NonAsciiCharacterRegex().Replace(DeviceDiagnosticDataCsvExporterBase.GetParentArea(device)?.FullPathWithoutRootArea ?? "", "");
                case "Device Type":
                    return GetProductType(device);
                case "Firmware Version":
                    // The firmware text is written already enclosed in double quotes.
                    return string.Format("\"{0}\"", CcxDeviceFirmwareInfoHelper.GetDeviceFirmwareRevisionText(device, device.DeviceDiagnosticsStatus));
                case "Device Status":
                    return GetDeviceStatusText(device);
                case "Discovery Information":
                    // The lookup key for discovery data is the link node, not the device.
                    return GetDiscoveryInformation(pegasusLinkNode);
                case "Noise Floor":
                    // The third argument is a lookup key for GetCCXLinkStatusValue, not the column
                    // heading, and the keys must match its switch exactly, including "CCX
                    // Resolution" with its space.
                    return GetCCXLinkStatusValue(device, pegasusLinkNode, "NoiseFloor");
                case "Connectivity":
                    return GetCCXLinkStatusValue(device, pegasusLinkNode, "ConnectivityStatus");
                case "Return Path Status":
                    return GetCCXLinkStatusValue(device, pegasusLinkNode, "ReturnPathStatus");
                case "CCX Strength":
                    return GetCCXLinkStatusValue(device, pegasusLinkNode, "CcxStrength");
                case "CCX Resolution":
                    return GetCCXLinkStatusValue(device, pegasusLinkNode, "CCX Resolution");
                default:
                    return "";
            }
        }

        /// <summary>
        /// Formats the device serial number to HEX format string if a value exists else empty.
        /// </summary>
        /// <param name="serialNumber">The device serial number.</param>
        /// <returns>Formatted serial number string</returns>
        private static string FormatSerialNumber(long serialNumber)
        {
            // Convert.ToUInt32 throws OverflowException for a negative serial or one above
            // uint.MaxValue. A serial of 305419896 is written as "12345678" (eight zero-padded
            // uppercase hex digits), and 0 gives an empty cell.
            var result = Convert.ToUInt32(serialNumber);
            return result != 0 ? result.ToString("X8") : string.Empty;
        }

        /// <summary>
        /// Gets the device status text.
        /// </summary>
        /// <param name="device">The device to get status.</param>
        /// <returns>The device status text to show.</returns>
        private static string GetDeviceStatusText(IFirmwareUpgradableObject device)
        {
            //firmware update in progress.
            if (device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.UpdateInProgress)
            {
                // The checks run in order: an update in progress comes first, then any device that
                // is not activated is reported as not activated whatever its diagnostics status.
                // So a device with IsActivated false and status Connected passes the Connected
                // filter but is shown as not activated.
                return VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateInProgress);
            }
            else if (!device.IsActivated)
            {
                return languageManager.GetString(I18NStringKey.D_NotActivated);
            }
            else if (device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.NotResponding)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Device_Diagnostics_NotConnected);
            }
            else if (device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.FirmwareUpToDate)
            {
                return languageManager.GetString(I18NStringKey.Device_Diagnostics_Connected);
            }
            else if (device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Unknown)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.Unknown);
            }
            else if (device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.FirmwareUpdateRequired)
            {
                return VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateNeeded);
            }

            // Any status not handled above gives an empty cell, for example an activated device
            // whose diagnostics status is NotActivated.
            return string.Empty;
        }

        /// <summary>
        /// Gets the device discovery information for the Pegasus device.
        /// </summary>
        /// <param name="pegasusLinkNode">LuaLid's pegasus LinkNode model view.</param>
        /// <returns>The device discovery information.</returns>
        private string GetDiscoveryInformation(LinkNodeModelView pegasusLinkNode)
        {
            // The first identify entry whose LinkNode equals this node is used. No entry, or an
            // entry that is not IDiscoverableLinkDeviceIdentifyData, gives null and the no_device
            // text.
            var deviceIdentifyData = this.leapIdentifyDeviceDataCollection
                .Find(data => data.LinkNode == pegasusLinkNode) as IDiscoverableLinkDeviceIdentifyData;

            if (deviceIdentifyData is not null)
            {
                //Show the discovery error in the device discovery information.
                if (deviceIdentifyData.ErrorCode is not null)
                {
                    // A reported error code takes priority over any counts.
                    return deviceIdentifyData.ErrorCode.GetValueString();
                }
                else
                {
                    // The localized "No" is returned only when both counts are null. If just one
                    // is null, string concatenation writes it as empty text, so the line starts
                    // with " - " and has no number.
                    if (deviceIdentifyData.DiscoveredLightsCount is null && deviceIdentifyData.CommunicatingLightsCount is null)
                    {
                        return VisualIdManager.GetManager().GetString(I18NStringKey.No);
                    }
                    else
                    {
                        // The cell holds two lines joined by Environment.NewLine, each with a
                        // localized label. For example, counts of 5 and 4 give "5 - " plus the
                        // discovered label on the first line and "4 - " plus the communicating
                        // label on the second.
                        return deviceIdentifyData.DiscoveredLightsCount + " - " + VisualIdManager.GetManager().GetString(I18NStringKey.discovered) + " " + Environment.NewLine + deviceIdentifyData.CommunicatingLightsCount + " - " + VisualIdManager.GetManager().GetString(I18NStringKey.network_DiscoveredLights_Communicating_Number);
                    }
                }
            }

            return VisualIdManager.GetManager().GetString(I18NStringKey.no_device);
        }

        /// <summary>
        /// Gets the device CCX link status value
        /// </summary>
        /// <param name="device">LAP CCX Device</param>
        /// <param name="pegasusLinkNode">LuaLid's pegasus LinkNode model view</param>
        /// <param name="propertyName">property name to get the value</param>
        /// <returns>the CCX Link status</returns>
        private string GetCCXLinkStatusValue(IFirmwareUpgradableObject device, LinkNodeModelView pegasusLinkNode, string propertyName)
        {
            // Devices that are not activated, not connected or of unknown status get "--" in every
            // link-status column, and the identify data is not read.
            if (device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.NotActivated || device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.NotResponding || device.DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.Unknown)
            {
                return "--";
            }

            // The values come from the activatable parent of this link node's identify entry, not
            // from the device argument. If there is no entry, or the parent is not an
            // IPegasusFirmwareUpgradableObject, targetDevice is null.
            var targetDevice = this.leapIdentifyDeviceDataCollection
                .Find(data => data.LinkNode == pegasusLinkNode)?.ActivatableParent as IPegasusFirmwareUpgradableObject;

            // A null anywhere along the chain gives the localized unavailable text, and an
            // unrecognized key gives "--". The noise floor is written as its value followed by its
            // status in parentheses.
            return propertyName switch
            {
                "NoiseFloor" => targetDevice?.CcxLinkStatus?.NoiseFloor is null ?
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnAvailable) :
                    $"{targetDevice.CcxLinkStatus.NoiseFloor} ({targetDevice.CcxLinkStatus.NoiseFloorStatus})",
                "CcxStrength" => targetDevice?.CcxLinkStatus?.CcxStrength?.ToString() ??
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnAvailable),
                "ConnectivityStatus" => targetDevice?.CcxLinkStatus?.ConnectivityStatus?.ToString() ??
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnAvailable),
                "ReturnPathStatus" => targetDevice?.CcxLinkStatus?.ReturnPathStatus?.ToString() ??
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnAvailable),
                "CCX Resolution" => targetDevice?.CcxLinkStatus is null ?
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnAvailable) :
                    targetDevice.CcxLinkStatus.GetResolutionDisplayText(),
                _ => "--",
            };
        }

        #region Custom Column name and Value mapping

        /// <summary>
        /// Gets the diagnostic csv report header.
        /// </summary>
        protected override string GetReportHeader()
        {
            // The heading and the column set below depend only on whether the link type is
            // Pegasus: Pegasus links get the Type X heading and columns, all other links get Type
            // A.
            return this.selectedProcLinkNodeModelView.LinkType.IsPegasus() ? "Verify Clear Connect Type X Devices" : "Verify Clear Connect Type A Devices";
        }

        /// <summary>
        /// Gets the diagnostic csv report columns
        /// </summary>
        protected override List<string> GetReportColumns()
        {
            // ToList returns a new list on each call, and GetCsvData uses that one list for both
            // the headings and the row cells.
            return !this.selectedProcLinkNodeModelView.LinkType.IsPegasus() ? DiagnosticsConstants.GetClearConnectTypeADiagnosticsPropertyNames().ToList() : DiagnosticsConstants.GetClearConnectTypeXDiagnosticsPropertyNames().ToList();
        }

        /// <summary>
        /// Gets the product Type for csv report.
        /// </summary>
        /// <param name="device">Firmware upgradeble device</param>
        /// <returns>device's product type</returns>
        private static string GetProductType(IFirmwareUpgradableObject device)
        {
            // Only a smart lamp assembly device shows its assigned fixture's product type
            // description; every other device shows the localized product name.
            return device.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.RBOAssemblyDevice
                && device is SmartLampModelView smartLampModelView
                ? smartLampModelView.AssignedFixtureModelView.FixtureProductType.Description
                : BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.R_PRODUCT_NAME_QuantumResi);
        }

        /// <summary>
        /// Gets the device name to show in csv report.
        /// </summary>
        /// <param name="device">The firmware upgradable device.</param>
        /// <returns>the device's name.</returns>
        private static string GetNameForCSV(IFirmwareUpgradableObject device)
        {
            // A smart lamp assembly device is named from its emitter's zone and its own name; for
            // example, zone "Kitchen" and lamp "Lamp 1" give "Kitchen (Lamp 1)".
            if (device.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.RBOAssemblyDevice
                  && device is SmartLampModelView smartLampModelView)
            {
                return smartLampModelView.EmitterModelView.AssociatedZone.Name + "" + " (" + smartLampModelView.Name + ")";
            }
            else if (device.ObjectType == Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.SmartLampController
                  && device is ControlStationDeviceModelView controlStationDeviceModelView)
            {
                // A smart lamp controller is named the same way, from its control station's name
                // and its own name.
                return controlStationDeviceModelView.ControlStationModelView.Name + "" + " (" + controlStationDeviceModelView.Name + ")";
            }

            // Any other device uses its full path without the root area. The caller strips
            // non-ASCII characters from whichever name is returned.
            return device.FullPathWithoutRootArea;
        }
        #endregion
        #endregion
    }
}
