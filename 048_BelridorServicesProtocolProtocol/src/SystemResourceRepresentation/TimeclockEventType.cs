/*
 * Time clock event kinds, FixedTime or Astronomic, written by member name by
 * DataContractSerializer.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [DataContract]
    public enum TimeclockEventType
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        FixedTime = 1,
        [EnumMember]
        Astronomic = 2
    }
}
