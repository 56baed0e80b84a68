/*
 * Level of an area in the site hierarchy, from a single leaf area up to a campus; zero is Unknown.
 */
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [DataContract]
    public enum AreaType
    {
        Unknown,
        Leaf,
        Campus,
        Building,
        Floor,
        Quad,
        Region,
        ViveBuilding,
        LimelightBuilding
    }
}
