/*
 * Packet contract: a type tag, dispatch to receive or send visitors, self-validation and
 * serialization through an IByteWriter.
 */
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

internal interface IControlPacket
{
    ControlPacketType ControlPacketType { get; }

    void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor);

    void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor);

    void Validate();

    void WriteData(IByteWriter byteWriter);
}
