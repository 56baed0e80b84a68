/*
 * Commands for DALI emergency testing: test one group or controller, auto-assign test groups, or
 * stop all running groups.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    public enum DaliEmergencyTestCommandType
    {
        Unknown,
        TestThisDaliEmergencyTestGroup,
        AutoAssignTestGroups,
        TestDALIEmergencySwithLegController,
        StopAllTestGroupRunning
    }
}
