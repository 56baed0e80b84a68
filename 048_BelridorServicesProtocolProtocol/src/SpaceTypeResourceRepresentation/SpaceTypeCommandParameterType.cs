/*
 * Parameter kinds for space type commands; OccupancyLevelType and OccupancyLevelValue are separate
 * entries.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    public enum SpaceTypeCommandParameterType
    {
        Unknown = 0,
        ChangeImmediately = 1,
        OccupancyLevelType = 2,
        OccupancyLevelValue = 3
    }
}
