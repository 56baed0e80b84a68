/*
 * Whether room automation is enabled or disabled; zero is Unknown.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum RoomAutomationState
    {
        Unknown,
        Enable,
        Disable
    }
}
