/*
 * Carries the packet identifier and success flag of a finished QoS 1 or QoS 2 publish.
 */
namespace Belridor.Mqtt;

public class PublishCompleteEventArgs : PacketIdentifierEventArgs
{
    internal PublishCompleteEventArgs(ushort packetIdentifier, bool succeeded)
        : base(packetIdentifier, succeeded)
    {
    }
}
