/*
 * Provides the framing shared by every control packet. Each packet starts with a fixed header byte
 * holding the type in its high four bits and flags in its low four, then a variable-length
 * remaining length, then a type-specific variable header and payload. Subclasses override the
 * Write and Parse hooks; WriteData and ParseReadData call those hooks in a fixed order and handle
 * the framing around them. Validate runs InternalValidate only while Validated is false and
 * refuses packets that only the server sends. WriteData does not call Validate itself.
 */
using System;
using Belridor.Mqtt.Exceptions;

namespace Belridor.Mqtt.Protocol
{
    /// <summary>
    /// Defines the shared behavior and properties of MQTT Control Packets.
    /// </summary>
    internal class ControlPacketBase : IControlPacket
    {
        private const byte remainingLengthExtensionBitMask = 0x80;

        protected ControlPacketBase(ControlPacketType controlPacketType, IProtocolBehavior protocolBehavior)
        {
            ControlPacketType = controlPacketType;
            ProtocolBehavior = protocolBehavior;
        }

        /// <summary>
        /// Gets the Control Packet Type Information.
        /// </summary>
        public ControlPacketType ControlPacketType { get; private set; }

        /// <summary>
        /// Gets the number of bytes in the packet after the remaining length buffer.
        /// </summary>
        public int PacketLength { get; private set; }

        /// <summary>
        /// Gets the <i>IProtocolBehavior</i> instance overriding MQTT protocol default behavior for
        /// this instance of the MQTT client.
        /// </summary>
        protected IProtocolBehavior ProtocolBehavior { get; private set; }

        /// <summary>
        /// Gets or sets a bool indicating whether this instance has been validated and is ready to be sent or not.
        /// </summary>
        protected bool Validated { get; set; }

        /// <summary>
        /// Validates the packet and throws an exception if it is not valid to be sent.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Thrown when calling this method on a packet that can only be received from the server.
        /// </exception>
        public void Validate()
        {
            // Packet types that flow both ways may be validated; only ServerToClient types are
            // refused.
            if (ControlPacketType.DirectionOfFlow == DirectionOfFlow.ServerToClient)
            {
                throw new InvalidOperationException("Validate should only be called for packets that go from client to server");
            }

            // A packet that is already validated skips the checks; subclasses clear Validated when
            // their fields change.
            if (!Validated)
            {
                InternalValidate();
            }
        }

        /// <summary>
        /// Writes the MQTT packet data to the specified <i>IByteWriter</i>.
        /// </summary>
        /// <param name="byteWriter">
        /// An IByteWriter instance to write the data to.
        /// </param>
        public void WriteData(IByteWriter byteWriter)
        {
            // writing the packet the writes the variable header and payload to a buffer
            // so we can compute the packet length that must go in the remaining length value in the fixed header.
            using (var byteWriterForVariableHeaderAndPayload = new MemoryStreamByteWriter())
            {
                // The body goes into a memory buffer first because the remaining length, which
                // comes before it on the wire, must be known before the body is sent.
                WriteVariableHeader(byteWriterForVariableHeaderAndPayload);
                WritePayload(byteWriterForVariableHeaderAndPayload);

                // read the contents of the packet into this bytes array to compute the packet length
                var packetBytes = byteWriterForVariableHeaderAndPayload.ToArray();
                // PacketLength is overwritten here, so after a write it holds the body length of
                // the most recent write.
                PacketLength = packetBytes.Length;

                // fixed header
                byteWriter.Write(ByteUtilities.Create(ControlPacketType.Value, CreateFixedHeaderFlags()));

                // remaining length,
                WriteRemainingLength(byteWriter);

                // packet contents
                byteWriter.Write(packetBytes);
            }

            // Called after the whole packet, header and length included, has been written, giving
            // the writer one completion signal per packet.
            byteWriter.WriteComplete();
        }

        /// <summary>
        /// Provides the control packet behavior for visitors accepting server to client packets.
        /// </summary>
        /// <param name="receivableControlPacketVisitor">
        /// A <i>IReceivableControlPacketVisitor</i> instance accepting this control packet.
        /// </param>
        public virtual void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
        {
        }

        /// <summary>
        /// Provides the control packet behavior for visitors accepting client to server packets.
        /// </summary>
        /// <param name="sendableControlPacketVisitor">
        /// A <i>ISendableControlPacketVisitor</i> instance accepting this control packet.
        /// </param>
        public virtual void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
        {
        }

