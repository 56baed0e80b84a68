using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// Specifies type of time clock offset type of an astronomic event
    /// </summary>
    [DataContract]
    public enum TimeClockOffsetType
    {
        /// <summary>
        /// Time clock offset type not known.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Time clock event occurs at this time.
        /// </summary>
        [EnumMember]
        At = 1,
        /// <summary>
        /// Time clock event occurs before this time.
        /// </summary>
        [EnumMember]
        Before = 2,
        /// <summary>
        /// Time clock event occurs after this time.
        /// </summary>
        [EnumMember]
        After = 3,
    }
}
