/*
 * Whether occupancy control is enabled; zero is Unknown, not Disabled.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum OccupancyMode
    {
        Unknown,
        Disabled,
        Enabled
    }
}
