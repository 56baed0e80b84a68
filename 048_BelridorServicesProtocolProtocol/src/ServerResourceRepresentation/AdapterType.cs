/*
 * Network adapter kinds, written by name by DataContractSerializer; a value with no member, such
 * as 3, fails to serialize.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    /// <summary>
    /// Specifies the type of network adapter
    /// </summary>
    [DataContract]
    public enum AdapterType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Ethernet = 1,
        [EnumMember]
        WiFi = 2
    }
}
