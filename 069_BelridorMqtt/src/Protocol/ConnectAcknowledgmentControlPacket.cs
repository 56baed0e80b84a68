/*
 * Decodes the broker's connect acknowledgment. Its variable header is two bytes: a flags byte
 * whose bit 0 says whether the broker kept a session, then a return code. Parse expects the caller
 * to have read the fixed header byte already. It builds the packet and hands it to
 * ControlPacketBase.ParseReadData, which checks the header flags, reads the remaining length and
 * then calls ParseVariableHeader here. If the stream closes partway, parsing stops quietly and the
 * properties keep their defaults. Accept lets a receiving visitor dispatch on the packet type.
 */
namespace Belridor.Mqtt.Protocol
{
    /// <summary>
    /// Represents an MQTT Connect Acknowledgment Control Packet
    /// </summary>
    internal class ConnectAcknowledgmentControlPacket : ControlPacketBase
    {
        private const byte sessionPresentConnectAcknowledgeFlagMask = 0x1; // bit 0

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectAcknowledgmentControlPacket"/> class.
        /// </summary>
        public ConnectAcknowledgmentControlPacket(IProtocolBehavior protocolBehavior)
            : base(ControlPacketType.ConnectAcknowledgment, protocolBehavior)
        {
        }

        /// <summary>
        /// Gets the Connect Return Code value of the return packet.
        /// </summary>
        public ConnectReturnCode ConnectReturnCode { get; private set; }

        /// <summary>
        /// Gets the Session Present flag of the return packet.
        /// </summary>
        public bool SessionPresent { get; private set; }

        /// <inheritdoc />
        public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
        {
            receivableControlPacketVisitor.VisitConnectAcknowledgment(this);
        }

        /// <inheritdoc />
        protected override void ParseVariableHeader(IByteReader byteReader)
        {
            // connect acknowledge flags
            if (byteReader.TryReadByte(out var sessionPresentByte))
            {
                // Only bit 0 is tested and the other bits are ignored, so 0x01 and 0x03 both give
                // true, while 0x00 gives false.
                SessionPresent = (sessionPresentByte & sessionPresentConnectAcknowledgeFlagMask) > 0;
            }
            else
            {
                // nothing to do - stream was closed before data received
                return;
            }

            // return code
            if (byteReader.TryReadByte(out var connectReturnCodeByte))
            {
                // Reached only after the flags byte was read; if this read fails,
                // ConnectReturnCode keeps its default.
                ConnectReturnCode = ConnectReturnCode.GetFromByteValue(connectReturnCodeByte);
            }
        }

        /// <summary>
        /// Parses the byte values from an MQTT connect acknowledgement packet and creates a ConnectAckPacket instance.
        /// the connect control packet flags byte should be the first byte that has already been read from the Stream
        /// byteReader - This method will continue reading from the reader after that.
        /// </summary>
        /// <param name="fixedHeaderByte">
        /// A Byte containing the Control Packet Type and Flags of an MQTT packet.
        /// </param>
        /// <param name="byteReader">
        /// A ByteReader containing an MQTT packet.
        /// </param>
        /// <param name="protocolBehavior">
        /// An IProtocolBehavior to use to override default protocol behavior.
        /// </param>
        /// <returns>
        /// A ConnectAcknowledgmentControlPacket representing the packet read from the stream.
        /// </returns>
        public static ConnectAcknowledgmentControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
        {
            var connectAcknowledgmentControlPacket = new ConnectAcknowledgmentControlPacket(protocolBehavior);
            connectAcknowledgmentControlPacket.ParseReadData(fixedHeaderByte, byteReader);

            return connectAcknowledgmentControlPacket;
        }
    }
}
