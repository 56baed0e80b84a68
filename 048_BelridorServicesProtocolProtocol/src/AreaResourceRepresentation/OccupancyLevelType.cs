/*
 * What an occupancy change applies: a light level, a scene, or nothing.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum OccupancyLevelType
    {
        Unknown,
        LightLevel,
        Scene,
        Unaffected
    }
}
