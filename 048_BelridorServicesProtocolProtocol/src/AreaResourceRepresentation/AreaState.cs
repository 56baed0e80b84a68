/*
 * Status of an area, covering lifecycle (new, active, removed) and connection (connected,
 * disconnected, reconnected); zero is Unknown.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum AreaState
    {
        Unknown,
        Active,
        Inactive,    // Only used with Occupancy Settings for definitie
        New,
        Removed,
        Connected,
        Disconnected,
        Reconnected
    }
}
