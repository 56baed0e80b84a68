using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    /// <summary>
    /// Represents the schedule's type.
    /// </summary>
    [DataContract]
    public enum ScheduleType
    {
        /// <summary>
        /// Unknown schedule type.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Specific calendar date type.
        /// </summary>
        [EnumMember]
        ByDate = 1,
        /// <summary>
        /// Day of the week type.
        /// </summary>
        [EnumMember]
        DayOfWeek = 2
    }
}
