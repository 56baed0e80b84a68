/*
 * Builds a device-diagnostics CSV export and writes it to a file; a subclass supplies the CSV
 * body, the report heading and the column list. ExportToFile calls the subclass's GetCsvData,
 * which in the shown subclass starts by calling AppendHeaderInformation to write the preamble.
 * That preamble calls the subclass's GetReportHeader and the overridable AppendStatuses. The
 * status flags given at construction are fixed for the instance and are used both to filter rows
 * (ShouldExportDeviceForSelectedStatus) and to write the statuses line
 * (AddSelectedDeviceStatuses), so the two always describe the same selection. Subclasses also get
 * helpers that find a device's parent area and strip non-ASCII characters.
 */
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Text.RegularExpressions;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;

    using Belridor.Gulliver.DomainObjects.Reports;

    /// <summary>
    /// Base class for Device diagnostic data exporter.
    /// </summary>
    public abstract partial class DeviceDiagnosticDataCsvExporterBase : IDeviceDiagnosticDataExporter
    {
        #region Data Members

        /// <summary>
        /// Device status filters property.
        /// </summary>
        protected readonly DeviceStatus statusFilters;

        /// <summary>
        /// The language manager for localized strings.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance languageManager = BelridorI18NReader.GetReader().GetInstance();

        #endregion

        #region Properties
        /// <summary>
        /// Gets the filters for export file.
        /// </summary>
        public abstract string FileFilter { get; }

        /// <summary>
        /// Gets the default filename for export file.
        /// </summary>
        public abstract string DefaultFilename { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the CSV data to export.
        /// </summary>
        /// <returns>The CSV data.</returns>
        protected abstract string GetCsvData();

        /// <summary>
        /// Gets the Heading for the report to export.
        /// </summary>
        /// <returns>The report heading information.</returns>
        protected abstract string GetReportHeader();

        /// <summary>
        /// Gets the report data columns
        /// </summary>
        /// <returns>The report data columns</returns>
        protected abstract List<string> GetReportColumns();
        #endregion

        /// <summary>
        /// Initialize.
        /// </summary>
        /// <param name="statusFilters">The filter.</param>
        protected DeviceDiagnosticDataCsvExporterBase(DeviceStatus statusFilters)
        {
            // The value is kept as given and combined with bitwise AND later, so a combination of
            // several DeviceStatus values means each of those statuses is selected.
            this.statusFilters = statusFilters;
        }

        /// <summary>
        /// Export the device diagnostics data to the specified export file.
        /// </summary>
        /// <param name="filePath">File path to write the file.</param>
        public void ExportToFile(string filePath)
        {
            // GetCsvData builds the whole file text in memory before ImportExportCsvUtility is
            // called, so if building fails this call never touches the file.
            ImportExportCsvUtility.ExportCSVFile(this.GetCsvData(), filePath);
        }

        /// <summary>
        /// Append the  File Identification information to the Csv file.
        /// </summary>
        /// <param name="csvStringBuilder"> csv String Builder for writing the necessary File Identification information.</param>
        protected void AppendHeaderInformation(StringBuilder csvStringBuilder)
        {
            // The preamble has the project name on its own line, then Export Time and Export Type
            // lines, then an optional statuses line from AppendStatuses, then a blank line before
            // the column headings. Each labelled line is a label and a value separated by one
            // comma.
            csvStringBuilder.Append(Project.Fetch().Name);
            csvStringBuilder.AppendLine();

            csvStringBuilder.Append("Export Time");
            csvStringBuilder.Append(',');
            // The current local time is written on a 12-hour clock with an AM/PM designator,
            // formatted with ReportCultureInfo rather than the thread's current culture.
            csvStringBuilder.Append(DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt", ReportUtilities.ReportCultureInfo));
            csvStringBuilder.AppendLine();

            csvStringBuilder.Append("Export Type");
            csvStringBuilder.Append(',');
            csvStringBuilder.Append(this.GetReportHeader());
            csvStringBuilder.AppendLine();
            // The base AppendStatuses writes nothing, so an override must end its own line; the
            // AppendLine that follows only adds the blank separator line.
            this.AppendStatuses(csvStringBuilder);

            csvStringBuilder.AppendLine();
        }

        /// <summary>
        /// Appends the line noting which statuses are included in the drop-down.
        /// </summary>
        /// <param name="csvStringBuilder">The CSV string builder to append the line to.</param>
        protected virtual void AppendStatuses(StringBuilder csvStringBuilder)
        {
        }

        /// <summary>
        /// Gets the parent room of the given Firmware Upgradable Object.
        /// </summary>
        /// <param name="device">The Firmware Upgradable device object.</param>
        /// <returns>The Room model view if exists, null otherwise.</returns>
        protected static AreaModelView GetParentArea(IFirmwareUpgradableObject device) => device.GetAncestorObject(Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType.Area) as AreaModelView;

        /// <summary>
        /// Evaluates the selected drop-down status filter for a device and determines if it should be exported.
        /// </summary>
        /// <param name="device">A device under test.</param>
        /// <returns>True if the device status matches the selected drop-down menu item, false otherwise.</returns>
        protected bool ShouldExportDeviceForSelectedStatus(IFirmwareUpgradableObject device)
        {
            // Any diagnostic status other than the five mapped ones becomes DeviceStatus.None
            // before the test.
            var deviceDiagnosticStatus = GetDeviceStatus(device.DeviceDiagnosticsStatus);
            // A device is exported only when its status flag lies inside the selected combination.
            // For example, with Connected and Unknown selected, a NotConnected device's masked
            // value differs from its own flag, so the device is skipped.
            return (this.statusFilters & deviceDiagnosticStatus) == deviceDiagnosticStatus;
        }

        /// <summary>
        /// Translates the enum values for DeviceDiagnosticsStatus into the Bitwise combination enum for the drop-down menu
        /// </summary>
        /// <param name="deviceDiagnosticsStatus">Enum to be translated.</param>
        /// <returns>Bitwise-converted enum value for the selected drop-down menu item.</returns>
        protected static DeviceStatus GetDeviceStatus(DeviceDiagnosticsStatusEnum deviceDiagnosticsStatus)
        {
            // Each status 033's LEAP reader writes maps to the DeviceStatus flag it stands for; any
            // other value, such as UpdateInProgress, falls through to DeviceStatus.None.
            return deviceDiagnosticsStatus switch
            {
                DeviceDiagnosticsStatusEnum.FirmwareUpToDate => DeviceStatus.Connected,
                DeviceDiagnosticsStatusEnum.NotResponding => DeviceStatus.NotConnected,
                DeviceDiagnosticsStatusEnum.FirmwareUpdateRequired => DeviceStatus.RequireFirmwareUpdate,
                DeviceDiagnosticsStatusEnum.NotActivated => DeviceStatus.NotActivated,
                DeviceDiagnosticsStatusEnum.Unknown => DeviceStatus.Unknown,
                _ => DeviceStatus.None,
            };
        }

        /// <summary>
        /// Appends the names of the selected statuses, separated by colons.
        /// </summary>
        /// <param name="csvStringBuilder">String builder for CSVs.</param>
        protected void AddSelectedDeviceStatuses(StringBuilder csvStringBuilder)
        {
            // This list sets the order in which the selected status names are written, whatever
            // order the flags were combined in.
            var deviceStatuses = new List<DeviceStatus>
            {
                DeviceStatus.Connected,
                DeviceStatus.NotActivated,
                DeviceStatus.NotConnected,
                DeviceStatus.Unknown,
                DeviceStatus.RequireFirmwareUpdate
            };

            foreach (var status in deviceStatuses)
            {
                // This is the same containment test used to filter rows, so the listed statuses
                // match the rows that are exported.
                if ((this.statusFilters & status) == status)
                {
                    // Connected and NotActivated text comes from languageManager and the other
                    // three from VisualIdManager. The fallback arm is never reached by the five
                    // values in the list.
                    var statusString = status switch
                    {
                        DeviceStatus.Connected => languageManager.GetString(I18NStringKey.Device_Diagnostics_Connected),
                        DeviceStatus.NotActivated => languageManager.GetString(I18NStringKey.D_NotActivated),
                        DeviceStatus.Unknown => VisualIdManager.GetManager().GetString(I18NStringKey.Unknown),
                        DeviceStatus.RequireFirmwareUpdate => VisualIdManager.GetManager().GetString(I18NStringKey.FirmwareUpdateNeeded),
                        DeviceStatus.NotConnected => VisualIdManager.GetManager().GetString(I18NStringKey.Device_Diagnostics_NotConnected),
                        _ => string.Empty,
                    };

                    // Every name is followed by " : ", so the last one leaves a trailing
                    // separator.
                    csvStringBuilder.Append($"{statusString} : ");
                }
            }

            // Remove the extra space to make formatting less jumbled in the CSVs.
            if (csvStringBuilder.ToString().EndsWith(' '))
            {
                // The check looks at the whole builder. After at least one status the builder ends
                // with a space, and the space and the colon are dropped, so "Connected : Unknown :
                // " becomes "Connected : Unknown ". With no status selected the builder ends with
                // the comma after the label, and nothing is removed.
                --csvStringBuilder.Length;
                --csvStringBuilder.Length;
            }
        }

        /// <summary>
        /// Regex for removing Non ASCII Character.
        /// </summary>
        /// <returns> Returns regex.</returns>
        [GeneratedRegex("[^\\u0000-\\u007F]")]
        public partial Regex NonAsciiCharacterRegex();
    }
}
