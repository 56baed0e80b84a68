/*
 * Background kind of a graphical region, held in a single byte through the byte base type; zero is
 * Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [DataContract]
    public enum BackgroundType : byte
    {
        Unknown = 0,
        Default,
        Generic,
        Floorplan,
        Perimeter,
    }
}
