/*
 * Connection state of a runtime client. It is marked DataContract and every member EnumMember, so
 * DataContractSerializer writes each value by its member name.
 */
using System.Runtime.Serialization;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    [DataContract]
    public enum RuntimeClientStatus
    {
        [EnumMember]
        Unknown,
        [EnumMember]
        Connected,
        [EnumMember]
        Disconnected
    }
}
