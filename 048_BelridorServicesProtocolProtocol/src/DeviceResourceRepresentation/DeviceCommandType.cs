/*
 * Device commands: assign or unassign an address, start or stop identify, retransfer the
 * configuration.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    public enum DeviceCommandType
    {
        Unknown,
        AssignAddress,
        StartIdentify,
        StopIdentify,
        UnassignAddress,
        RetransferConfiguration
    }
}
