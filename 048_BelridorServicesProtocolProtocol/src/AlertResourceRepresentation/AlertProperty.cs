/*
 * Names the fields an alert can carry, such as the affected ballast, sensor, device, lamp, time
 * clock, processor or group, plus troubleshooting and test details. Numbering is implicit from
 * Unknown at 0, so a member's value is its list position and inserting one shifts all later
 * values.
 */
#nullable disable

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
    public enum AlertProperty
    {
        Unknown,
        BallastName,
        BallastModel,
        SensorName,
        SensorType,
        SensorModel,
        DeviceName,
        DeviceType,
        DeviceModel,
        LampName,
        LampType,
        LampsNearingEOL,
        CurrentLightLevelState,
        ExpectedLightLevelState,
        TimeClockName,
        LoadShedStatus,
        TroubleshootTip,
        RuntimeClientStatus,
        MinimumDiskSpace,
        AssignableObjectID,
        LampHoursRemaining,
        GroupName,
        LoadsAffected,  // deprecated 16.0 app alert feedback: schema versions < 1.9, GET by-preset: schema versions < 1.96
        Description,    // deprecated 16.0 app alert feedback: schema versions < 1.9, GET by-preset: schema versions < 1.96
        TestType,
        ProcessorDetails,
        SerialNumber
    }
}
