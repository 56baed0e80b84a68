/*
 * Phases of a project transfer; the numbers give no running order, since Precompile is 3, after
 * Send at 2.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [DataContract]
    public enum TransferPhase
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Compile = 1,
        [EnumMember]
        Send = 2,
        [EnumMember]
        Precompile = 3
    }
}
