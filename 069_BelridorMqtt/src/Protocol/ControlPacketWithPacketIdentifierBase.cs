/*
 * Adds a two-byte packet identifier as the variable header of the packet types that carry one.
 * Writing throws NoPacketIdentifierException when no identifier is set, even if
 * PacketIdentifierOptional is true. Validation requires an identifier unless
 * PacketIdentifierOptional is true. Parsing reads the identifier with the reader's
 * most-significant-first ushort read.
 */
using Belridor.Mqtt.Exceptions;

namespace Belridor.Mqtt.Protocol
{
    /// <summary>
    /// Provides shared behavior and properties for Control Packets that contain packet identifiers.
    /// </summary>
    internal class ControlPacketWithPacketIdentifierBase : ControlPacketBase, IControlPacketWithPacketIdentifier
    {
        protected ControlPacketWithPacketIdentifierBase(ControlPacketType controlPacketType, IProtocolBehavior protocolBehavior)
            : base(controlPacketType, protocolBehavior)
        {
        }

        /// <summary>
        /// Gets or sets a nullable unsigned 16-bit packet identifier.
        /// </summary>
        public ushort? PacketIdentifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the packet identifier is optional.
        /// </summary>
        protected bool PacketIdentifierOptional { get; set; }

        /// <inheritdoc />
        protected override void ParseVariableHeader(IByteReader byteReader)
        {
            ParsePacketIdentifier(byteReader);
        }

        /// <inheritdoc />
        protected override void InternalValidate()
        {
            if (!PacketIdentifierOptional)
            {
                if (!PacketIdentifier.HasValue)
                {
                    throw new ProtocolValueNullException("PacketIdentifier", "in packets with a mandatory packet identifier");
                }
            }

            // Kept last so that Validated is set only after the identifier check has passed.
            base.InternalValidate();
        }

        /// <inheritdoc />
        protected override void WriteVariableHeader(IByteWriter byteWriter)
        {
            WritePacketIdentifier(byteWriter);
        }

        /// <summary>
        /// Parses the packet identifier from the variable header.
        /// </summary>
        /// <param name="byteReader">
        /// IByteReader instance containing the packet data
        /// </param>
        protected void ParsePacketIdentifier(IByteReader byteReader)
        {
            // A closed stream yields null rather than 0, so a packet without a complete
            // identifier carries no identifier value.
            PacketIdentifier = byteReader.TryReadUShort(out var packetIdentifier) ? packetIdentifier : (ushort?) null;
        }

        /// <summary>
        /// Writes the packet identifier to the variable header.
        /// </summary>
        /// <param name="byteWriter">
        /// IByteWriter instance to write the data.
        /// </param>
        protected void WritePacketIdentifier(IByteWriter byteWriter)
        {
            if (!PacketIdentifier.HasValue)
            {
                throw new NoPacketIdentifierException();
            }

            // Goes out through the writer's ushort overload; in StreamByteWriter, 258 is written
            // as 0x01 then 0x02.
            byteWriter.Write(PacketIdentifier!.Value);
        }
    }
}
