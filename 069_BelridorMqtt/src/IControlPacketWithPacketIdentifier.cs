/*
 * Packets that carry a packet identifier, which may be null.
 */
namespace Belridor.Mqtt;

internal interface IControlPacketWithPacketIdentifier : IControlPacket
{
    ushort? PacketIdentifier { get; set; }
}
