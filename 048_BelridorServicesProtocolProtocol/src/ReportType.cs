/*
 * Names the measure a report returns. The measures include energy and power figures, shade-group
 * and Hyperion data, sensor readings, alert history and counts, occupancy and space use, HVAC
 * temperatures and behavior, and DALI emergency test results. Members are numbered implicitly from
 * Unknown at 0, so each value is its position in the list, e.g. DaliEmergencyTestReport is 38.
 * Adding a member anywhere but at the end shifts every later number.
 */
#nullable disable
namespace Belridor.Services.Protocol.ProtocolDataContract
{
    public enum ReportType
    {
        Unknown,
        EnergyConsumed,
        EnergySaved,
        MaxEnergy,
        RecentEnergyConsumed,
        PowerConsumed,
        EnergyConsumedAndMaxEnergy,
        PowerConsumedAndMaxPower,
        EnergyConsumedBySize,
        PowerConsumedBySize,
        MaxPower,
        SavingsByStrategy,
        ShadeLevel,
        SensorReading,
        ShadeGroupBrightThreshold,
        ShadeGroupDarkThreshold,
        ShadeGroupHyperionMode,
        ShadeGroupSensorReading,
        AlertHistory,
        ShadeGroupBrightPosition,
        ShadeGroupVisorPosition,
        ShadeGroupDarkPosition,
        ShadeGroupVisorThreshold,
        SunOnOff,
        SystemActivity,
        DaylightingSensor,
        HyperionRecommendation,
        DaylightingState,
        HyperionChangeHistory,
        SpaceUtilization,
        HyperionChangeHistoryExport,
        LeastOccupiedAreas, // Available since 17.2
        CurrentTemperature,      // return the current temperature for the selected areas
        SetTemperatureUser,      // user defined set temperature
        SetTemperatureDrift,     // combination of SetTemperatureUser and offset/drift due to hvac settings
        RoomOccupied,
        HvacBehavior,    // fan speed, cooling/heating/fan mode, cooling/heating unoccupied/occupied setpoint, etc.
        AlertCounts,
        DaliEmergencyTestReport
    }
}
