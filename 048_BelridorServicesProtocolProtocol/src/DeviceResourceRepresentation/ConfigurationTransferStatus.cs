/*
 * Whether a device needs its configuration transferred again; NotRequired is 0.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    public enum ConfigurationTransferStatus
    {
        NotRequired,
        Required
    }
}
