/*
 * Gives the combined override state of the sensor, serialized by member name through
 * DataContractSerializer.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    /// The overall overrides status of the Hyperion sensor.
    /// </summary>
    [DataContract]
    public enum HyperionSensorOverrideStatus
    {
        /// <summary>
        /// All Overrides are disabled.
        /// </summary>
        [EnumMember]
        Disabled = 0,

        /// <summary>
        /// All Overrides are enabled.
        /// </summary>
        [EnumMember]
        Enabled,

        /// <summary>
        /// Unknown is 2, not 0, so an unset field reads as Disabled.
        /// </summary>
        [EnumMember]
        Unknown,

        /// <summary>
        /// Mixeed
        /// </summary>
        [EnumMember]
        Mixed
    }
}
