/*
 * Alert kinds defined as single-bit flags, so several can be combined in one value. Each kind has
 * an I18NInformation key and EnumMember. Kinds marked AlertScope(SystemWide) are tagged
 * system-wide, while the rest carry no scope attribute.
 */
using System;
using System.Runtime.Serialization;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    // Please refer to DTR#5007 before adding new alert type.
    [Flags]
    [DataContract]
    public enum AlertTypes
    {
        /// <summary>
        /// Unknown is 0, so it is part of every value, and HasFlag(Unknown) returns true for any
        /// alert.
        /// </summary>
        [I18NInformation(1261)]
        [EnumMember]
        Unknown = 0x00,
        [I18NInformation(20929)]
        [EnumMember]
        LampFailure = 0x01,
        [I18NInformation(20940)]
        [EnumMember]
        LampNearingEndOfLife = 0x02,
        [I18NInformation(20928)]
        [EnumMember]
        DevicesNotResponding = 0x04,
        [I18NInformation(20927)]
        [EnumMember]
        BallastFailure = 0x08,
        [I18NInformation(20937)]
        [EnumMember]
        LowBattery = 0x10,
        [I18NInformation(20938)]
        [EnumMember]
        [AlertScope(AlertScopeType.SystemWide)]
        LoadshedState = 0x20,
        [I18NInformation(20941)]
        [EnumMember]
        LightLevelAlarm = 0x40,
        [I18NInformation(25799)]
        [EnumMember]
        [AlertScope(AlertScopeType.SystemWide)]
        MinimumFreeDiskSpace = 0x80,
        [I18NInformation(25850)]
        [EnumMember]
        [AlertScope(AlertScopeType.SystemWide)]
        QReportingStatus = 0x100,
        [I18NInformation(28948)]
        [EnumMember]
        ChangeoverTemperatureSensorFault = 0x200,
        [I18NInformation(28949)]
        [EnumMember]
        CannotReachSetPoint = 0x400,
        [I18NInformation(28950)]
        [EnumMember]
        FreezeProtectionActive = 0x800,
        [I18NInformation(28951)]
        [EnumMember]
        InvalidWaterTemperature = 0x1000,
        [I18NInformation(29583)]
        [EnumMember]
        NoHvacCommunication = 0x2000,
        [I18NInformation(28948)]
        [EnumMember]
        DALIEmergencyTestFailure = 0x4000,
        /// <summary>
        /// 0x7fff is the OR of every bit from 0x01 to 0x4000, so a value that combines all the
        /// other kinds equals ProcessorNotResponding. HasFlag(ProcessorNotResponding) is therefore
        /// true only when all of those bits are set.
        /// </summary>
        [I18NInformation(31601)]
        [EnumMember]
        [AlertScope(AlertScopeType.SystemWide)]
        ProcessorNotResponding = 0x7fff,
        // members named by 007, written here; numbers not in the first commit
        DidLampsNotReset = 0x8000,
    }
}
