/*
 * Astronomic event kinds; Sunrise is 2000 and Sunset is 2001, so casting 1 or 2 yields no defined
 * member and fails DataContract serialization.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    /// <summary>
    /// Represents the type of astronomic event.
    /// </summary>
    [DataContract]
    public enum AstronomicEventType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Sunrise = 2000,
        [EnumMember]
        Sunset = 2001
    }
}
