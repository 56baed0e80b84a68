/*
 * Hyperion modes of a shade group; Bright is 4, after Unreliable at 3, so the values follow no
 * brightness order.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [DataContract]
    public enum HyperionMode
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Dark = 1,
        [EnumMember]
        Sunny = 2,
        [EnumMember]
        Unreliable = 3,
        [EnumMember]
        Bright = 4,
        [EnumMember]
        Inactive = 5,
        [EnumMember]
        HoldVisor = 6
    }
}
