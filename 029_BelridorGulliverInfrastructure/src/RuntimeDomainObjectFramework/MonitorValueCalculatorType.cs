/*
 * Kinds of monitor value calculators. No member has an explicit value, so each takes its position
 * counted from zero: Direct is 0, Aggregation is 1, and the last,
 * SpaceUtilizationCalculatorForViveRootArea, is 44.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Serializable lets the runtime serializers write this enum. Because the values are implicit,
    /// inserting or reordering a member changes the number of every member after it.
    /// </summary>
    [Serializable]
    public enum MonitorValueCalculatorType
    {
        /// <summary>
        /// Direct is 0, the value an unset field of this type holds.
        /// </summary>
        Direct,
        Aggregation,
        AreaOnOff,
        PowerAndEnergySavingsAggregation,
        LampFailure,
        DeviceStateForConnectedDevices,
        CurrentLoadShedAmount,
        NonLoadSheddingPower,
        LoadShedEnabled,
        LampStatus,
        DeviceState,
        BallastStatus,
        DeviceFailure,
        DALIEmergencySwitchLegStatus,
        LampsNearingEndOfLife,
        LampSettingsAggregation,
        SensorGroupReading,
        SensorGroupFaultState,
        AlertCount,
        PowerUsageBySquareFeetAggregation,
        FailedBallastsCount,
        SWLCDaylightingCap,
        SpaceUtilizationAggregation,
        VariableStatesCalculator,
        DeviceStateForConnectedBallasts,
        LampHoursRemainingCalculator,
        OccupancySensorStatus,
        HyperionModeAndStatusCalculatorType,
        TargetLightLevelWithoutBlinkWarn,
        FutureHyperionInformationCalculatorType,
        CompositeAlertCount,
        AreaVariableStatesCalculator,
        GPDRoomStatusCalculator,
        CompositeVariableStatesCalculator,
        RoomAutomationStateCalculator,
        DoNotDisturbModeCalculator,
        CalculatedHVACCallStatus,
        HVACFaultStatusCalculator,
        SpaceUtilizationCalculatorForCompositeBuilding,
        WhiteTuningLevelCalculator,
        CompositeAreaOccupancyStatusCalculator,
        CompositeAreaOccupancyMode,
        CompositeAreaOnOff,
        DaliEmergencyGroupTestRunning,
        /// <summary>
        /// A kind appended after this member takes 45 and leaves every existing number unchanged.
        /// </summary>
        SpaceUtilizationCalculatorForViveRootArea
    }
}
