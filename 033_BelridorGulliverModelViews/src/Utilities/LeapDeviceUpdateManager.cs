/*
 * Drives firmware upgrades of devices grouped by the processor that owns their link, keeping one
 * LeapDeviceUpdater per processor in a shared list that lasts for one run. UpgradeDevices and
 * ReSyncDeviceUpgrade fill that list, run upload and then install for every processor in parallel,
 * and clear the list in a finally block, so the two must not overlap. Changes reported by the
 * updaters feed the overall priority and remaining-time figures, which are republished through
 * PropertyChanged for binding. Separately, definition and firmware-version reads fill two
 * serial-number maps that act as a cache until ResetProperties clears them. Upload time is
 * estimated from the loaded firmware package manifest.
 */
namespace Belridor.Gulliver.ModelViews.Utilities;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.FirmwareUpgrade;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Timer = System.Timers.Timer;

/// <summary>
/// Leap Device Update Manager
/// </summary>
[BelridorLogging]
public class LeapDeviceUpdateManager : Singleton<LeapDeviceUpdateManager>, INotifyPropertyChanged
{
    /// <summary>
    /// Gets connection retry limit
    /// </summary>
    public const int ConnectionRetryLimit = 3;

    // default upgrade time is set as 2 minutes
    private const int DefaultBootUpgradeTimeInSeconds = 120;

    // default upgrade time is set as 3 seconds
    private const int DefaultAppUpgradeTimeInSeconds = 3;

    // 3 seconds is the time taken to send the upload command, that needs to be added to the full estimated time
    private const int UploadCommandBufferTimeInSeconds = 3;
    /// <summary>
    /// Passed unchanged as the timeout argument of both firmware image definition reads, the one
    /// through the LEAP client and the one through the request handler.
    /// </summary>
    private const int FirmwareImageRequestTimeout = 120000;

    /// <summary>
    /// Time to wait after processor reset, before attempting reconnection.
    /// </summary>
    internal const int TimeToWaitBeforeReconnectionInMilliseconds = 5000;

    /// <summary>
    /// Cache keyed by the device definition href read from the processor; a serial number found
    /// among its values means that device's definition was already read, so the
    /// UpdateDeviceDefinition overloads skip the request.
    /// </summary>
    private readonly Dictionary<string, uint> deviceHrefToSerialNumberMap = [];
    /// <summary>
    /// Filled only by the public UpdateDeviceDefinition overload with the first owned link href, or
    /// null when the definition owns no links; that overload rereads a device until both maps hold
    /// it.
    /// </summary>
    private readonly Dictionary<uint, string> deviceSerialNumberToLinkHrefMap = [];
    /// <summary>
    /// One updater per processor for the current run; UpgradeDevices and ReSyncDeviceUpgrade fill
    /// it and always clear it in their finally blocks, and the timer and property handlers read it
    /// while the run lasts.
    /// </summary>
    private readonly List<LeapDeviceUpdater> pegasusDeviceUpdaters = [];
    private double estimatedTimeRemainingInSeconds;
    /// <summary>
    /// System.Timers.Timer takes milliseconds, so during upload the remaining-time figure is
    /// recomputed every 30 seconds in addition to any recalculation driven by updaters.
    /// </summary>
    private const double estimatedTimeRefreshTimerInterval = 30000;
    /// <summary>
    /// Firmware image content whose Type equals this value is taken as the device's own firmware
    /// content; every other content entry is treated as external firmware.
    /// </summary>
    private const string DefaultLocationName = "CCX";
    private DeviceFirmwareUpgradeState deviceFirmwareUpgradeState;
    private int devicesProcessedForFirmwareRead;
    /// <summary>
    /// Created anew for each upload phase and disposed when that phase ends; it does not run during
    /// install.
    /// </summary>
    private Timer estimatedTimeRefreshTimer;
    /// <summary>
    /// Derived from the updaters' categories in PegasusDeviceUpdater_PropertyChanged, and selects
    /// which updaters RecalculateEstimatedTimeRemaining takes the maximum over.
    /// </summary>
    private DeviceUpgradeCategory upgradePriority;
    /// <summary>
    /// Set from outside; UpgradeDevices sends cancel requests to the processors only when this is
    /// true and the UI token is also cancelled, so a cancelled token alone just stops the run
    /// locally.
    /// </summary>
    private bool isCancellationRequested;

    /// <summary>
    /// Syncs all properties with value changed
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Read on every access from the shared logging helper rather than kept in a field.
    /// </summary>
    private static ILogger<LeapDeviceUpdateManager> Log => BelridorLogging<LeapDeviceUpdateManager>.Log;

    /// <summary>
    /// Private, so code outside this class cannot create a second manager with its own maps and
    /// updater list.
    /// </summary>
    private LeapDeviceUpdateManager()
    {
    }

    /// <summary>
    /// Gets or sets State of Device Firmware Upgrade
    /// </summary>
    public DeviceFirmwareUpgradeState DeviceFirmwareUpgradeState
    {
        get => this.deviceFirmwareUpgradeState;
        set
        {
            // The event is raised only on a real change, so the repeated UpgradeComplete writes
            // from the finally blocks notify listeners at most once per change.
            if (this.deviceFirmwareUpgradeState != value)
            {
                this.deviceFirmwareUpgradeState = value;
                this.NotifyPropertyChanged(nameof(this.DeviceFirmwareUpgradeState));
            }
        }
    }

    /// <summary>
    /// Gets map, storing detail of link node IDs for the device whose Serial number is provided
    /// </summary>
    public Dictionary<uint, string> DeviceSerialNumberToLinkHrefMap => this.deviceSerialNumberToLinkHrefMap;

    /// <summary>
    /// Gets map, storing detail of serial numbers for the device whose href is provided
    /// </summary>
    public Dictionary<string, uint> DeviceHrefToSerialNumberMap => this.deviceHrefToSerialNumberMap;

