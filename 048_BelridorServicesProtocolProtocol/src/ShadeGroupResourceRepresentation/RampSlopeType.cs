/*
 * Ramp slope setting (Default, Conservative or Custom), with zero meaning Unknown;
 * DataContractSerializer writes the names.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [DataContract]
    public enum RampSlopeType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Default = 1,
        [EnumMember]
        Conservative = 2,
        [EnumMember]
        Custom = 3
    }
}
