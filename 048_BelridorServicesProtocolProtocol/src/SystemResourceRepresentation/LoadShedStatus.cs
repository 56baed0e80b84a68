/*
 * Load shed status: Disabled is 1, Enabled is 2 and zero is Unknown; DataContractSerializer writes
 * the names.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [DataContract]
    public enum LoadShedStatus
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Disabled = 1,
        [EnumMember]
        Enabled = 2
    }
}