        /// <summary>
        /// Override to provide control packet specific functionality.
        /// </summary>
        protected virtual Nibble CreateFixedHeaderFlags()
        {
            return ControlPacketType.FixedHeaderFlagsValue;
        }

        /// <summary>
        /// Parses the reads data.
        /// </summary>
        /// <param name="fixedHeaderByte">The fixed header byte.</param>
        /// <param name="byteReader">The byte reader.</param>
        protected void ParseReadData(byte fixedHeaderByte, IByteReader byteReader)
        {
            // Order matters: the header flags are checked first, then the remaining length is
            // read. Only then is the reader's counter reset, so afterwards it counts just the
            // variable header and payload bytes that PacketLength describes.
            ParseReadFixedHeaderFlags(fixedHeaderByte);
            ParseRemainingLength(byteReader);

            // the byte counter starts again for the variable header and payload.
            byteReader.ResetBytesReadCounter();
            ParseVariableHeader(byteReader);
            ParsePayload(byteReader);
        }

        /// <summary>
        /// Override to provide control packet specific validation.
        /// </summary>
        protected virtual void InternalValidate()
        {
            Validated = true;
        }

        /// <summary>
        /// Override to provide control packet specific functionality.
        /// </summary>
        protected virtual void ParsePayload(IByteReader byteReader)
        {
        }

        /// <summary>
        /// Override to provide control packet specific functionality.
        /// </summary>
        protected virtual void ParseReadFixedHeaderFlags(byte fixedHeaderByte)
        {
            // Example: PUBREL expects flags 2, so a fixed header byte of 0x62 passes and 0x60
            // throws.
            var fixedHeaderFlags = fixedHeaderByte.GetLeastSignificantNibble();

            if (fixedHeaderFlags != ControlPacketType.FixedHeaderFlagsValue)
            {
                throw new InvalidProtocolValueException(fixedHeaderFlags, $"Fixed Header Flags for Control Packet Type: {ControlPacketType.ProtocolName}");
            }
        }

        /// <summary>
        /// Override to provide control packet specific functionality.
        /// </summary>
        protected virtual void ParseVariableHeader(IByteReader byteReader)
        {
        }

        /// <summary>
        /// Override to provide control packet specific functionality.
        /// </summary>
        protected virtual void WritePayload(IByteWriter byteWriter)
        {
        }

        /// <summary>
        /// Override to provide control packet specific functionality.
        /// </summary>
        protected virtual void WriteVariableHeader(IByteWriter byteWriter)
        {
        }

        private void ParseRemainingLength(IByteReader byteReader)
        {
            // the remaining length is encoded in up to 4 bytes, 7 bits per byte,
            // the most significant bit of each byte indicating that another byte follows.
            const int maxMultiplier = 128 * 128 * 128;

            byte currentByte;
            var value = 0;
            var multiplier = 1;

            // Each byte adds its low seven bits times 128 raised to its position; the bytes 0xC1
            // 0x02 give 65 * 1 + 2 * 128 = 321.
            do
            {
                // After four bytes the multiplier is 128^4, which exceeds maxMultiplier, so a
                // fifth byte is rejected, as is a stream that closes partway through the length;
                // the largest value is therefore 268,435,455.
                if (multiplier > maxMultiplier || !byteReader.TryReadByte(out currentByte))
                {
                    throw new MalformedRemainingLengthException();
                }

                value += (currentByte & 127) * multiplier;
                multiplier *= 128;
            } while ((currentByte & remainingLengthExtensionBitMask) != 0);

            PacketLength = value;
        }

        private void WriteRemainingLength(IByteWriter byteWriter)
        {
            var protocolMaxPacketLength = ProtocolBehavior.EffectiveMaxPacketLength;

            // The limit comes from the protocol behaviour and is checked before any length byte is
            // written, although the fixed header byte has already gone out by then.
            if (PacketLength > protocolMaxPacketLength)
            {
                throw new PacketLengthTooLongException(protocolMaxPacketLength);
            }

            // now write the length value.
            var x = PacketLength;

            // Mirrors ParseRemainingLength. For 321, 321 % 128 = 65 with 2 left over, so 65 | 0x80
            // = 0xC1 is written, then 0x02. The do-while writes a single 0x00 for an empty body.
            do
            {
                var encodedByte = (byte) (x % 0x80);
                x /= 0x80;

                if (x > 0)
                {
                    encodedByte |= 0x80;
                }

                byteWriter.Write(encodedByte);
            } while (x > 0);
        }
    }
}
