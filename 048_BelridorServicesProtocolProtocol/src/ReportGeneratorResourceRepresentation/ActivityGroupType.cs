/*
 * Groups used to sort activity report entries, such as lights, shades, schedules, users and HVAC,
 * with values 0–19 all defined.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Runtime.Serialization;

    /// <summary>
    /// With DataContract on the enum, only members marked EnumMember serialize, so a value outside
    /// 0–19, such as (ActivityGroupType)20, throws under DataContractSerializer.
    /// </summary>
    [DataContract]
    public enum ActivityGroupType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Lights = 1,
        [EnumMember]
        Shades = 2,
        [EnumMember]
        OccupancyAndAfterHours = 3,
        [EnumMember]
        DeviceControl = 4,
        [EnumMember]
        Schedules = 5,
        [EnumMember]
        AlertsAndDiagnostics = 6,
        [EnumMember]
        Daylighting = 7,
        [EnumMember]
        Tuning = 8,
        [EnumMember]
        QuickControls = 9,
        [EnumMember]
        LoadShed = 10,
        [EnumMember]
        PartitionWalls = 11,
        [EnumMember]
        AreaGroups = 12,
        [EnumMember]
        Sequences = 13,
        [EnumMember]
        Variables = 14,
        [EnumMember]
        Users = 15,
        [EnumMember]
        Hyperion = 16,
        [EnumMember]
        HVAC = 17,
        [EnumMember]
        ColorTempLights = 18,
        /// <summary>
        /// DataContractSerializer writes the member name while DataContractJsonSerializer writes
        /// the number, so both must stay fixed.
        /// </summary>
        [EnumMember]
        GPDVariables = 19,
    }
}
