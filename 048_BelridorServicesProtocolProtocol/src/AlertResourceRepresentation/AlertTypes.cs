/*
 * Combinable bit flags for alert kinds. Each member from LampFailure at 1 to
 * DALIEmergencyTestFailed at 16384 is a distinct power of two, e.g. LowBattery | LightLevelAlarm
 * is 16 | 64 = 80.
 */
#nullable disable
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation
{
    [DataContract]
    [Flags]
    public enum AlertTypes
    {
        Unknown = 0,                                            // Deprecated : Unknown
        LampFailure = 0b1 << 0,                                 // Deprecated : LampNotResponding
        LampNearingEndOfLife = 0b1 << 1,
        DevicesNotResponding = 0b1 << 2,                        // no longer used in production.  Retained for legacy purposes
        BallastFailure = 0b1 << 3,                              // Deprecated : BallastNotResponding
        LowBattery = 0b1 << 4,
        LoadshedState = 0b1 << 5,
        LightLevelAlarm = 0b1 << 6,
        MinimumFreeDiskSpace = 0b1 << 7,                        // Deprecated : MinimumDiskSpace
        QReportingStatus = 0b1 << 8,
        ChangeoverTemperatureSensorFault = 0b1 << 9,
        CannotReachSetPoint = 0b1 << 10,
        FreezeProtectionActive = 0b1 << 11,
        InvalidWaterTemperature = 0b1 << 12,
        NoHvacCommunication = 0b1 << 13,
        DALIEmergencyTestFailed = 0b1 << 14,
        /// <summary>
        /// (0b1 &lt;&lt; 15) - 1 is 32767, which has all fifteen kind bits set. HasFlag of any
        /// single kind is therefore true for it, and only an equality test tells it apart.
        /// </summary>
        ProcessorNotResponding = (0b1 << 15) - 1 // special case for Export/Import
    }
}
