/*
 * Runs a QS-link thermostat firmware upgrade as a background job, driven by command-line arguments
 * that the constructor parses. Execute calls Upgrade, which checks the ids, opens the templated
 * system, and finds the first activated processor and the activated Palladiom thermostats on QS
 * links. It then waits for processor and device states and hands only the outdated thermostats to
 * the shared QS firmware updater. Failures raised by the updater's events go into
 * firmwareUpdateFailureReasons and are read after the update call returns. Progress is written in
 * five stages, and the outcome always goes through FinalizeAndCleanup from a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FirmwareUpdate;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Common.DesignerAsBackgroundService;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Transfer;

/// <summary>
/// This is bulk firmware upgrade utility for QS links
/// </summary>
[BelridorLogging]
public class QSFirmwareUpgradeViaBackgroundService
    : DesignerAsBackgroundServiceForTemplatedSystem
{
    /// <summary>
    /// Read from -firmwareFilePath= in the constructor and handed to UpgradeDevices, which writes
    /// it into its log message.
    /// </summary>
    private string firmwareFilePath = string.Empty;
    /// <summary>
    /// Filled by OnFirmwareUpdateFailed while the updater runs and never cleared, so entries build
    /// up for the life of this instance. Duplicates are removed only when the reasons are joined
    /// into the result message.
    /// </summary>
    private readonly List<string> firmwareUpdateFailureReasons = [];

    /// <summary>
    /// With a 1s interval and a 20s limit, WaitUntil checks a processor's state about 20 times
    /// before it gives up.
    /// </summary>
    private static readonly TimeSpan ProcessorStatusPollInterval = TimeSpan.FromMilliseconds(1000);
    private static readonly TimeSpan ProcessorStatusMaxWait = TimeSpan.FromSeconds(20);
    /// <summary>
    /// Used as a fixed sleep after each thermostat refresh, not as a polling limit, so three
    /// thermostats that get checked cost at least 90 seconds.
    /// </summary>
    private static readonly TimeSpan DeviceStatusMaxWait = TimeSpan.FromSeconds(30);

    private static ILogger<QSFirmwareUpgradeViaBackgroundService> Log =>
        BelridorLogging<QSFirmwareUpgradeViaBackgroundService>.Log;

    public QSFirmwareUpgradeViaBackgroundService(
        string[] args,
        IUserManager userManager)
        : base(args, userManager)
    {
        // Args comes from the base constructor; a null value stops construction before any
        // argument lookup.
        if (Args is null)
        {
            throw new ArgumentException(null, nameof(args));
        }

        // Bad or missing ids do not fail here: ValidateParsedArguments later rejects Guid.Empty
        // and reports it through the normal result path.
        systemClusterId = Args.GetArgument<Guid>("-SystemId=");
        placeId = Args.GetArgument<Guid>("-PlaceId=");
        firmwareFilePath = Args.GetArgument<string>("-firmwareFilePath=").Trim();
    }

    /// <summary>
    /// Poll a boolean condition at a tight cadence up to a max wait time.
    /// Returns true as soon as the condition is satisfied, false on timeout.
    /// </summary>
    private bool WaitUntil(
        Func<bool> condition,
        TimeSpan maxWait,
        TimeSpan pollInterval)
    {
        // The condition is tested before the first sleep, so a condition that already holds
        // returns true at once. The timeout is checked only after a failed test, so the wait can
        // run past maxWait by up to one interval. For example, a test at 19.9s fails, the loop
        // sleeps to 20.9s, tests again and only then returns false.
        Stopwatch stopwatch = Stopwatch.StartNew();
        while (!condition())
        {
            if (stopwatch.Elapsed >= maxWait)
            {
                return false;
            }

            Thread.Sleep(pollInterval);
        }

        return true;
    }

    private void Upgrade()
    {
        // Every early return below lands in the finally block, which reports these two values;
        // each branch must set them before returning.
        bool success = false;
        string errorReason = string.Empty;

        try
        {
            string? argumentValidationError = ValidateParsedArguments();
            if (argumentValidationError is not null)
            {
                errorReason = argumentValidationError;
                Log.LogError(
                    "Bulk QS Firmware Upgrade | Argument validation failed: {Error}",
                    errorReason);
                return;
            }

            Log.LogInformation(
                "Bulk QS Firmware Upgrade | Begins for System cluster Id : {SystemClusterId}",
                systemClusterId);

            // The second argument counts the stages 1 to 5 against the fixed 5; the updater's
            // progress handler reuses stage 5.
            WriteProgressToPipe(5, 1, "Opening Room Project", true);
            (bool openOk, SystemSessionError<ISystemSessionError>? error) =
                OpenTemplatedSystem();
            if (!openOk)
            {
                // A null error yields "Unknown" instead of throwing while the message is built.
                errorReason = "Could not open room database. ErrorType: " + (error?.ErrorType ?? "Unknown");
                Log.LogError("Bulk QS Firmware Upgrade | {Error}", errorReason);
                return;
            }

            WriteProgressToPipe(5, 2, "Checking activated Processor", true);
            // Set after the system opens and before any of the ProjectModelView lookups below.
            ModelViewCache.IsReady = true;
            Processor? activatedProcessor = GetFirstActivatedProc();
            // A room with no processor system, or with no activated processor, ends here as a
            // success.
            if (activatedProcessor is null)
            {
                // Not an error.
                // Caller doesn't need to know because application may need silent upgrade.
                success = true;
                errorReason = "No activated project in room nothing to upgrade.";
                return;
            }

            WriteProgressToPipe(5, 3, "Checking activated Palladiom Thermostat", true);
            // Materialized so that Count, TrueForAll and First all see the same snapshot instead
            // of re-running the query.
            List<DeviceModelViewBase> thermostats = [.. GetActivatedPalladiomThermostatsOnQSLinks()];
            if (thermostats.Count == 0)
            {
                // Not an error, because application may need silent upgrade.
                success = true;
                errorReason = "No Palladiom Thermostats found for System cluster Id nothing to do";
                return;
            }

            WriteProgressToPipe(5, 4, "Finding Palladiom upgrades. Please wait", true);
            // Called with the activated processor's MAC address before any device state is read.
            ModelViews.CommunicationHelper.ResetCommunication(activatedProcessor.MacAddress);

            bool readDeviceRevisionsFromProcessorFromGeneric = ReadDeviceFirmwareFromProc();
            if (!readDeviceRevisionsFromProcessorFromGeneric)
            {
                success = false;
                errorReason = "Proc or Palladiom Thermostats cant connect";
                return;
            }

            // A thermostat with a null FirmwareRevStatus counts as not up to date here, but the
            // filter below leaves it out. So with one such thermostat and one current thermostat,
            // nothing is selected and the job ends below as a success with nothing to do.
            bool allThermostatsUpToDate = thermostats.TrueForAll(
                thermostat => thermostat.FirmwareRevStatus is not null
                           && thermostat.FirmwareRevStatus.IsFirmwareUptodate);

            if (allThermostatsUpToDate)
            {
                success = true;
                // Reached only when every status is non-null, so the first thermostat's revisions
                // can stand for all of them in the message.
                DeviceModelViewBase host = thermostats.First();
                errorReason =
                    $"All Palladiom Thermostats are update to date: {systemClusterId}" +
                    $" device version {host.FirmwareRevStatus.ProcessorFirmwareRev}" +
                    $" and available version {host.FirmwareRevStatus.AvailableFirmwareRev}; nothing to do";
                return;
            }

            // Left lazy, so every Any, First, Count and Select inside UpgradeDevices filters the
            // list again.
            var devicesToUpgrade = thermostats.Where(
                thermostat => thermostat.FirmwareRevStatus is not null
                           && !thermostat.FirmwareRevStatus.IsFirmwareUptodate);

            if (!devicesToUpgrade.Any())
            {
                // Not an error, because application may need silent upgrade.
                success = true;
                errorReason = "No outdated Palladiom Thermostats found; nothing to do";
                return;
            }

            (success, errorReason) = UpgradeDevices(devicesToUpgrade, firmwareFilePath);
        }
        catch (Exception exception)
        {
            // success stays false here, so the finally block logs this text and passes it on as
            // the failure reason.
            errorReason =
                "The firmware upgrade did not complete. "
                + exception.Message + " " + exception.StackTrace;
        }
        finally
        {
            // On success the reason is cleared, so the informational messages set on the "nothing
            // to do" paths never reach FinalizeAndCleanup.
            if (success)
            {
                errorReason = string.Empty;
                Log.LogDebug("Bulk QS Firmware Upgrade | Completed: {SystemID}", systemClusterId);
            }
            else
            {
                Log.LogError(
                    "Bulk QS Firmware Upgrade | Update failed for: {SystemID} with {Error}",
                    systemClusterId,
                    errorReason);
            }

            // Runs on every path, including argument failures and exceptions, and passes CleanUp
            // along as a delegate.
            FinalizeAndCleanup(success, errorReason, CleanUp);
        }
    }

    private string? ValidateParsedArguments()
    {
        // Either empty id fails. The user gets a generic message, and the actual values go only to
        // the log.
        if (placeId == Guid.Empty
            || systemClusterId == Guid.Empty)
        {
            Log.LogError(
                "Bulk QS Firmware Upgrade | Missing or invalid subprocess arguments. SystemClusterId='{SystemClusterId}', PlaceId='{PlaceId}'.",
                systemClusterId,
                placeId);

            return "Please retry, and if the problem persists contact Belridor support.";
        }

        return null;
    }

    /// <summary>
    /// Returns all activated Palladiom Thermostats on QS (QS or RoomPlus-QS) links
    /// in the current room open in Designer.
    /// </summary>
    private static IEnumerable<ControlStationDeviceModelView> GetActivatedPalladiomThermostatsOnQSLinks()
    {
        var allDevices = ProjectModelView.Instance.RootAreaModelView.GetAllControlStationDevices();

        return allDevices.Where(
            device =>
            {
                // The link chain is compared with true, so a missing node, link or link info
                // excludes the device instead of throwing; only activated devices pass.
                if (device.DeviceClassType.IsCommercialPalladiomThermostat())
                {
                    if (device.LinkNodeOnControllingProcessor?.LinkAssignedTo?.LinkInfo?.IsQSOrMyRoomPlusQSLink == true)
                    {
                        return device.IsActivated;
                    }
                }

                return false;
            });
    }

    /// <summary>
    /// Executes the firmware upgrade process
    /// </summary>
    private (bool IsSuccess, string ResultMessage) UpgradeDevices(
        IEnumerable<DeviceModelViewBase> devicesToUpgrade,
        string externalFirmwareFilePath)
    {
        // A null or empty sequence is a failure, unlike the "nothing to do" cases in Upgrade.
        if (devicesToUpgrade == null || !devicesToUpgrade.Any())
        {
            return (false, "No devices to upgrade");
        }

        // The first device's revisions are logged as if they held for the whole batch.
        DeviceModelViewBase host = devicesToUpgrade.First();
        Log.LogInformation(
            @"Bulk QS Firmware Upgrade | Upgrading {DeviceCount} Palladiom Thermostat(s) with external file {FirmwareFilePath} from {Device version} to {Availabe Version}",
            devicesToUpgrade.Count(),
            externalFirmwareFilePath,
            host.FirmwareRevStatus.ProcessorFirmwareRev,
            host.FirmwareRevStatus.AvailableFirmwareRev);

        // The updater is a shared instance, so the handlers are detached in finally. An exception
        // from UpdateDeviceFirmware then still leaves no subscription behind and goes on to
        // Upgrade's catch.
        IFirmwareUpdater firmwareUpdater = QSFirmwareUpdaterByDeviceClass.Instance;
        firmwareUpdater.FirmwareUpdateFailed += this.OnFirmwareUpdateFailed;
        firmwareUpdater.OverallProgressUpdate += this.Updater_OverallProgressUpdate;
        firmwareUpdater.ProgressUpdate += Updater_ProgressUpdate;

        try
        {
            IEnumerable<DomainDeviceBase> domainDevices = devicesToUpgrade.Select(d => d.Device);

            firmwareUpdater.UpdateDeviceFirmware(domainDevices.ToList(), false);
        }
        finally
        {
            firmwareUpdater.FirmwareUpdateFailed -= this.OnFirmwareUpdateFailed;
            firmwareUpdater.OverallProgressUpdate -= this.Updater_OverallProgressUpdate;
            firmwareUpdater.ProgressUpdate -= Updater_ProgressUpdate;
        }

        // Read only after UpdateDeviceFirmware returns, so only failures raised before then decide
        // the result.
        if (this.firmwareUpdateFailureReasons.Count > 0)
        {
            return (false, "Some device firmware updates failed. " + string.Join("; ", firmwareUpdateFailureReasons.Distinct()));
        }

        return (true, string.Empty);
    }

    private void Updater_ProgressUpdate(
        object sender,
        ProgressEventArgs eventArgs)
    {
        // Each percentage report overwrites stage 5 of 5 with the new percentage in the text.
        WriteProgressToPipe(5, 5, @$"Updating Palladiom Thermostat {eventArgs.PercentageDone}%", true);
    }

    private void Updater_OverallProgressUpdate(
        object sender,
        FirmwareUpdateProcessProgressUpdateEventArgs eventArgs)
    {
        // Only the completed action is logged; every other action is ignored.
        if (eventArgs.CurrentAction == FirmwareUpdateProcessAction.ReadyForNextDeviceType)
        {
            Log.LogError(
                "Bulk QS Firmware Upgrade | Firmware update completed");
        }
    }

    /// <summary>
    /// Handles firmware update failure events
    /// Records the failure reason and logs the error
    /// </summary>
    private void OnFirmwareUpdateFailed(
        object sender,
        FirmwareUpdateFailedEventArgs eventArgs)
    {
        // Only the error type and reason are stored; the LinkId appears in the log alone.
        this.firmwareUpdateFailureReasons.Add($"{eventArgs.FirmwareUpdateErrorType}: {eventArgs.Reason}");
        Log.LogError(
            @"Bulk QS Firmware Upgrade | Firmware update failed. ErrorType: {FirmwareUpdateErrorType}, Reason: {Reason}, LinkId: {LinkId}",
            eventArgs.FirmwareUpdateErrorType,
            eventArgs.Reason,
            eventArgs.LinkId);
    }

    /// <summary>
    /// Makes sure the processors and the thermostats report their runtime state
    /// </summary>
    private bool ReadDeviceFirmwareFromProc()
    {
        // A processor whose DeviceResponseState is still unknown is asked for its status (within 20s).
        foreach (ProcessorModelView processor in ProjectModelView.Instance.ProcessorSystemsCollection[0].ProcessorModelViewCollection)
        {
            // Only the first processor system's processors are checked, and only those still in
            // DeviceUnknown are polled.
            Log.LogInformation(
                "Bulk QS Firmware Upgrade | Check processor status | Id : {ProcessorId}  IPAddress :{ProcessorIPAddress} DeviceResponseState: {DeviceResponseState}",
                processor.Id,
                processor.IPAddress,
                processor.DeviceResponseState);

            if (processor.DeviceResponseState == DeviceResponseStateEnum.DeviceUnknown)
            {
                processor.UpdateDeviceResponseState();

                // Poll for DeviceResponseState to change from DeviceUnknown (up to 20s).
                bool deviceUnknown = WaitUntil(
                    () => (uint)processor.DeviceResponseState != (uint)DeviceResponseStateEnum.DeviceUnknown,
                    ProcessorStatusMaxWait,
                    ProcessorStatusPollInterval);

                if (!deviceUnknown)
                {
                    Log.LogWarning(
                       "Bulk QS Firmware Upgrade | Processor Id : {ProcessorId} did not report DeviceResponseState within {TimeoutSeconds}s",
                       processor.Id,
                       ProcessorStatusMaxWait.TotalSeconds);
                    // The first processor that does not answer stops the whole check, so later
                    // processors are never examined.
                    return false;
                }
            }
        }

        // Check device status and refresh
        foreach (ControlStationDeviceModelView device in GetActivatedPalladiomThermostatsOnQSLinks())
        {
            // A thermostat whose controlling processor is unknown or offline is skipped rather
            // than failed.
            if (device.ControllingProcessor.DeviceResponseState != DeviceResponseStateEnum.DeviceUnknown
               && device.ControllingProcessor.DeviceResponseState != DeviceResponseStateEnum.DeviceOffline)
            {
                Log.LogInformation(
                     @"Bulk QS Firmware Upgrade | Check device status | Id : {DeviceId} DeviceResponseState: {DeviceResponseState}",
                     device.Id,
                     device.DeviceResponseState);
                device.RefreshDeviceState(CancellationToken.None);
                // A fixed 30s wait follows each refresh, and the state is read only once after it.
                Thread.Sleep(DeviceStatusMaxWait);

                // Anything other than DeviceOnline after the wait fails the check, including a
                // state that arrives late.
                if (device.DeviceResponseState != DeviceResponseStateEnum.DeviceOnline)
                {
                    Log.LogWarning(
                        @"class: LinkAndDeviceTypeSelectionViewModel | method: InitializeRuntimeProperties | DeviceStatus for ControllingProcessor Id : {ControllingProcessorId} did not refresh within {TimeoutSeconds}s",
                        device.ControllingProcessor.Id,
                        DeviceStatusMaxWait.TotalSeconds);
                    return false;
                }
            }
        }

        // Also returned when no thermostat met the processor condition, so none was checked.
        return true;
    }

    private Processor? GetFirstActivatedProc()
    {
        // Only the first processor system is searched, and within it the first activated assigned
        // processor is taken.
        ProcessorSystem? systemModel = Project.Fetch().AllProcessorSystems.FirstOrDefault();
        if (systemModel is null)
        {
            return null;
        }

        return systemModel.GetAssignedProcessors().FirstOrDefault(x => x.IsActivated);
    }

    /// <summary>
    /// Entry point called by the base service; all work and result reporting run synchronously
    /// inside Upgrade.
    /// </summary>
    protected override void Execute()
    {
        Upgrade();
    }
}
