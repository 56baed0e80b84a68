/*
 * Determines whether lighting devices on a processor's link are reachable and what their firmware
 * state is, and writes the results onto each device object. ReadDeviceStatus asks the processor
 * about each device in turn. ReadAllDevicesStatusAssignedOnLink first asks the processor to
 * refresh link diagnostics, then polls expanded statuses for the whole link until every device is
 * handled or the time limit passes. Both paths refresh firmware data, copy link quality where the
 * device supports it, read discovery counts for discoverable devices, and end in
 * UpdateLeapDeviceStatus, which maps the status string onto a diagnostics enum.
 * StartDevicesDiscovery separately begins a discovery session on one device before reading its
 * counts.
 */
#nullable enable
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Enums;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Belridor.Services.Core.LAPFramework.RequestResponseParameters.CCX;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// DeviceStatusDataReaderViaLeap - Refactored from LeapDeviceUpdateManager
    /// Handles device status reading and processing via LEAP protocol
    /// </summary>
    [BelridorLogging]
    public class DeviceStatusDataReaderViaLeap
    {
        /// <summary>
        /// Gap between polls and the amount added to the elapsed counter each round. With the limit
        /// below, the counter values 0, 5000, … 120000 all pass the &lt;= check, so polling makes
        /// at most 25 rounds.
        /// </summary>
        private const int FetchDeviceStatusRequestResendTimeout = 5000;
        /// <summary>
        /// Upper bound for the elapsed counter in ReadDeviceDataWithPolling. The delay runs before
        /// each poll, so the total wait can reach 25 × 5000 = 125000 before the final pass.
        /// </summary>
        private const int MaxWaitTimeForDeviceDiagnosticRefresh = 120000;
        private static ILogger<DeviceStatusDataReaderViaLeap> Log => BelridorLogging<DeviceStatusDataReaderViaLeap>.Log;

        /// <summary>
        /// Settable, so a different handler can be supplied. Only
        /// ReadAllDevicesStatusAssignedOnLink uses it, to request the diagnostics refresh.
        /// </summary>
        public ILinkRequestHandler LinkRequestHandler { get; set; } = new LinkRequestHandler();
        /// <summary>
        /// Delegate that fetches expanded statuses for one link href. Each polling round calls it,
        /// so replacing it changes what every round sees.
        /// </summary>
        public Func<ProcessorModelView, string, List<DeviceExpandedStatus>> GetDevicesExpandedStatus { get; set; } = DeviceRequestHandler.GetDeviceExpandedStatuses;

        /// <summary>
        /// Reads device status for devices on a processor via LEAP
        /// </summary>
        /// <param name="processor">The processor to read device status from</param>
        /// <param name="leapIdentifyDeviceDataCollection">Collection of device identification data</param>
        /// <param name="linkType">Link type (CCA or ClearConnect)</param>
        /// <param name="cancellationToken">Cancellation token for long-running operations</param>
        public void ReadDeviceStatus(
            ProcessorModelView processor,
            List<ILeapDeviceIdentifyData> leapIdentifyDeviceDataCollection,
            LinkType linkType,
            CancellationTokenSource cancellationToken)
        {
            Log.LogInformation(
                "Fetch Device status | class: LeapDeviceUpdateManager | method: ReadLeapDeviceDiagnosticsData started for processor: {ProcessorFullPath}", 
                processor.FullPathWithoutRootArea);

            // A null client and a disconnected client are treated alike: the processor is flagged
            // and no device is touched.
            if (processor.GetCommunicationClient()?.IsConnected != true)
            {
                processor.ProcessorResponseState = DeviceResponseStateEnum.NoResponse;
                return;
            }

            foreach (var leapDeviceIdentifyData in leapIdentifyDeviceDataCollection)
            {
                // Cancellation takes effect before the next device. Devices not yet reached keep
                // their previous diagnostics status.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                var device = leapDeviceIdentifyData.ActivatableParent;
                if (device == null) continue;

                // One blocking request per device, keyed by the device Id, using the timeout
                // chosen in GetDeviceStatus.
                var deviceStatus = GetDeviceStatus(processor, device.Id.ToString());

                // Firmware refresh and discovery reads happen only for reachable devices. Other
                // devices go straight to the status update below.
                if (deviceStatus == "Available")
                {
                    LeapDeviceUpdateManager.Instance.RefreshFirmwareVersion(device, processor);

                    // On CCA links the firmware status is not recomputed here.
                    // UpdateLeapDeviceStatus still compares firmware when the device is available.
                    if (!linkType.IsCCALink())
                    {
                        LeapDeviceUpdateManager.Instance.UpdateDeviceFirmwareStatus(device);
                    }

                    ReadDiscoveryInformation(processor, cancellationToken, leapDeviceIdentifyData);
                }

                // Runs for every entry that has a parent. Unreachable devices therefore become
                // NotResponding or Unknown according to the returned string.
                UpdateLeapDeviceStatus(device, deviceStatus);
            }
        }

        /// <summary>
        /// Starts device discovery for a discoverable device (SmartLamp)
        /// </summary>
        public void StartDevicesDiscovery(
            ProcessorModelView processor,
            IDiscoverableLinkDeviceIdentifyData discoverableLinkDeviceData)
        {
            // Same connectivity gate as the other entry points. Here the skip is also logged.
            if (processor.GetCommunicationClient()?.IsConnected != true)
            {
                Log.LogInformation(
                    "Class: {ClassName} | method:{MethodName} processor: {ProcessorFullPath} is not responding", 
                    nameof(LeapDeviceUpdateManager), 
                    nameof(StartDevicesDiscovery),
                    processor.FullPathWithoutRootArea);
                processor.ProcessorResponseState = DeviceResponseStateEnum.NoResponse;
                return;
            }

            var device = discoverableLinkDeviceData.ActivatableParent;
            if (device == null) return;

            var deviceStatus = GetDeviceStatus(processor, device.Id.ToString());
            if (deviceStatus != "Available")
            {
                Log.LogInformation(
                    "Class: {ClassName} | method:{MethodName} device is not available", 
                    nameof(LeapDeviceUpdateManager), 
                    nameof(StartDevicesDiscovery));
                // Reachability is checked before any discovery request, so an unavailable device
                // only gets this error code.
                discoverableLinkDeviceData.ErrorCode = X96DiagnosticError.DeviceNotReachable;
                return;
            }

            Log.LogInformation(
                "Initiate discovery For leap devices | class: {ClassName} | method:{MethodName} started for processor: {ProcessorFullPath}", 
                nameof(LeapDeviceUpdateManager), 
                nameof(StartDevicesDiscovery),
                processor.FullPathWithoutRootArea);

            var smartLampDiscoveryRequestHandler = new SmartLampDiscoveryRequestHandler();
            var (linkHref, linkHrefReadingError) = smartLampDiscoveryRequestHandler.GetLinkHref(processor, device);
            // ErrorCode is overwritten after every step with whatever that step returned. It
            // therefore ends up holding the result of the last step attempted.
            discoverableLinkDeviceData.ErrorCode = linkHrefReadingError;

            // Without the link href no discovery session can be started, and the error from
            // reading it stays in ErrorCode.
            if (string.IsNullOrEmpty(linkHref))
            {
                return;
            }

            var (discoverySessionHref, discoveryStartingError) = smartLampDiscoveryRequestHandler.StartDiscovery(processor, linkHref);
            discoverableLinkDeviceData.ErrorCode = discoveryStartingError;

            if (string.IsNullOrEmpty(discoverySessionHref))
            {
                return;
            }
            
            Log.LogInformation("Received discovery href: {DiscoverySessionHref}", discoverySessionHref);

            var discoveryStatusError = smartLampDiscoveryRequestHandler.SubscribeToX96DiscoveryStatus(processor, discoverySessionHref);
            discoverableLinkDeviceData.ErrorCode = discoveryStatusError;

            // Counts are read only when the subscription reported no error. The new
            // CancellationTokenSource is never cancelled here, so that read always proceeds.
            if (discoveryStatusError == null)
            {
                UpdateLightsDiscoveryInformation(processor, linkHref, discoverableLinkDeviceData, new CancellationTokenSource());
            }
        }

        /// <summary>
        /// Reads device status for all devices assigned to a link node
        /// </summary>
        public void ReadAllDevicesStatusAssignedOnLink(
            List<ILeapDeviceIdentifyData> leapIdentifyDeviceDataCollection,
            LinkNodeModelView linkNodeModelView,
            CancellationTokenSource cancellationToken,
            IWorkSequencer workSequencer)
        {
            var processor = linkNodeModelView.ControllingProcessor;
            // Without a controlling processor there is nothing to query, so the method returns
            // before logging anything.
            if (processor is null) return;

            string className = nameof(DeviceStatusDataReaderViaLeap);
            string operationName = nameof(ReadAllDevicesStatusAssignedOnLink);

            Log.LogInformation(
                "{ClassName} | {OperationName} started for processor: {ProcessorFullPath} IP: {IPAddress} " +
                "linkNodeName: {LinkNodeName} linkNode: {LinkNodeId}",
                className, operationName, processor.FullPathWithoutRootArea, processor.IPAddress, linkNodeModelView.Name, linkNodeModelView.Id);

            if (processor.GetCommunicationClient()?.IsConnected != true)
            {
                processor.ProcessorResponseState = DeviceResponseStateEnum.NoResponse;
                Log.LogInformation(
                    "{ClassName} | Processor: {ProcessorFullPath} IP: {IPAddress} is not responding",
                    className, processor.FullPathWithoutRootArea, processor.IPAddress);
                return;
            }
            // The href is built from the Id of the link the node is assigned to.
            // ReadDeviceDataWithPolling builds the same form for its fetches.
            var linkNodeHref = $"/link/{linkNodeModelView.LinkAssignedTo.Id}";
            var refreshRequestStatus = LinkRequestHandler.RefreshLinkDiagnostics(processor, linkNodeHref);

            // Only the exact reply "102 Processing" counts as an accepted refresh. Any other reply
            // ends the read with no device changed.
            if (refreshRequestStatus != "102 Processing")
            {
                Log.LogInformation("{OperationName} | failed due to status {RefreshRequestStatus}", operationName, refreshRequestStatus);
                return;
            }

            // Cancellation is checked once here, after the refresh request and before polling
            // starts.
            if (cancellationToken.IsCancellationRequested)
            {
                Log.LogInformation("{OperationName} | Operation cancelled during wait period", operationName);
                return;
            }

            ReadDeviceDataWithPolling(leapIdentifyDeviceDataCollection, linkNodeModelView, cancellationToken, workSequencer);
        }

        /// <summary>
        /// Gets device status by sending request
        /// </summary>
        public static string GetDeviceStatus(ProcessorModelView processor, string deviceId)
        {
            var deviceDiagnosticsRequestHandler = new DeviceRequestHandler();
            string deviceStatus = string.Empty;

            // Test mode replaces the fixed 20000 timeout with DeviceRequestHandler's test timeout.
            // Both paths return the status string unchanged.
            if (UtilityFunctions.IsInTestMode)
            {
                deviceStatus = deviceDiagnosticsRequestHandler.ReadDeviceStatus(deviceId, processor, DeviceRequestHandler.DeviceTestCommandTimeOut);
            }
            else
            {
                deviceStatus = deviceDiagnosticsRequestHandler.ReadDeviceStatus(deviceId, processor, 20000);
            }

            return deviceStatus;
        }

        /// <summary>
        /// Acts only on identify data that implements the discoverable interface. It reads counts
        /// from the processor without starting a new discovery session.
        /// </summary>
        private static void ReadDiscoveryInformation(ProcessorModelView processor, CancellationTokenSource cancellationToken, ILeapDeviceIdentifyData leapDeviceIdentifyData)
        {
            if (leapDeviceIdentifyData is IDiscoverableLinkDeviceIdentifyData discoverableLinkDeviceIdentifyData)
            {
                var device = leapDeviceIdentifyData.ActivatableParent;
                if (device != null)
                {
                    var smartLampDiscoveryRequestHandler = new SmartLampDiscoveryRequestHandler();
                    var (linkHref, linkHrefReadingError) = smartLampDiscoveryRequestHandler.GetLinkHref(processor, device);
                    // The href-reading error is recorded even when an href is returned. A later
                    // count read overwrites it.
                    discoverableLinkDeviceIdentifyData.ErrorCode = linkHrefReadingError;

                    if (!string.IsNullOrEmpty(linkHref))
                    {
                        UpdateLightsDiscoveryInformation(processor, linkHref, discoverableLinkDeviceIdentifyData, cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Makes one pass that matches each device to its expanded status by serial number. Serials
        /// already in processedDevices are skipped, so a device is updated at most once across all
        /// rounds. Each updated serial is added to the set.
        /// </summary>
        private static void ProcessDevices(
            List<ILeapDeviceIdentifyData> allDevices,
            LinkNodeModelView linkNodeModelView,
            CancellationTokenSource cancellationToken,
            HashSet<uint> processedDevices,
            List<DeviceExpandedStatus> deviceExpandedStatuses,
            bool processOnlyAvailableDevices = true)
        {
            foreach (var leapDeviceIdentifyData in allDevices)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                var device = leapDeviceIdentifyData.ActivatableParent;
                if (device is null || processedDevices.Contains(device.SerialNumber)) continue;

                // Find returns null when the processor sent no entry for this serial. The default
                // pass then skips the device, because its availability is null.
                var deviceExpandedStatus = deviceExpandedStatuses.Find(des => des?.Device?.SerialNumber == device.SerialNumber);
                var deviceStatus = deviceExpandedStatus?.DeviceStatus?.Availability;

                // With processOnlyAvailableDevices false, every remaining device is updated,
                // including those without an entry. For those, UpdateStatus only sets the
                // diagnostics status, and a null status becomes NotResponding.
                if (processOnlyAvailableDevices && deviceStatus != DeviceStatusResult.Available) continue;

                // ControllingProcessor was checked for null by ReadAllDevicesStatusAssignedOnLink
                // before polling began.
                UpdateStatus(linkNodeModelView, cancellationToken, linkNodeModelView.ControllingProcessor!, leapDeviceIdentifyData, device, deviceExpandedStatus, deviceStatus);
                processedDevices.Add(device.SerialNumber);
            }
        }

        /// <summary>
        /// Repeats delay, fetch and available-only pass until all devices are processed or the
        /// elapsed limit is passed. A final pass then covers the rest. processedDevices carries
        /// state across rounds.
        /// </summary>
        private void ReadDeviceDataWithPolling(
            List<ILeapDeviceIdentifyData> leapIdentifyDeviceDataCollection,
            LinkNodeModelView linkNodeModelView,
            CancellationTokenSource cancellationToken,
            IWorkSequencer workSequencer)
        {
            var processedDevices = new HashSet<uint>();
            int elapsedTime = 0;

            var linkNodeHref = $"/link/{linkNodeModelView.LinkAssignedTo.Id}";
            var deviceExpandedStatuses = new List<DeviceExpandedStatus>();

            while (elapsedTime <= MaxWaitTimeForDeviceDiagnosticRefresh)
            {
                // The delay comes before each fetch, giving the processor time after the refresh
                // request. Wait() blocks the calling thread for its length.
                workSequencer.Delay(FetchDeviceStatusRequestResendTimeout).Wait();

                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                // Each round replaces the list, so the final pass works from the most recent
                // fetch.
                deviceExpandedStatuses = GetDevicesExpandedStatus(linkNodeModelView.ControllingProcessor!, linkNodeHref);
                ProcessDevices(leapIdentifyDeviceDataCollection, linkNodeModelView, cancellationToken, processedDevices, deviceExpandedStatuses);

                // The set holds serial numbers, so this exit needs every entry to have a parent
                // with a distinct serial. Example: ten devices whose serials are all recorded
                // after the third fetch stop the loop there, before elapsed is incremented.
                if (processedDevices.Count == leapIdentifyDeviceDataCollection.Count)
                {
                    break;
                }

                elapsedTime += FetchDeviceStatusRequestResendTimeout;
            }

            // The final pass gives a diagnostics status to devices never reported as available
            // within the limit, using the last fetched statuses.
            ProcessDevices(leapIdentifyDeviceDataCollection, linkNodeModelView, cancellationToken, processedDevices, deviceExpandedStatuses, false);

            if (processedDevices.Count == leapIdentifyDeviceDataCollection.Count)
            {
                Log.LogInformation(
                    "DeviceStatusDataReaderViaLeap : ReadDeviceDataWithPolling | All the devices are processed for processor {ProcessorId} {ProcessorName}", 
                    linkNodeModelView.ControllingProcessor!.Id, 
                    linkNodeModelView.ControllingProcessor.Name);
            }
            else
            {
                // The pending count is the number of entries never added to the set, which
                // includes entries skipped for a missing parent.
                Log.LogInformation(
                    "DeviceStatusDataReaderViaLeap : ReadDeviceDataWithPolling | Not all devices were processed. Number of pending devices after timeout: {PendingDeviceCount} for processor {ProcessorId} {ProcessorName}",
                    leapIdentifyDeviceDataCollection.Count - processedDevices.Count, 
                    linkNodeModelView.ControllingProcessor!.Id, 
                    linkNodeModelView.ControllingProcessor.Name);
            }
        }

        private static void UpdateStatus(
            LinkNodeModelView linkNodeModelView,
            CancellationTokenSource cancellationToken,
            ProcessorModelView processor,
            ILeapDeviceIdentifyData leapDeviceIdentifyData,
            IFirmwareUpgradableObject device,
            DeviceExpandedStatus? deviceExpandedStatus,
            string? deviceStatus)
        {
            // Without an expanded status only the status string is applied, and firmware data is
            // left unchanged.
            if (deviceExpandedStatus is not null)
            {
                var deviceDefinition = deviceExpandedStatus.Device;

                // Link quality is copied only for objects implementing the Pegasus interface.
                if (device is IPegasusFirmwareUpgradableObject pegasusFirmwareUpgradableObject)
                {
                    SetDeviceLinkCCXStatus(pegasusFirmwareUpgradableObject, deviceExpandedStatus);
                }

                // The firmware image, possibly null, is set first. UpdateDeviceFirmwareStatus and
                // UpdateLeapDeviceStatus both run after it, and the latter checks FirmwareContent.
                LeapDeviceUpdateManager.SetDeviceFirmwareContent(device, deviceDefinition?.FirmwareImage);
                LeapDeviceUpdateManager.Instance.UpdateDeviceDefinition(device, processor, deviceDefinition);

                if (!linkNodeModelView.LinkType.IsCCALink())
                {
                    LeapDeviceUpdateManager.Instance.UpdateDeviceFirmwareStatus(device);
                }

                ReadDiscoveryInformation(processor, cancellationToken, leapDeviceIdentifyData);
            }

            UpdateLeapDeviceStatus(device, deviceStatus);
        }

        private static void SetDeviceLinkCCXStatus(IPegasusFirmwareUpgradableObject leapDeviceIdentifyData, DeviceExpandedStatus deviceExpandedStatus)
        {
            var linkNodeStatuses = deviceExpandedStatus.LinkNodeStatuses;
            // Only the first link node status is used. When the list is null or empty, the device
            // keeps its previous CcxLinkStatus.
            if (linkNodeStatuses != null && linkNodeStatuses.Any())
            {
                LinkNodeStatus? linkNodeStatus = linkNodeStatuses.First();
                var clearConnectTypeXLinkNodeStatus = linkNodeStatus?.ClearConnectTypeXLinkNodeStatus;

                if (clearConnectTypeXLinkNodeStatus is not null)
                {
                    // A new object replaces the old one. CcxStrength is taken from
                    // CombinedDeviceStatus.
                    leapDeviceIdentifyData.CcxLinkStatus = new CcxLinkStatus
                    {
                        NoiseFloor = clearConnectTypeXLinkNodeStatus.NoiseFloor,
                        NoiseFloorStatus = clearConnectTypeXLinkNodeStatus.NoiseFloorStatus,
                        ReturnPathStatus = clearConnectTypeXLinkNodeStatus.ReturnPathStatus,
                        ConnectivityStatus = clearConnectTypeXLinkNodeStatus.ConnectivityStatus,
                        CcxStrength = clearConnectTypeXLinkNodeStatus.CombinedDeviceStatus
                    };
                }
            }
        }

        private static void UpdateLightsDiscoveryInformation(
            ProcessorModelView processor, 
            string linkHref,
            IDiscoverableLinkDeviceIdentifyData discoverableLinkDeviceIdentifyData, CancellationTokenSource cancellationToken)
        {
            // When cancelled, ErrorCode and the counts are left untouched.
            if (!cancellationToken.IsCancellationRequested)
            {
                var smartLamp = discoverableLinkDeviceIdentifyData.ActivatableParent;
                
                Log.LogInformation(
                    "UpdateLightsDiscoveryInformation class: LeapDeviceUpdateManager | method: UpdateLightsDiscoveryInformation started for SmartLamp: {DeviceFullPath}", 
                    smartLamp?.FullPathWithoutRootArea);

                var smartLampDiscoveryRequestHandler = new SmartLampDiscoveryRequestHandler();
                var (deviceCountInfo, readingError) = smartLampDiscoveryRequestHandler.ReadDiscoveryInformation(
                    processor, 
                    linkHref);

                discoverableLinkDeviceIdentifyData.ErrorCode = readingError;
                // The counts become null when no count info came back, replacing any earlier
                // values.
                discoverableLinkDeviceIdentifyData.DiscoveredLightsCount = deviceCountInfo?.Found;
                discoverableLinkDeviceIdentifyData.CommunicatingLightsCount = deviceCountInfo?.Onboarded;
            }
        }

        private static void UpdateLeapDeviceStatus(IFirmwareUpgradableObject device, string? deviceStatus)
        {
            // Maps "Unavailable", null or whitespace to NotResponding, and "Unknown" to Unknown.
            // Any other string that is not "Available" leaves the current status unchanged.
            if (deviceStatus == "Unavailable" || string.IsNullOrWhiteSpace(deviceStatus))
            {
                device.DeviceDiagnosticsStatus = DeviceDiagnosticsStatusEnum.NotResponding;
            }
            else if(deviceStatus == "Unknown")
            {
                device.DeviceDiagnosticsStatus = DeviceDiagnosticsStatusEnum.Unknown;
            }
            else if (deviceStatus == "Available")
            {
                // An available device with no firmware content becomes FirmwareUpToDate without
                // the upgrade check being run.
                if (device.FirmwareContent != null && CcxDeviceFirmwareInfoHelper.IsFirmwareUpgradeNeeded(device))
                {
                    device.DeviceDiagnosticsStatus = DeviceDiagnosticsStatusEnum.FirmwareUpdateRequired;
                }
                else
                {
                    device.DeviceDiagnosticsStatus = DeviceDiagnosticsStatusEnum.FirmwareUpToDate;
                }
            }
        }
    }
}
