/*
 * Daylighting state of an area; Off is 0, so an unset field reads as Off rather than Unknown.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum DaylightingState
    {
        Off,
        On,
        Unknown,    // Region not found or other error; roll-up baseline
        Mixed   // Roll-up state
    }
}
