using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews.Utilities
{
    /// <summary>
    /// Defines the types of commands used in the system for diagnostic and operational purposes.
    /// </summary>
    /// <remarks>
    /// Command values are annotated with <see cref="I18NInformationAttribute"/>.
    /// These attributes specify internationalization (i18n) metadata for the command names.
    /// </remarks>
    public enum CommandType
    {
        /// <summary>
        /// No command.
        /// </summary>
        None = -1,

        /// <summary>
        /// Simulates a button interaction.
        /// </summary>
        [I18NInformation(17483)]
        SimulateAButtonInteraction,

        /// <summary>
        /// Gets the LED state.
        /// </summary>
        [I18NInformation(17484)]
        GetLEDState,

        /// <summary>
        /// Changes the zone level.
        /// </summary>
        [I18NInformation(17485)]
        ChangeZoneLevel,

        /// <summary>
        /// Gets the zone level.
        /// </summary>
        [I18NInformation(17515)]
        GetZoneLevel,

        /// <summary>
        /// Changes the shade zone level.
        /// </summary>
        [I18NInformation(17487)]
        ChangeShadeZoneLevel,

        /// <summary>
        /// Gets the shade zone level.
        /// </summary>
        [I18NInformation(17488)]
        GetShadeZoneLevel,

        /// <summary>
        /// Executes a time clock event.
        /// </summary>
        [I18NInformation(17490)]
        ExecuteTimeClockEvent,

        /// <summary>
        /// Gets the HVAC status.
        /// </summary>
        [I18NInformation(17491)]
        GetHVACStatus,

        /// <summary>
        /// Sets the HVAC status.
        /// </summary>
        [I18NInformation(17492)]
        SetHVACStatus,

        /// <summary>
        /// Sets the monitoring state.
        /// </summary>
        [I18NInformation(17493)]
        SetMonitoringState,

        /// <summary>
        /// Gets the processor firmware revision.
        /// </summary>
        [I18NInformation(17495)]
        GetProcessorFirmwareRevision = 11,

        /// <summary>
        /// Reboots the processor.
        /// </summary>
        [I18NInformation(33712)]
        ProcessorReboot,

        /// <summary>
        /// Gets the system variables.
        /// </summary>
        [I18NInformation(17497)]
        GetSystemVariables,

        /// <summary>
        /// Prints the processor event log.
        /// </summary>
        [I18NInformation(17498)]
        PrintProcessorEventLog,

        /// <summary>
        /// Gets the date and time.
        /// </summary>
        [I18NInformation(17499)]
        GetDateTime,

        /// <summary>
        /// Sets the date and time.
        /// </summary>
        [I18NInformation(17500)]
        SetDateTime,

        /// <summary>
        /// Sets the area lights level.
        /// </summary>
        [I18NInformation(17501)]
        SetAreaLightsLevel,

        /// <summary>
        /// Gets the area lights level.
        /// </summary>
        [I18NInformation(17502)]
        GetAreaLightsLevel,

        /// <summary>
        /// Displays help information.
        /// </summary>
        [I18NInformation(17503)]
        Help,

        /// <summary>
        /// Gets the variable state.
        /// </summary>
        [I18NInformation(20612)]
        GetVariableState,

        /// <summary>
        /// Sets the variable state.
        /// </summary>
        [I18NInformation(20613)]
        SetVariableState,

        /// <summary>
        /// Simulates a third-party event.
        /// </summary>
        [I18NInformation(23208)]
        SimulateThirdPartyEvent,

        /// <summary>
        /// Gets the sensor data.
        /// </summary>
        [I18NInformation(25034)]
        GetSensorData,

        /// <summary>
        /// Gets the status intensity.
        /// </summary>
        [I18NInformation(26684)]
        GetStatusIntensity,

        /// <summary>
        /// Sets the status intensity.
        /// </summary>
        [I18NInformation(26685)]
        SetStatusIntensity,

        /// <summary>
        /// Gets the backlight intensity.
        /// </summary>
        [I18NInformation(26686)]
        GetBacklightIntensity,

        /// <summary>
        /// Sets the backlight intensity.
        /// </summary>
        [I18NInformation(26687)]
        SetBacklightIntensity,

        /// <summary>
        /// Gets the temperature sensor reading.
        /// </summary>
        [I18NInformation(30383)]
        GetTemperatureSensorReading,

        /// <summary>
        /// Gets the processor link health.
        /// </summary>
        [I18NInformation(33859)]
        ProcessorLinkHealth,

        /// <summary>
        /// Extracts device logs by link.
        /// </summary>
        [I18NInformation(33901)]
        ExtractDeviceLogsByLink,

        /// <summary>
        /// Gets the occupancy status.
        /// </summary>
        [I18NInformation(33978)]
        GetOccupancyStatus,

        /// <summary>
        /// Enables load shedding.
        /// </summary>
        [I18NInformation(2833)]
        EnableLoadShed,

        /// <summary>
        /// Disables load shedding.
        /// </summary>
        [I18NInformation(2834)]
        DisableLoadShed,

        /// <summary>
        /// Begins occupancy test mode.
        /// </summary>
        [I18NInformation(35885)]
        [FeatureFlagType(FeatureFlagType.OccupancyTestMode)]
        BeginOccupancyTestMode,

        /// <summary>
        /// Ends occupancy test mode.
        /// </summary>
        [I18NInformation(35886)]
        [FeatureFlagType(FeatureFlagType.OccupancyTestMode)]
        EndOccupancyTestMode,
        // named by TerminalWindowCommand, written here; numbers not in the first commit
        GetSensorReading = 36,
        GetAmbientLightSensorReading = 37,
        // members named by 047, written here; numbers not in the first commit
        LowerButton = 44,
        OffButton = 47,
        OnButton = 48,
        QuantumStandardCommand = 54,
        QuantumUIStandardCommand = 55,
        RaiseButton = 56,
    }
}
