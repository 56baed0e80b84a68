using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// Specifies the Hyperion manual override behavior.
    /// </summary>
    [DataContract]
    public enum HyperionManualOverrideBehavior
    {
        /// <summary>
        /// Unknown behavior.
        /// </summary>
        [EnumMember]
        Unknown = 0,
        /// <summary>
        /// Disable Hyperion during manual override for a specified number of minutes.
        /// </summary>
        [EnumMember]
        DisableForFixedMinutes = 1,
        /// <summary>
        /// Disable Hyperion until the end of the schedule (Occupied period).
        /// </summary>
        [EnumMember]
        DisableUntilEndSchedule = 2
    }
}