    /// <summary>
    /// Gets or sets Estimated time remaining to complete upgrade in seconds
    /// </summary>
    public double EstimatedTimeRemainingInSeconds
    {
        get => this.estimatedTimeRemainingInSeconds;
        set
        {
            // Exact double comparison: any recalculation that yields a different maximum, however
            // small the difference, notifies listeners.
            if (this.estimatedTimeRemainingInSeconds != value)
            {
                this.estimatedTimeRemainingInSeconds = value;
                this.NotifyPropertyChanged(nameof(this.EstimatedTimeRemainingInSeconds));
            }
        }
    }

    /// <summary>
    /// Gets or sets number of devices whose firmware read event is raised
    /// </summary>
    public int DevicesProcessedForFirmwareRead
    {
        get => this.devicesProcessedForFirmwareRead;
        set
        {
            // Incremented once per device by the private RefreshFirmwareVersion loop, including
            // devices whose read failed with a non-socket error, because that error is swallowed
            // before the increment.
            if (this.devicesProcessedForFirmwareRead != value)
            {
                this.devicesProcessedForFirmwareRead = value;
                this.NotifyPropertyChanged(nameof(this.DevicesProcessedForFirmwareRead));
            }
        }
    }

    /// <summary>
    /// Gets or sets Device Firmware upgrade state
    /// </summary>
    public DeviceUpgradeCategory UpgradePriority
    {
        get => this.upgradePriority;
        set
        {
            // Recomputed from all updaters whenever a category changes; ResetProperties returns it
            // to None.
            if (this.upgradePriority != value)
            {
                this.upgradePriority = value;
                this.NotifyPropertyChanged(nameof(this.UpgradePriority));
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether device firmware upgrade cancellation is requested or not
    /// </summary>
    public bool IsCancellationRequested
    {
        get => this.isCancellationRequested;
        set
        {
            if (this.isCancellationRequested != value)
            {
                this.isCancellationRequested = value;
                this.NotifyPropertyChanged(nameof(this.IsCancellationRequested));
            }
        }
    }

    /// <summary>
    /// Gets the CCX firmware info provider.
    /// </summary>
    public ICcxFirmwareInfoProvider CCXFirmwareInfoProvider => UnityContainerRegistration.ResolveCcxFirmwareInfoProvider();

    /// <summary>
    /// Upload/Send Firmware file to devices
    /// </summary>
    /// <param name="devicesToUpgrade">Devices to be upgraded</param>
    /// <param name="cancellationTokenSourceUI">Cancellation Token</param>
    public void UpgradeDevices(IEnumerable<IPegasusFirmwareUpgradableObject> devicesToUpgrade, CancellationTokenSource cancellationTokenSourceUI)
    {
        Log.LogInformation("Leap device Firmware Upgrade | class: LeapDeviceUpdateManager | method: UpgradeDevices started");

        // Optional diagnostic snapshot, controlled by configuration, taken before the upgrade
        // starts.
        if (GulliverConfiguration.Instance.LogCPUAndMemoryUsage)
        {
            CPUAndMemoryUtilizationLogger.Instance.LogCPUAndMemoryUsage();
        }

        // Devices whose link chain up to a processor is incomplete are dropped here and get no
        // updater.
        var devicesByProcessor = this.GetDevicesGroupedByProcessor(devicesToUpgrade);

        foreach (var deviceGroup in devicesByProcessor)
        {
            // One updater per processor group; each is subscribed to PropertyChanged so that
            // category and remaining-time changes during this run update the manager's figures.
            var deviceUpdater = new LeapDeviceUpdater(deviceGroup.Key, deviceGroup);
            // Marked Normal so RecalculateEstimatedTimeRemaining counts it in the non-background
            // maximum.
            deviceUpdater.PegasusDeviceUpgradeCategory = DeviceUpgradeCategory.Normal;
            deviceUpdater.PropertyChanged += this.PegasusDeviceUpdater_PropertyChanged;
            this.pegasusDeviceUpdaters.Add(deviceUpdater);
        }

        try
        {
            // Blocks until every processor's upload has ended or failed; a failure on one
            // processor is logged and does not stop the others.
            this.UploadFirmwareFileToDevices(cancellationTokenSourceUI);

            // Install runs only if the UI token was never cancelled during upload; cancelling
            // mid-upload skips install and, when IsCancellationRequested is also true, sends a
            // cancel request to each processor.
            if (!cancellationTokenSourceUI.IsCancellationRequested)
            {
                this.InstallFirmwareInDevices(cancellationTokenSourceUI);
            }
            else if (this.IsCancellationRequested)
            {
                this.SendCancelFirmwareUpgradeRequest();
            }
        }
        catch (OperationCanceledException ex)
        {
            Log.LogError(ex, "LeapDeviceUpdateManager: UpgradeDevices operation Cancelled");
        }
        finally
        {
            // Set on every exit, including cancellation, and the updater list is emptied so the
            // next UpgradeDevices or ReSyncDeviceUpgrade starts with no updaters.
            this.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.UpgradeComplete;
            this.pegasusDeviceUpdaters.Clear();
        }

        Log.LogInformation("Leap device Firmware Upgrade | class: LeapDeviceUpdateManager | method: UpgradeDevices ended");
    }

    /// <summary>
    /// Sends every processor's cancel request concurrently and returns once all have been sent.
    /// </summary>
    private void SendCancelFirmwareUpgradeRequest()
    {
        Parallel.ForEach(this.pegasusDeviceUpdaters, deviceUpdater =>
        {
            deviceUpdater.SendCancelFirmwareUpgradeRequest();
        });
    }

    /// <summary>
    /// Resync Device upgrade state when UI is launched after going to BG mode
    /// </summary>
    /// <param name="pegasusProcessors">Pegasus processors</param>
    /// <param name="cancellationTokenSourceUI">Cancellation Token</param>
    public void ReSyncDeviceUpgrade(IEnumerable<ProcessorModelView> pegasusProcessors, CancellationTokenSource cancellationTokenSourceUI)
    {
        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: ReSyncDeviceUpgrade started");

        // Only activated processors get an updater, built from all of their assigned activated
        // devices rather than from a subset chosen by the caller.
        foreach (var processor in pegasusProcessors.Where(proc => proc.IsActivated))
        {
            var deviceUpdater = new LeapDeviceUpdater(processor, processor.GetAssignedActivatedPegasusDevices());
            // Subscribed so that category and remaining-time changes reported during the resync
            // update UpgradePriority, the background wait handles and
            // EstimatedTimeRemainingInSeconds.
            deviceUpdater.PropertyChanged += this.PegasusDeviceUpdater_PropertyChanged;
            this.pegasusDeviceUpdaters.Add(deviceUpdater);
        }

        try
        {
            // Each updater resumes its own upload state; ReSyncDeviceUpload logs and swallows
            // exceptions, so one unreachable processor does not stop the rest.
            Parallel.ForEach(this.pegasusDeviceUpdaters, pegasusDeviceUpdater =>
            {
                this.ReSyncDeviceUpload(pegasusDeviceUpdater, cancellationTokenSourceUI);
            });

            // Install resumes only for updaters whose upload finished and that run at Normal
            // priority; Background updaters and unfinished uploads are left as they are.
            var normalUpgradeDevices = this.pegasusDeviceUpdaters.Where(p => p.PegasusDeviceUpdaterState == PegasusDeviceUpdaterState.UploadComplete && p.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Normal));
            if (normalUpgradeDevices.Any())
            {
                this.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.InstallingFirmware;
                Parallel.ForEach(normalUpgradeDevices, pegasusDeviceUpdater =>
                {
                    this.ReSyncDeviceInstall(pegasusDeviceUpdater, cancellationTokenSourceUI);
                });
            }
        }
        catch (OperationCanceledException ex)
        {
            Log.LogError(ex, "LeapDeviceUpdateManager: ReSyncDeviceUpgrade operation canceled");
        }
        finally
        {
            // Only an in-progress upload or install state is turned into UpgradeComplete; any
            // other state found after the resync is kept.
            if (this.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.UploadingFirmware || this.DeviceFirmwareUpgradeState == DeviceFirmwareUpgradeState.InstallingFirmware)
            {
                this.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.UpgradeComplete;
            }

            this.pegasusDeviceUpdaters.Clear();
        }

        Log.LogInformation("Leap Firmware Upgrade | class: PegasusDeviceUpdateManager | method: ReSyncDeviceUpgrade ended");
    }

    /// <summary>
    /// Refresh firmware information of the devices connected to processor mentioned
    /// </summary>
    /// <param name="processorModelView">The processorModelView to refresh the list if needed.</param>
    /// <param name="devicesNeedToBeRefreshed">The list of devices belonging to the processor that needs firmware information to be refreshed</param>
    /// <param name="retryAttemptsRemaining">Number of times to retry.</param>
    /// <param name="cancellationTokenSource">To cancel all tasks</param>
    public void RefreshDeviceFirmwarePackageAndFirmwareVersion(
        ProcessorModelView processorModelView,
        List<IPegasusFirmwareUpgradableObject> devicesNeedToBeRefreshed,
        int retryAttemptsRemaining,
        CancellationTokenSource cancellationTokenSource)
    {
        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: RefreshDeviceFirmwarePackageAndFirmwareVersion started for processor: {ProcessorPath} with retry attempts remaining: {RetryAttemptsRemaining}", processorModelView.FullPathWithoutRootArea, retryAttemptsRemaining);

        // Nothing is attempted and no retry is scheduled when cancellation was requested, when the
        // processor is not activated, or when it is already marked disconnected.
        if (!cancellationTokenSource.IsCancellationRequested && processorModelView.IsActivated && processorModelView.ProcessorResponseState != DeviceResponseStateEnum.DeviceDisConnected)
        {
            var retryConnection = false;

            try
            {
                // The connection is disposed at the end of the try block, before any retry in the
                // finally block opens a new one.
                using var leapClient = processorModelView.CreateLeapConnection(cancellationTokenSource.Token);
                Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: RefreshDeviceFirmwarePackageAndFirmwareVersion leap connection status: {IsConnected} for processor: {ProcessorPath}", leapClient.IsConnected, processorModelView.FullPathWithoutRootArea);

                if (leapClient.IsConnected)
                {
                    cancellationTokenSource.Token.ThrowIfCancellationRequested();

                    // Marking the processor as responding here clears an earlier failure state
                    // once a connection succeeds.
                    processorModelView.ProcessorResponseState = DeviceResponseStateEnum.Received;

                    processorModelView.RefreshProcessorFirmwareStatus(leapClient);
                    // Each device is removed from devicesNeedToBeRefreshed as it is read, so a
                    // retry after a socket error only revisits devices not yet done.
                    this.RefreshFirmwareVersion(leapClient, devicesNeedToBeRefreshed, cancellationTokenSource.Token);
                }
                else
                {
                    // Example with the retry limit of 3: attempts run with 3, 2, 1 and 0
                    // remaining, and only a failed connection at 0 marks the processor
                    // DeviceDisConnected.
                    if (retryAttemptsRemaining > 0)
                    {
                        retryConnection = true;
                    }
                    else
                    {
                        processorModelView.ProcessorResponseState = DeviceResponseStateEnum.DeviceDisConnected;
                    }
                }
            }
            catch (SocketException socketEx)
            {
                // A socket error retries while attempts remain, but unlike a failed connect it
                // does not mark the processor disconnected once none are left.
                retryConnection = retryAttemptsRemaining > 0;
                Log.LogError(socketEx, "LeapDeviceUpdateManager error for Processor: {IPAddress}", processorModelView.IPAddress);
            }
            catch (OperationCanceledException)
            {
                // User cancelled operation
            }
            catch (Exception ex)
            {
                // Any other error is logged and ends this attempt without a retry.
                Log.LogError(ex, "LeapDeviceUpdateManager error for Processor: {IPAddress}", processorModelView.IPAddress);
            }
            finally
            {
                if (retryConnection)
                {
                    Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: RefreshDeviceFirmwarePackageAndFirmwareVersion retrying connection for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
                    // Waits 5 seconds after a failure and then recurses with one fewer attempt;
                    // the recursion is synchronous, so the outer call returns only after the last
                    // attempt.
                    cancellationTokenSource.Token.WaitHandle.WaitOne(TimeToWaitBeforeReconnectionInMilliseconds);
                    this.RefreshDeviceFirmwarePackageAndFirmwareVersion(processorModelView, devicesNeedToBeRefreshed, --retryAttemptsRemaining, cancellationTokenSource);
                }
            }
        }

        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: RefreshDeviceFirmwarePackageAndFirmwareVersion ended for processor: {ProcessorPath}", processorModelView.FullPathWithoutRootArea);
    }

    /// <summary>
    /// Get Estimated Time to Upload Firmware file to devices
    /// </summary>
    /// <param name="devices">Devices to be upgraded</param>
    /// <returns>Seconds needed for upgrade</returns>
    public int GetEstimatedTimeForUpload(IEnumerable<IPegasusFirmwareUpgradableObject> devices)
    {
        var timesForUpload = new List<int>();

        if (devices.Any())
        {
            var devicesByProcessor = this.GetDevicesGroupedByProcessor(devices);

            foreach (var deviceGroup in devicesByProcessor)
            {
                // Each processor's figure is the sum of its devices' times; example: processor A
                // with devices needing 3 s and 123 s totals 126, processor B with one 120 s device
                // totals 120, and the result is 126.
                timesForUpload.Add(this.GetEstimateTimeForuploadForProc(deviceGroup));
            }
        }

        // Empty input, or input in which no device reaches a processor, gives 0 rather than the
        // 3-second buffer that each device would add.
        if (!timesForUpload.Any())
        {
            return 0;
        }

        // Since upload occurs concurrently, consider the max of the estimated times.
        return timesForUpload.Max();
    }

    /// <summary>
    /// A device is grouped only when its link node, the assigned link, that link's owner node and
    /// the owner's parent view are all present; the parent view is the grouping key.
    /// </summary>
    private IEnumerable<IGrouping<ProcessorModelView, IPegasusFirmwareUpgradableObject>> GetDevicesGroupedByProcessor(IEnumerable<IPegasusFirmwareUpgradableObject> devices)
    {
        return devices.Where(device => device.PegasusLinkNode != null && device.PegasusLinkNode.LinkAssignedTo != null && device.PegasusLinkNode.LinkAssignedTo.OwnerLinkNode != null && device.PegasusLinkNode.LinkAssignedTo.OwnerLinkNode.ParentModelView != null).GroupBy(device => device.PegasusLinkNode.LinkAssignedTo.OwnerLinkNode.ParentModelView as ProcessorModelView);
    }

    private int GetEstimateTimeForuploadForProc(IEnumerable<IPegasusFirmwareUpgradableObject> devices)
    {
        var estimatedTime = 0;
        foreach (var device in devices)
        {
            // Every device contributes at least 3 seconds, even when nothing needs uploading.
            estimatedTime += this.GetEstimatedTimeForUpload(device);
        }

        return estimatedTime;
    }

    /// <summary>
    /// Reset Properties
    /// </summary>
    public void ResetProperties()
    {
        // Returns the manager to its idle state and empties both definition caches, so later
        // definition reads go to the processor again.
        this.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.None;
        this.pegasusDeviceUpdaters.Clear();
        this.deviceHrefToSerialNumberMap.Clear();
        this.deviceSerialNumberToLinkHrefMap.Clear();
        this.UpgradePriority = DeviceUpgradeCategory.None;
        this.IsCancellationRequested = false;
    }

    private void PegasusDeviceUpdater_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Priority rule: any Normal updater makes the whole upgrade Normal and calls SetWaitHandle
        // on every Background updater; otherwise any non-None updater means Background; if all are
        // None the priority is None. Example: Normal, Background and None give Normal and signal
        // the Background one.
        if (e.PropertyName == nameof(LeapDeviceUpdater.PegasusDeviceUpgradeCategory))
        {
            var deviceUpdaters = this.pegasusDeviceUpdaters.Where(pegasusDeviceUpdater => !pegasusDeviceUpdater.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.None));

            if (deviceUpdaters.Any())
            {
                if (deviceUpdaters.Any(pegasusDeviceUpdater => pegasusDeviceUpdater.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Normal)))
                {
                    this.UpgradePriority = DeviceUpgradeCategory.Normal;

                    var backGroundDeviceUpdaters = deviceUpdaters.Where(deviceUpdaters => deviceUpdaters.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Background));
                    foreach (var pegasusDeviceUpdater in backGroundDeviceUpdaters)
                    {
                        pegasusDeviceUpdater.SetWaitHandle();
                    }
                }
                else
                {
                    this.UpgradePriority = DeviceUpgradeCategory.Background;
                }
            }
            else
            {
                this.UpgradePriority = DeviceUpgradeCategory.None;
            }
        }
        else if (e.PropertyName == nameof(LeapDeviceUpdater.EstimatedTimeRemainingInSeconds))
        {
            // The remaining time of the whole run is recomputed from all updaters whenever any one
            // of them reports a new value.
            this.RecalculateEstimatedTimeRemaining();
        }
    }

    /// <summary>
    /// Reads device definition from processor through LEAP and updates the Device Serial number to Link Node key value pair in dictionary.
    /// </summary>
    /// <param name="device">The device for which the Read Port Command is send</param>
    /// <param name="processorLeapClient">The Processor Leap Client object to be used for Read-Port-Command</param>
    public void RefreshFirmwareVersion(IFirmwareUpgradableObject device, ProcessorLeapClient processorLeapClient)
    {
        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: RefreshFirmwareVersion started for device: {DevicePath}", device.FullPathWithoutRootArea);

        FirmwareImage firmwareImage = null;
        try
        {
            // Fills device.FirmwareHref from the processor's device definition unless the serial
            // number is already cached; a cached device keeps the href set earlier.
            this.UpdateDeviceDefinition(device, processorLeapClient);

            if (!string.IsNullOrEmpty(device.FirmwareHref))
            {
                // With no firmware href, firmwareImage stays null and the finally block clears the
                // device's firmware content.
                firmwareImage = processorLeapClient.ReadFirmwareImageDefinition(device.FirmwareHref, FirmwareImageRequestTimeout);
            }
        }
        catch (SocketException se)
        {
            Log.LogError(se, "LeapDeviceUpdateManager error for Processor: {IPAddress} | SerialNumber of device: {SerialNumber}", processorLeapClient.RemoteIpAddress, device.SerialNumber);
            // Socket errors are rethrown so the caller's connection retry sees them; the finally
            // block still runs first and clears the content.
            throw;
        }
        catch (Exception ex)
        {
            // Other errors are logged and swallowed; the device then ends with no base content and
            // no external entries, because the image was never assigned.
            Log.LogError(ex, "LeapDeviceUpdateManager error for Processor: {IPAddress} | SerialNumber of device: {SerialNumber}", processorLeapClient.RemoteIpAddress, device.SerialNumber);
        }
        finally
        {
            SetDeviceFirmwareContent(device, firmwareImage);
        }
    }

    /// <summary>
    /// Used to set the firmware and ccx content
    /// </summary>
    /// <param name="device">Firmware-Upgradable-Device Process Leap Web-Service</param>
    /// <param name="firmwareImage">Firmware Image corresponding to the device</param>
    public static void SetDeviceFirmwareContent(IFirmwareUpgradableObject device, FirmwareImage firmwareImage)
    {
        // Base content starts null and the external list empty, so a null image or null contents
        // leaves the device with no base content and no external entries.
        FirmwareContent firmwareContent = null;
        List<FirmwareContent> externalContentList = [];
        if (firmwareImage != null && firmwareImage.Contents != null)
        {
            foreach (var content in firmwareImage.Contents)
            {
                // If several entries match, the last one wins; entries with a null or empty Type
                // are counted as external here.
                if (content.Type == DefaultLocationName)
                {
                    firmwareContent = content;
                }
                else
                {
                    externalContentList.Add(content);
                }
            }
        }

        device.FirmwareContent = firmwareContent;
        device.ExternalFirmwareContent = externalContentList;
    }

    /// <summary>
    /// Reads device definition from processor through LEAP and updates the Device Serial number to Link Node key value pair in dictionary.
    /// </summary>
    /// <param name="device">The device for which the Port Command is send</param>
    /// <param name="processor">The Processor to be used for LEAP request</param>
    public void RefreshFirmwareVersion(IFirmwareUpgradableObject device, ProcessorModelView processor)
    {
        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: RefreshFirmwareVersion started for device: {DevicePath}", device.FullPathWithoutRootArea);

        FirmwareContent osFirmwareContent = null;
        var externalFirmwareContentList = new List<FirmwareContent>();
        try
        {
            // Uses the request-handler overload, which also records the first owned link href, and
            // then reads the firmware image through a new FirmwareImageDefinitionRequestHandler.
            this.UpdateDeviceDefinition(device, processor);

            if (!string.IsNullOrEmpty(device.FirmwareHref))
            {
                FirmwareImageDefinitionRequestHandler firmwareImageDefinitionRequestHandler = new FirmwareImageDefinitionRequestHandler();
                var firmwareImage = firmwareImageDefinitionRequestHandler.ReadFirmwareImageDefinition(device.FirmwareHref, processor, FirmwareImageRequestTimeout);

                if (firmwareImage != null && firmwareImage.Contents != null)
                {
                    foreach (var content in firmwareImage.Contents)
                    {
                        // Unlike SetDeviceFirmwareContent, an entry with a null or empty Type is
                        // also taken as base content here; the last matching entry wins.
                        if (string.IsNullOrEmpty(content.Type) || content.Type == DefaultLocationName)
                        {
                            osFirmwareContent = content;
                        }
                        else
                        {
                            externalFirmwareContentList.Add(content);
                        }
                    }
                }
            }
        }
        catch (SocketException se)
        {
            Log.LogError(se, "LeapDeviceUpdateManager error for Processor: {IPAddress} | SerialNumber of device: {SerialNumber}", processor.IPAddress, device.SerialNumber);
            // Rethrown for callers that retry on socket errors; the finally block still assigns
            // whatever content was collected.
            throw;
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "LeapDeviceUpdateManager error for Processor: {IPAddress} | SerialNumber of device: {SerialNumber}", processor.IPAddress, device.SerialNumber);
        }
        finally
        {
            // Assigned on every exit, so a skipped read, or one that fails before the image
            // arrives, leaves the device with null base content and an empty external list.
            device.FirmwareContent = osFirmwareContent;
            device.ExternalFirmwareContent = externalFirmwareContentList;
        }
    }

    /// <summary>
    /// Updates the device firmware upgrade status on morden devices
    /// </summary>
    /// <param name="device">The device whose firmware status needs to be updated.</param>
    public void UpdateDeviceFirmwareStatus(IFirmwareUpgradableObject device)
    {
        // The provider returns a pair of statuses; a null part leaves the matching device property
        // unchanged.
        var (statusOfBaseProcessor, statusOfExternalProcessor) = this.CCXFirmwareInfoProvider.GetDeviceFirmwareStatus(device);
        if (statusOfBaseProcessor != null)
        {
            device.DeviceFirmwareUpgradeType = (DeviceFirmwareUpgradeType)statusOfBaseProcessor;
        }

        if (statusOfExternalProcessor != null)
        {
            device.DeviceExternalFirmwareUpgradeType = statusOfExternalProcessor;
        }

        if (CcxDeviceFirmwareInfoHelper.IsFirmwareUpgradeNeeded(device))
        {
            device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.FirmwareUpgradeNeeded;
        }
        else
        {
            device.DeviceFirmwareStatus = DeviceFirmwareStatusEnum.AlreadyUptoDate;
        }
    }

    /// <summary>
    /// Reads definitions through an open LEAP client for all activated devices assigned to the
    /// processor, sending one request per device not yet cached.
    /// </summary>
    internal void UpdateDeviceDefinition(ProcessorModelView processorModelView, ProcessorLeapClient processorLeapClient)
    {
        var activatedDevices = processorModelView.GetAssignedActivatedPegasusDevices();
        foreach (var device in activatedDevices)
        {
            this.UpdateDeviceDefinition(device, processorLeapClient);
        }
    }

    internal int GetEstimatedTimeForUpload(IPegasusFirmwareUpgradableObject device)
    {
        // Example: an app upload with no positive estimate (3) plus a boot upload with no positive
        // estimate (120) plus no external work gives 123 seconds.
        var estimatedTime = this.GetEstimatedTimeForAppUpload(device) +
                            this.GetEstimatedTimeForBootUpload(device) +
                            this.GetEstimatedTimeForExternalUploads(device);

        // A device with nothing to upload, or one missing from the manifest, still costs the
        // 3-second upload command time.
        if (estimatedTime == 0)
        {
            estimatedTime = UploadCommandBufferTimeInSeconds;
        }

        return estimatedTime;
    }

    private void RefreshFirmwareVersion(ProcessorLeapClient leapClient, List<IPegasusFirmwareUpgradableObject> devicesNeedToBeRefreshed, CancellationToken cancellationToken)
    {
        // Iterates over a copy so that each finished device can be removed from the caller's list
        // inside the loop without breaking the enumeration.
        foreach (IPegasusFirmwareUpgradableObject device in devicesNeedToBeRefreshed.ToList())
        {
            // Checked before each device, so cancellation stops between device reads and leaves
            // the unread devices in the list.
            cancellationToken.ThrowIfCancellationRequested();
            this.RefreshFirmwareVersion(device, leapClient);
            this.DevicesProcessedForFirmwareRead++;
            // A device is removed only after its read returns; one that hit a socket error stays
            // in the list for the next attempt.
            devicesNeedToBeRefreshed.Remove(device);
        }
    }

    /// <summary>
    /// System.Timers.Timer raises this on a thread-pool thread, so it runs at the same time as the
    /// upload loop.
    /// </summary>
    private void EstimatedTimeRefreshTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        this.RecalculateEstimatedTimeRemaining();
    }

    private void ReSyncDeviceUpload(LeapDeviceUpdater pegasusDeviceUpdater, CancellationTokenSource cancellationTokenSourceUI)
    {
        try
        {
            pegasusDeviceUpdater.ReSyncDeviceUpgrade(cancellationTokenSourceUI);
        }
        catch (Exception ex)
        {
            // Failures, including cancellation inside this updater, are logged here, so
            // Parallel.ForEach keeps running the other processors.
            Log.LogError(ex, "LeapDeviceUpdateManager error for Processor: {IPAddress}", pegasusDeviceUpdater.ProcessorModelView.IPAddress);
        }
    }

    private void ReSyncDeviceInstall(LeapDeviceUpdater pegasusDeviceUpdater, CancellationTokenSource cancellationTokenSourceUI)
    {
        try
        {
            // The updater's own FirmwareSessionHref is passed back to it to name the session whose
            // install is resumed.
            pegasusDeviceUpdater.ResyncDeviceInstall(pegasusDeviceUpdater.FirmwareSessionHref, cancellationTokenSourceUI);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: ReSyncDeviceInstall: Processor {IPAddress}", pegasusDeviceUpdater.ProcessorModelView.IPAddress);
        }
    }

    private void UpdateDeviceDefinition(IFirmwareUpgradableObject device, ProcessorLeapClient processorLeapClient)
    {
        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: UpdateDeviceDefinition started for device: {DevicePath}", device.FullPathWithoutRootArea);

        // Skips the read when the serial number is already a value of the href map; this overload
        // never fills the serial-to-link map.
        if (!this.deviceHrefToSerialNumberMap.Values.Contains(device.SerialNumber))
        {
            // Only the first definition returned for the serial number is used.
            var deviceDefinition = processorLeapClient.ReadDeviceDefinitions(device.SerialNumber.ToString()).FirstOrDefault();
            if (deviceDefinition != null)
            {
                // The indexer assignment overwrites any earlier serial number stored under the
                // same href instead of throwing on a duplicate key.
                this.deviceHrefToSerialNumberMap[deviceDefinition.href] = device.SerialNumber;
                if (deviceDefinition.FirmwareImage != null && deviceDefinition.FirmwareImage.href != null)
                {
                    device.FirmwareHref = deviceDefinition.FirmwareImage.href;
                }
            }
        }
    }

    /// <summary>
    /// Gets the device definition and updates the Device Serial number to Link Node key value pair in dictionary.
    /// </summary>
    /// <param name="device">The device for which the Port Command is send</param>
    /// <param name="processor">The Processor to be used for LEAP Request</param>
    /// <param name="deviceDefinition">Definition of device to be updated.</param>
    public void UpdateDeviceDefinition(IFirmwareUpgradableObject device, ProcessorModelView processor, DeviceDefinition deviceDefinition = null)
    {
        Log.LogInformation("Leap Firmware Upgrade | class: LeapDeviceUpdateManager | method: UpdateDeviceDefinition started for device: {DevicePath}", device.FullPathWithoutRootArea);
        // Reads again when either map lacks the serial number, so a device cached by the
        // LEAP-client overload is reread once to obtain its link href.
        if (!this.deviceHrefToSerialNumberMap.ContainsValue(device.SerialNumber) || !this.deviceSerialNumberToLinkHrefMap.ContainsKey(device.SerialNumber))
        {
            DeviceRequestHandler deviceRequestHandler = new DeviceRequestHandler();

            // A definition passed in by the caller saves the request; one is read from the
            // processor only when none was given.
            if (deviceDefinition == null)
            {
                deviceDefinition = deviceRequestHandler.ReadDeviceDefinitions(processor, device.SerialNumber.ToString()).FirstOrDefault();
            }

            if (deviceDefinition == null)
            {
                // With no definition found, both maps and FirmwareHref stay as they were.
                return;
            }

            this.deviceHrefToSerialNumberMap[deviceDefinition.href] = device.SerialNumber;
            // Stores null when the definition has no owned links; the key still exists afterwards,
            // so the device is not reread.
            this.deviceSerialNumberToLinkHrefMap[device.SerialNumber] = deviceDefinition.OwnedLinks?.FirstOrDefault()?.href;

            if (deviceDefinition.FirmwareImage != null && deviceDefinition.FirmwareImage.href != null)
            {
                // An existing FirmwareHref is kept when the definition carries no firmware image
                // href.
                device.FirmwareHref = deviceDefinition.FirmwareImage.href;
            }
        }
    }

    /// <summary>
    /// Upload/Send Firmware file to Pegasus devices
    /// </summary>
    /// <param name="deviceUpdater">Device Updater to be used for Pegasus device upload</param>
    /// <param name="cancellationTokenSource">Cancellation Token</param>
    private void UploadFirmwareFileToDevices(LeapDeviceUpdater deviceUpdater, CancellationTokenSource cancellationTokenSource)
    {
        try
        {
            deviceUpdater.UploadFirmwareFileToDevices(cancellationTokenSource);
        }
        catch (Exception ex)
        {
            // Logged per processor so the parallel upload continues for the others; cancellation
            // exceptions from the updater end here as well.
            Log.LogError(ex, "LeapDeviceUpdateManager error for Processor: {IPAddress}", deviceUpdater.ProcessorModelView.IPAddress);
        }
    }

    /// <summary>
    /// Upload/Send Firmware file to Pegasus devices
    /// </summary>
    private void UploadFirmwareFileToDevices(CancellationTokenSource cancellationTokenSource)
    {
        // The state change and an immediate estimate are published before the timer starts, so
        // listeners have a figure before the first 30-second tick.
        this.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.UploadingFirmware;

        this.RecalculateEstimatedTimeRemaining();

        // Refresh time remaining after every specified time
        this.estimatedTimeRefreshTimer = new Timer(estimatedTimeRefreshTimerInterval);
        try
        {
            this.estimatedTimeRefreshTimer.Elapsed += this.EstimatedTimeRefreshTimer_Elapsed;
            this.estimatedTimeRefreshTimer.Start();

            Parallel.ForEach(this.pegasusDeviceUpdaters, deviceUpdater =>
            {
                this.UploadFirmwareFileToDevices(deviceUpdater, cancellationTokenSource);
            });
        }
        finally
        {
            // Disposed once all uploads have returned, which stops timer-driven recalculation
            // before install begins.
            this.estimatedTimeRefreshTimer?.Dispose();
        }
    }

    /// <summary>
    /// Install Firmware in all the Pegasus devices
    /// </summary>
    private void InstallFirmwareInDevices(CancellationTokenSource cancellationTokenSourceUI)
    {
        // Install runs for every processor in parallel, each call wrapped so that a failure is
        // only logged.
        this.DeviceFirmwareUpgradeState = DeviceFirmwareUpgradeState.InstallingFirmware;

        Parallel.ForEach(this.pegasusDeviceUpdaters, deviceUpdater =>
        {
            this.InstallFirmwareInDevices(deviceUpdater, cancellationTokenSourceUI);
        });
    }

    /// <summary>
    /// Install Firmware in Pegasus device
    /// </summary>
    /// <param name="pegasusDeviceUpdater">Device Updater to be used for Pegasus device upgrade</param>
    /// <param name="cancellationTokenSourceUI">Cancellation Token Source</param>
    private void InstallFirmwareInDevices(LeapDeviceUpdater pegasusDeviceUpdater, CancellationTokenSource cancellationTokenSourceUI)
    {
        try
        {
            // The updater's own FirmwareSessionHref is passed back to it to name the session to
            // install.
            pegasusDeviceUpdater.InstallFirmwareInDevices(pegasusDeviceUpdater.FirmwareSessionHref, cancellationTokenSourceUI);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "LeapDeviceUpdateManager error for Processor: {IPAddress} | FirmwareSessionHref: {FirmwareSessionHref}", pegasusDeviceUpdater.ProcessorModelView.IPAddress, pegasusDeviceUpdater.FirmwareSessionHref);
        }
    }

    private void RecalculateEstimatedTimeRemaining()
    {
        // Processors upgrade in parallel, so the run's remaining time is the largest among the
        // updaters of the current priority; example: Normal updaters at 90 s and 45 s and a
        // Background one at 300 s give 90 when the priority is not Background.
        if (this.UpgradePriority.Equals(DeviceUpgradeCategory.Background))
        {
            this.EstimatedTimeRemainingInSeconds = this.pegasusDeviceUpdaters.Where(pegasusDeviceUpdater => pegasusDeviceUpdater.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Background)).Select(deviceUpdater => deviceUpdater.EstimatedTimeRemainingInSeconds).DefaultIfEmpty().Max();
        }
        else
        {
            this.EstimatedTimeRemainingInSeconds = this.pegasusDeviceUpdaters.Where(pegasusDeviceUpdater => !pegasusDeviceUpdater.PegasusDeviceUpgradeCategory.Equals(DeviceUpgradeCategory.Background)).Select(deviceUpdater => deviceUpdater.EstimatedTimeRemainingInSeconds).DefaultIfEmpty().Max();
        }
    }

    // Use our current device firmware packages to determine what the boot firmware upgrade will take
    private int GetEstimatedTimeForBootUpload(IPegasusFirmwareUpgradableObject device)
    {
        var estimatedTime = 0;
        // The manifest check guards the dictionary indexer below, which would otherwise throw for
        // an unknown device class.
        if (ManifestHasDeviceInfo(device))
        {
            var deviceClassType = device.DeviceClassType;

            DeviceFirmwareInformation firmwarePackageInformationForDevice =
                FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation
                    .DeviceClassToDeviceFirmwareInformationMap[deviceClassType];

            if (firmwarePackageInformationForDevice != null && firmwarePackageInformationForDevice.Boot != null && device.FirmwareContent != null && device.FirmwareContent.Boot != null)
            {
                // Counted when the device reports no boot firmware or the package's boot revision
                // compares greater than the installed one; a package estimate of 0 falls back to
                // 120 seconds.
                if (device.FirmwareContent.Boot.Firmware == null || (FirmwareFileProvider.Instance.CompareFirmwareVersions(firmwarePackageInformationForDevice.Boot.DisplayRevision, device.FirmwareContent.Boot.Firmware.DisplayName) > 0))
                {
                    estimatedTime = firmwarePackageInformationForDevice.Boot.EstimatedFastUploadTimeInSeconds > 0 ? firmwarePackageInformationForDevice.Boot.EstimatedFastUploadTimeInSeconds : DefaultBootUpgradeTimeInSeconds;
                }
            }
        }

        return estimatedTime;
    }

    // Use our current device firmware packages to determine what the app firmware upgrade will take
    private int GetEstimatedTimeForAppUpload(IPegasusFirmwareUpgradableObject device)
    {
        var estimatedTime = 0;
        if (ManifestHasDeviceInfo(device))
        {
            var deviceClassType = device.DeviceClassType;

            DeviceFirmwareInformation firmwarePackageInformationForDevice =
                FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation
                    .DeviceClassToDeviceFirmwareInformationMap[deviceClassType];

            if (firmwarePackageInformationForDevice != null && firmwarePackageInformationForDevice.App != null && device.FirmwareContent != null && device.FirmwareContent.OS != null)
            {
                // The same rule applies to the app image against the OS content: missing installed
                // firmware or an older version counts, with 3 seconds when the package gives no
                // positive estimate.
                if (device.FirmwareContent.OS.Firmware == null || (FirmwareFileProvider.Instance.CompareFirmwareVersions(firmwarePackageInformationForDevice.App.DisplayRevision, device.FirmwareContent.OS.Firmware.DisplayName) > 0))
                {
                    estimatedTime = firmwarePackageInformationForDevice.App.EstimatedFastUploadTimeInSeconds > 0 ? firmwarePackageInformationForDevice.App.EstimatedFastUploadTimeInSeconds : DefaultAppUpgradeTimeInSeconds;
                }
            }
        }

        return estimatedTime;
    }

    // Use our current device firmware packages to determine what the external upgrade will take
    private int GetEstimatedTimeForExternalUploads(IPegasusFirmwareUpgradableObject device)
    {
        var estimatedTime = 0;
        if (ManifestHasDeviceInfo(device))
        {
            var deviceClassType = device.DeviceClassType;

            DeviceFirmwareInformation firmwarePackageInformationForDevice =
                FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation
                    .DeviceClassToDeviceFirmwareInformationMap[deviceClassType];

            if (firmwarePackageInformationForDevice != null && firmwarePackageInformationForDevice.External != null && device.ExternalFirmwareContent != null)
            {
                foreach (var content in device.ExternalFirmwareContent)
                {
                    string locationName = content.Type;
                    // Only locations present in DeviceExternalFirmwareUpgradeType, which
                    // UpdateDeviceFirmwareStatus sets, are counted; external content without an
                    // entry adds nothing.
                    if (device.DeviceExternalFirmwareUpgradeType != null && device.DeviceExternalFirmwareUpgradeType.ContainsKey(locationName))
                    {
                        // Boot and App flags add independently, so one location can contribute
                        // both; example: both flagged with package estimates 0 and 40 adds 120 +
                        // 40 = 160 seconds.
                        if (device.DeviceExternalFirmwareUpgradeType[locationName].HasFlag(DeviceFirmwareUpgradeType.Boot))
                        {
                            // The package entry is matched on both the target location name and
                            // the image type.
                            FirmwareInformation firmwarePackageExternalInformationForDevice = firmwarePackageInformationForDevice.External.Find(x => x.TargetLocationName == locationName && x.ImageType.Equals(ImageType.Boot));
                            estimatedTime += firmwarePackageExternalInformationForDevice.EstimatedFastUploadTimeInSeconds > 0 ? firmwarePackageExternalInformationForDevice.EstimatedFastUploadTimeInSeconds : DefaultBootUpgradeTimeInSeconds;
                        }

                        if (device.DeviceExternalFirmwareUpgradeType[locationName].HasFlag(DeviceFirmwareUpgradeType.App))
                        {
                            FirmwareInformation firmwarePackageExternalInformationForDevice = firmwarePackageInformationForDevice.External.Find(x => x.TargetLocationName == locationName && x.ImageType.Equals(ImageType.App));
                            estimatedTime += firmwarePackageExternalInformationForDevice.EstimatedFastUploadTimeInSeconds > 0 ? firmwarePackageExternalInformationForDevice.EstimatedFastUploadTimeInSeconds : DefaultAppUpgradeTimeInSeconds;
                        }
                    }
                }
            }
        }

        return estimatedTime;
    }

    /// <summary>
    /// Check if device info is present in manifest.
    /// </summary>
    /// <param name="device">The device object.</param>
    /// <returns>True if device info is present otherwise false</returns>
    public static bool ManifestHasDeviceInfo(IFirmwareUpgradableObject device)
    {
        // Each level is checked for null before the class lookup, so a missing package or device
        // section gives false rather than an exception.
        return FirmwareFileProvider.Instance.FirmwarePackageInformation != null &&
               FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation != null &&
               FirmwareFileProvider.Instance.FirmwarePackageInformation.DeviceFirmwarePackageInformation.DeviceClassToDeviceFirmwareInformationMap.ContainsKey(device.DeviceClassType);
    }

    private void NotifyPropertyChanged(string propertyName)
    {
        // Raised synchronously on whichever thread changed the property, which during
        // Parallel.ForEach or a timer tick is a worker thread rather than the UI thread.
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
