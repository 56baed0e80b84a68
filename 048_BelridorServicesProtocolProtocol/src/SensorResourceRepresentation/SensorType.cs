/*
 * Bit flags for sensor kinds, so one value can name several kinds at once; each member uses its
 * own bit, from bit 0 to bit 22.
 */
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation
{
    [DataContract]
    [Flags]
    public enum SensorType
    {
        /// <summary>
        /// A combination such as Occupancy | LightLevel is 3, and DataContractSerializer writes it
        /// as the names separated by spaces. Test membership with a mask or HasFlag, since
        /// HasFlag(Unknown) is always true.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Occupancy = 1 << 0,
        [EnumMember]
        LightLevel = 1 << 1,
        [EnumMember]
        Infrared = 1 << 2,
        [EnumMember]
        Partition = 1 << 3,
        [EnumMember]
        ContactClosureInput = 1 << 4,
        [EnumMember]
        Vacancy = 1 << 5,
        [EnumMember]
        FullSecurity = 1 << 6,
        [EnumMember]
        FlashSecurity = 1 << 7,
        [EnumMember]
        RFOccupancy = 1 << 8,
        [EnumMember]
        RFVacancy = 1 << 9,
        [EnumMember]
        RFDaylight = 1 << 10,
        [EnumMember]
        Pico = 1 << 11,
        [EnumMember]
        RFTemperature = 1 << 12,
        [EnumMember]
        EmergencyLightingInterface = 1 << 13,
        [EnumMember]
        RFShadowSensor =1 << 14,
        [EnumMember]
        RFMullionSensor = 1 << 15,
        [EnumMember]
        RFPartialOnOccSensor = 1 << 16,
        [EnumMember]
        Humidity = 1 << 17,
        [EnumMember]
        QSTemperature = 1 << 18,
        [EnumMember]
        OccupancyVacancy = 1 << 19,
        [EnumMember]
        OccDaylightSensor = 1 << 20,
        [EnumMember]
        VacDaylightSensor = 1 << 21,
        /// <summary>
        /// 1 &lt;&lt; 22 is 4194304; an int has room for bits up to 1 &lt;&lt; 30, since 1 &lt;&lt;
        /// 31 turns negative.
        /// </summary>
        [EnumMember]
        MomentarySwitch = 1 << 22
    }
}
