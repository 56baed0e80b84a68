/*
 * Kind of item a graphical object stands for: switch leg, switch-leg group or fixture assignment;
 * zero is Unknown.
 */
#nullable disable
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [DataContract]
    public enum GraphicalObjectItemType
    {
        Unknown,
        GraphicalSwitchLeg,
        GraphicalSwitchLegGroup,
        GraphicalFixtureAssignment
    }
}
