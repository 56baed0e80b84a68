/*
 * Lists the commands a client can send to an area. They cover scene, level, raise/lower and
 * color-temperature control, daylighting and partition walls, ballast addressing, device locking
 * and identify, and queries for devices, alerts, time-clock events and associated systems. Members
 * are numbered by position from Unknown at 0.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    public enum AreaCommandType
    {
        Unknown,
        ActivateSceneWithoutFadeAndDelay,
        AreaSearch,
        ClosePartitionWalls,
        DisableDaylighting,
        EnableDaylighting,
        EnterBallastAddressingMode,
        ExitBallastAddressingMode,
        FinalizeAddressingMode,
        GetAffectingTimeClocks,
        GetAllAreas,
        GetAreasAffectedByBallastAddressing,
        GetDevices,
        GetFirstNAlerts,
        GetGraphicalObjects, // Only used in processor. Device object is supported only.
        GetGraphicalRegions, // Only used in processor. Device object is supported only.
        GetNextNTimeclockEventOccurrencesAfterDateTime,
        GetTimeClockEventOccurrencesForTimePeriod,
        GotoColorTemperatureLevel,
        GotoLevel,
        GoToWhiteTuningLevel,
        LockDevices,
        Lower,
        LowerColorTemperature,
        MultipleGoToLevel,
        OpenPartitionWalls,
        Raise,
        RaiseColorTemperature,
        ResetLampHours,
        SetOccupiedLevel,
        SetUnoccupiedLevel,
        StartFixtureTypeIdentify,
        Stop,
        StopColorTemperature,
        StopFixtureTypeIdentify,
        UnlockDevices,
        UpdateFastDaylighting,
        UpdateScene,
        /// <summary>
        /// These two follow UpdateScene out of alphabetical order and take 38 and 39. Sorting them
        /// in after GetAreasAffectedByBallastAddressing would renumber GetDevices and everything
        /// after it.
        /// </summary>
        GetAssociatedSystem,
        GetAssociatedDaliEmergencyFixtureCount
    }
}
