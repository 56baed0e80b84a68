/*
 * Progress states of a long-running operation; DataContractSerializer writes the member names, and
 * the default is NotStarted, the zero value.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProgressResourceRepresentation
{
    [DataContract]
    public enum ProgressResourceStatus
    {
        [EnumMember]
        NotStarted = 0,
        [EnumMember]
        InProgress = 1,
        [EnumMember]
        Complete = 2,
        [EnumMember]
        Failed = 3,
        [EnumMember]
        Cancelled = 4
    }
}
