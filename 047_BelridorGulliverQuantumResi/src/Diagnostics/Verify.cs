/*
 * Names devices reported on processor links but absent from the project and hands them to each
 * link on the UI thread, orders verification-grid rows by a chosen column, and writes a
 * per-processor CSV summary. DevicesNotInDatabaseHelper matches each key of a shared map
 * (zero-based processor address, zero-based link index) to a processor and link node under the
 * selected root area, then names and pushes that key's devices. DiagnosticsCustomSort reduces each
 * row to one value for the sorted column. ProcessorDiagnosticDataExporter writes header
 * information, then column titles, then one row per processor that passes the status filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.ModelViews;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;

using Belridor.Gulliver.QuantumResi;
using Belridor.Gulliver.QuantumResi.Diagnostics;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.RealisticControls;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using ExportCsvUtility = Belridor.Gulliver.ModelViews.ExportCsvUtility;

namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    [BelridorLogging]
    internal class DevicesNotInDatabaseHelper
    {
        /// <summary>
        /// Read once from the communicator singleton, when the class is first used. Keys are
        /// (zero-based processor address, zero-based link index), and each value lists the devices
        /// reported on that link.
        /// </summary>
        private static Dictionary<Tuple<uint, uint>, List<DeviceNotInDatabase>> processorLinkAndDevicesNotInDBMap =
            Singleton<DeviceNotInDatabaseCommunicator>.Instance.ProcessorLinkToDevicesNotInDBMap;

        private static ILogger<DevicesNotInDatabaseHelper> Log => BelridorLogging<DevicesNotInDatabaseHelper>.Log;

        /// <summary>
        /// Walks every key in the shared map and resolves it to a processor under the selected root
        /// area, then to that processor's link node, and rebuilds that link's list. Keys with no
        /// matching processor or link node are skipped silently.
        /// </summary>
        internal static void UpdateDeviceNotInDatabaseCollection()
        {
            List<ProcessorModelView> allProcessors = GetAllProcessor();

            foreach (Tuple<uint, uint> procDetails in processorLinkAndDevicesNotInDBMap.Keys)
            {
                ProcessorModelView processor = allProcessors.FirstOrDefault(processor => processor.AddressOfProcessorInSystemZeroBased == procDetails.Item1);
                if (processor is not null)
                {
                    // LinkNodeInfoNumber is one-based while the key's link part is zero-based, so
                    // link node info number 2 matches a key whose Item2 is 1.
                    LinkNodeModelView linkNodeModel = processor.LinkNodeModelViewCollection.FirstOrDefault(linkNodeModel => (linkNodeModel.LinkNodeInfo.LinkNodeInfoNumber-1) == procDetails.Item2);
                    if (linkNodeModel is not null)
                        BuildDeviceNotInDatabase(procDetails, linkNodeModel);
                }
            }

            // Second pass over every RF link node of all processors. Each one whose assigned link
            // already holds not-in-database devices is handed a new empty list, on the UI thread
            // through a blocking Dispatcher.Invoke.
            foreach (LinkNodeModelView? modelView in allProcessors.SelectMany((p) => p.LinkNodeModelViewCollection).Where((linkType) => linkType.IsRFLink))
            {
                if (modelView.LinkAssignedTo.NotInDatabaseDevices.Count > 0)
                {
                    var deviceNotInDatabase = new List<DeviceNotInDatabase>();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        modelView.LinkAssignedTo.UpdateNotInDatabaseDeviceCollection(deviceNotInDatabase);
                    });
                }
            }

        }
        /// <summary>
        /// Refreshes a single link node. Its parent must be a ProcessorModelView; otherwise the
        /// as-cast yields null and reading the address throws NullReferenceException.
        /// </summary>
        internal static void UpdateDeviceNotInDatabaseCollection(LinkNodeModelView linkNodeModelView)
        {

            uint processorAddress = (linkNodeModelView.ParentModelView as ProcessorModelView).AddressOfProcessorInSystemZeroBased;
            uint linkAddress = (uint)(linkNodeModelView.LinkNumber - 1);
            // Tuple compares by value, so this freshly created key finds the entry stored in the
            // map. For example, processor address 0 and link number 1 build the key (0, 0).
            var proDetails = Tuple.Create(processorAddress, linkAddress);

            if (processorLinkAndDevicesNotInDBMap.ContainsKey(proDetails))
            {
                BuildDeviceNotInDatabase(proDetails, linkNodeModelView);
            }
        }



        /// <summary>
        /// Names every device listed for the key, numbering them from 1 in list order, logs the
        /// count, then hands that list to the link on the UI thread.
        /// </summary>
        private static void BuildDeviceNotInDatabase(Tuple<uint, uint> procDetails, LinkNodeModelView linkNodeModelView)
        {
            int addressIncrement = 0;
            LinkNode linkNode = linkNodeModelView.LinkNode;
            List<DeviceNotInDatabase> deviceNotInDatabase = [];
            foreach (DeviceNotInDatabase device in processorLinkAndDevicesNotInDBMap[procDetails])
            {
                // Pre-increment, so the first device becomes address #1, the second #2 and so on.
                UpdateDeviceNotInDatabaseDetails(device, linkNode, ++addressIncrement);
            }
            // The list handed to the link is the map's own list, whose entries were just renamed,
            // not the empty one created above.
            deviceNotInDatabase = processorLinkAndDevicesNotInDBMap[procDetails];
            Log.LogInformation("Diagnostics | Verify Devices | Devices Not in Database on LinkNode: {LinkNodeId} | LinkId: {LinkId} | Count: {Count}", linkNode.Id, linkNode.LinkAssignedTo.Id, deviceNotInDatabase.Count);
            // Dispatcher.Invoke runs synchronously on the UI thread and blocks this caller until
            // the link's collection has been updated.
            Application.Current.Dispatcher.Invoke(() =>
            {
                linkNodeModelView.LinkAssignedTo.UpdateNotInDatabaseDeviceCollection(deviceNotInDatabase);
            });
        }

        /// <summary>
        /// Builds three names from localized strings, the link node's description and the address
        /// number. With parent DisplayPath A\B, description D and address 3, the name without area
        /// number is A\B\&lt;not-in-database text&gt; D\&lt;address text&gt; #3.
        /// LinkNumberAndAddress drops the path and joins the last two parts with " - ".
        /// </summary>
        private static void UpdateDeviceNotInDatabaseDetails(DeviceNotInDatabase device, LinkNode linkNode, int addressIncrement)
        {
            var reader = BelridorI18NReader.GetReader().GetInstance();
            string deviceNotInDatabaseString = reader.GetString(I18NStringKey.devicesNotInDatabase_devicesNotInDatabase);
            string addressString = reader.GetString(I18NStringKey.Devices_address) + " #" + addressIncrement;
            string addressWithProcessorNameString = deviceNotInDatabaseString + " " + linkNode.LinkNodeInfo.Description;

            string nameWithAreaNumber = ((DomainDeviceBase)linkNode.BelridorParent).DisplayPathWithAreaNumber + "\\" + addressWithProcessorNameString + "\\" + addressString;
            string nameWithoutAreaNumber = ((DomainDeviceBase)linkNode.BelridorParent).DisplayPath + "\\" + addressWithProcessorNameString + "\\" + addressString;
            string linkNumberAndAddress = addressWithProcessorNameString + " - " + addressString;
            device.Name = nameWithAreaNumber;
            device.NameWithoutAreaNumber = nameWithoutAreaNumber;
            device.LinkNumberAndAddress = linkNumberAndAddress;
        }

        /// <summary>
        /// Collects processors from the leaf areas directly under the selected root area plus the
        /// leaf areas beneath its non-leaf areas. Union drops a leaf area that appears both ways,
        /// so its processors are not listed twice. A new list is returned on each call.
        /// </summary>
        private static List<ProcessorModelView> GetAllProcessor()
        {
            var selectedAreaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            return
            [.. selectedAreaModelView.AreaModelViewCollection.Where((p) => p.IsLeaf).ToList()
                .Union(selectedAreaModelView.AreaModelViewCollection.Where((p) => !p.IsLeaf).SelectMany((p) => p.ChildLeafAreaModelViewList))
                .SelectMany((p) => p.EnclosureModelViewCollection)
                .SelectMany((p) => p.ProcessorModelViewCollection)];
        }
    }

}

// Helper class to Diagnostics, provides custom sorting.
// For diagnostic only.
namespace Belridor.Gulliver.QuantumResi.Diagnostics
{
    /// <summary>
    /// Comparer for the diagnostics grid. Both row kinds are reduced to a value for the column
    /// named in cellArgs, then compared in the requested direction.
    /// </summary>
    class DiagnosticsCustomSort : IComparer
    {
        private DataGridCustomSortCellArgs cellArgs;

        public DiagnosticsCustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            this.cellArgs = cellArgs;
        }
        #region IComparer Members
        /// <summary>
        /// Rows that yield no value go first when ascending and last when descending. Two such rows
        /// compare as equal (0), and so does a row pair with one null side when no direction is
        /// set.
        /// </summary>
        int IComparer.Compare(object? object1, object? object2)
        {
            object? itemToCompare1 = null;
            object? itemToCompare2 = null;
            if (object1 != null)
                itemToCompare1 = ActualObjectToCompare(object1);
            if (object2 != null)
                itemToCompare2 = ActualObjectToCompare(object2);
            int result = 0;
            if (itemToCompare1 != null && itemToCompare2 != null)
                result = Belridor.Gulliver.UIFramework.WpfCore.Utils.UtilityFunctions.CompareObjects(itemToCompare1, itemToCompare2, cellArgs.ListSortDirection.GetValueOrDefault());
            else if (itemToCompare1 == null && itemToCompare2 != null)
            {
                if (cellArgs.ListSortDirection == ListSortDirection.Ascending)
                    result = -1;
                else if (cellArgs.ListSortDirection == ListSortDirection.Descending)
                    result = 1;
            }
            else if (itemToCompare1 != null && itemToCompare2 == null)
            {
                if (cellArgs.ListSortDirection == ListSortDirection.Ascending)
                    result = 1;
                else if (cellArgs.ListSortDirection == ListSortDirection.Descending)
                    result = -1;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Picks the value to sort by from a LinkNodeModelView or a DeviceNotInDatabaseModelView.
        /// DeviceName and SerialNumber exist only for link nodes, so not-in-database rows get null
        /// there and are placed by the null rules above. An unrecognised column gives null for
        /// every row, so all rows compare equal.
        /// </summary>
        private object? ActualObjectToCompare(object parameter)
        {
            object? compareObject = null;
            switch (this.cellArgs.ColumnIdentifier)
            {
                case "Type":
                    if (parameter is LinkNodeModelView)
                        compareObject = BelridorEnum.GetValueString((parameter as LinkNodeModelView)!.DeviceModelView.LinkDeviceType);
                    else if (parameter is DeviceNotInDatabaseModelView)
                        compareObject = (parameter as DeviceNotInDatabaseModelView)!.Type;
                    break;
                case "Description":
                    if (parameter is LinkNodeModelView)
                        compareObject = (parameter as LinkNodeModelView)!.DeviceModelView.DisplayName;
                    else if (parameter is DeviceNotInDatabaseModelView)
                        compareObject = (parameter as DeviceNotInDatabaseModelView)!.LinkNumberAndAddress;
                    break;
                case "DeviceResponseState":
                    if (parameter is LinkNodeModelView)
                        compareObject = (((parameter as LinkNodeModelView)!.DeviceModelView) as DeviceModelViewBase)?.DeviceResponseState;
                    else if (parameter is DeviceNotInDatabaseModelView)
                        compareObject = (parameter as DeviceNotInDatabaseModelView)!.DeviceResponseState;
                    break;
                // Not-in-database rows have no ballast-free state, so their plain
                // DeviceResponseState is used for this column too.
                case "DeviceResponseStateWithoutBallasts":
                    if (parameter is LinkNodeModelView)
                        compareObject = ((DeviceModelViewBase)(parameter as LinkNodeModelView)!.DeviceModelView).DeviceResponseStateWithoutBallasts;
                    else if (parameter is DeviceNotInDatabaseModelView)
                        compareObject = (parameter as DeviceNotInDatabaseModelView)!.DeviceResponseState;
                    break;
                case "DeviceName":
                    if (parameter is LinkNodeModelView)
                        compareObject = (parameter as LinkNodeModelView)!.DeviceModelView.DeviceName;
                    break;
                case "SerialNumber":
                    if (parameter is LinkNodeModelView)
                        compareObject = ((IActivatableObjectModelView)(parameter as LinkNodeModelView)!.DeviceModelView).SerialNumber;
                    break;
            }
            return compareObject;
        }
    }

    /// <summary>
    /// Exports one CSV row per processor diagnostic entry. The status filter passed in goes to the
    /// base class and is applied through ShouldExportDeviceForSelectedStatus.
    /// </summary>
    public class ProcessorDiagnosticDataExporter : DeviceDiagnosticDataCsvExporterBase
    {
        private readonly ObservableCollection<CcaccxProcessorDiagnosticData> processorDataCollection;

        public ProcessorDiagnosticDataExporter(ObservableCollection<CcaccxProcessorDiagnosticData> processorDataCollection,
            DeviceStatus selectedStatusFilters) : base(selectedStatusFilters)
        {
            this.processorDataCollection = processorDataCollection;
        }

        /// <summary>
        /// Save-dialog filter in the description|pattern form, limiting the choice to .csv files.
        /// </summary>
        public override string FileFilter => "Verify Processor Files (.csv)|*.csv";

        public override string DefaultFilename => "Verify Processor";

        /// <summary>
        /// Order matters: header information, then the column title line, then the data rows, each
        /// of which starts with its own line break.
        /// </summary>
        protected override string GetCsvData()
        {
            var csvStringBuilder = new StringBuilder();
            AppendHeaderInformation(csvStringBuilder);
            var propertyNames = GetReportColumns();
            ExportCsvUtility.AddHeadersInCSVFile(csvStringBuilder, propertyNames);
            AppendDeviceData(csvStringBuilder, propertyNames);

            return csvStringBuilder.ToString();
        }

        /// <summary>
        /// A null collection is treated as empty. Null entries are skipped, as are processors whose
        /// status the selected filter excludes.
        /// </summary>
        private void AppendDeviceData(StringBuilder csvStringBuilder, List<string> propertyNames)
        {
            foreach (var processorData in processorDataCollection ?? Enumerable.Empty<CcaccxProcessorDiagnosticData>())
            {
                if (processorData is null) continue;
                if (!ShouldExportDeviceForSelectedStatus(processorData.Processor))
                    continue;
                var devicePropertyValues = GetDevicePropertyValues(processorData, propertyNames);
                if (devicePropertyValues.Count > 0)
                {
                    // The line break goes before each row, so it ends the previous line, whether
                    // that is the title line or an earlier row.
                    csvStringBuilder.AppendLine();
                    ImportExportCsvUtility.AddCSVData(csvStringBuilder, devicePropertyValues);
                }
            }
        }

        /// <summary>
        /// One key/value pair per column, in column order, so the written values line up with the
        /// title line.
        /// </summary>
        private List<KeyValuePair<string, object>> GetDevicePropertyValues(CcaccxProcessorDiagnosticData processorData, List<string> propertyNames)
        {
            var devicePropertyValues = new List<KeyValuePair<string, object>>();
            foreach (var propertyName in propertyNames)
            {
                var value = GetPropertyValue(processorData, propertyName);
                devicePropertyValues.Add(new KeyValuePair<string, object>(propertyName, value));
            }
            return devicePropertyValues;
        }

        /// <summary>
        /// Turns one column into text. Unknown column names give an empty string, and missing link
        /// data gives "--".
        /// </summary>
        private string GetPropertyValue(CcaccxProcessorDiagnosticData processorData, string propertyName)
        {
            switch (propertyName)
            {
                case "Processor Name":
                    // A null name becomes empty, and the replacement removes every match of
                    // NonAsciiCharacterRegex from the text.
                    return NonAsciiCharacterRegex().Replace(processorData.Processor.Name ?? "", "");
                case "Location":
                    return NonAsciiCharacterRegex().Replace(GetParentArea(processorData.Processor)?.FullPathWithoutRootArea ?? "", "");
                case "CCA Devices":
                    var ccaCount = processorData.CcaDeviceCount;
                    return ccaCount.ToString();
                case "CCX Devices":
                    // The CCX value spans several lines, so it is wrapped in double quotes to stay
                    // a single CSV field.
                    return $"\"{GetCCXDevicesData(processorData)}\"";
                case "Connectivity":
                    return GetLinkStatusData(processorData?.CcxLinkNodeModelView, "Connectivity");
                case "Noise Floor":
                    return GetLinkStatusData(processorData?.CcxLinkNodeModelView, "Noise Floor");
                case "CCX Channel":
                    var link = processorData?.CcxLinkNodeModelView?.LinkAssignedTo;
                    // Only a PegasusLinkModelView carries a channel. Any other link, a missing
                    // link or a null channel gives "--".
                    if (link is PegasusLinkModelView ccxLink)
                        return ccxLink.Channel?.ToString() ?? "--";
                    else
                        return "--";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns "--" when the link node's parent cannot report diagnostics, when its run ended
        /// Unknown, Skipped or Aborted, or when it is not an IPegasusFirmwareUpgradableObject.
        /// Otherwise a missing link status or value gives the localized Unknown text. A noise floor
        /// of -90 with status Good reads "-90 (Good)".
        /// </summary>
        private static string GetLinkStatusData(LinkNodeModelView linkNodeModelView, string diagnosticType)
        {
            if (linkNodeModelView?.ActivatableParentModelView is not IFirmwareUpgradableObject firmwareUpgradableObject ||
                firmwareUpgradableObject.DeviceDiagnosticsStatus is DeviceDiagnosticsStatusEnum.Unknown or DeviceDiagnosticsStatusEnum.Skipped or DeviceDiagnosticsStatusEnum.Aborted)
                return "--";
            if (firmwareUpgradableObject is not IPegasusFirmwareUpgradableObject ccaSwitchesFirmwareUpgradableObject)
                return "--";

            string unknownString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Unknown);

            return diagnosticType switch
            {
                "Noise Floor" => ccaSwitchesFirmwareUpgradableObject.CcxLinkStatus?.NoiseFloor.HasValue == true ?
                    $"{ccaSwitchesFirmwareUpgradableObject.CcxLinkStatus.NoiseFloor} ({ccaSwitchesFirmwareUpgradableObject.CcxLinkStatus.NoiseFloorStatus})" :
                    unknownString,
                "Connectivity" => ccaSwitchesFirmwareUpgradableObject.CcxLinkStatus?.ConnectivityStatus?.ToString() ?? unknownString,
                _ => "--",
            };
        }

        /// <summary>
        /// Builds one line per signal category, localized label then count text, each line ending
        /// in a newline. With English labels this gives "Strong : 4\nModerate : 1\nWeak :
        /// 0\nOffline : 2\n". Two labels that localize to the same text would make the dictionary
        /// initializer throw ArgumentException.
        /// </summary>
        private static string GetCCXDevicesData(CcaccxProcessorDiagnosticData processorData)
        {
            Dictionary<string, string> ccxDeviceDict = new Dictionary<string, string>
            {
                { languageManager.GetString(I18NStringKey.Diagnostics_Strong), processorData.CcxStrongDeviceCountDisplayText },
                { languageManager.GetString(I18NStringKey.Diagnostics_Moderate), processorData.CcxModerateDeviceCountDisplayText },
                { languageManager.GetString(I18NStringKey.Diagnostics_Weak), processorData.CcxWeakDeviceCountDisplayText },
                { languageManager.GetString(I18NStringKey.Diagnostics_Offline), processorData.CcxOfflineDeviceCountDisplayText },
            };

            return string.Join('\n', ccxDeviceDict.Select(kv => kv.Key + " : " + kv.Value)) + "\n";
        }


        protected override string GetReportHeader() => "Processor Summary";

        /// <summary>
        /// The spread copies the constant column names into a new list on every call.
        /// </summary>
        protected override List<string> GetReportColumns() => [.. DiagnosticsConstants.GetProcessorDiagnosticsPropertyNames()];
    }
}
