/*
 * Names the parameters an area command can carry, such as level, scene number, time range and
 * occupancy settings.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    public enum AreaCommandParameterType
    {
        Unknown,
        ChangeImmediately,
        EndDateTime,
        Level,
        NumberOfAlertsToGet,
        OccupancyLevelType,
        OccupancyLevelValue,
        SceneNumber,
        StartDateTime,
        WhiteTuningLevel
    }
}
