/*
 * Lock state of a device, separating emergency from non-emergency locks; zero is Unknown.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    public enum DeviceLockState
    {
        Unknown,
        Unlocked,
        NonEmergencyLocked,
        EmergencyLocked
    }
}
