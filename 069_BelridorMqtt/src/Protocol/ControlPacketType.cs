/*
 * Describes the fourteen control packet types as fixed shared instances. Each one holds its
 * four-bit type value, which side may send it, its protocol name, the flags its fixed header must
 * carry, whether it has a packet identifier and the function that parses a received packet of that
 * type. GetFromByteValue maps the first byte of a packet to its type, and that type's
 * ParseFunction takes the same byte, the reader and the protocol behaviour. ControlPacketBase uses
 * Value and FixedHeaderFlagsValue to build and check the fixed header byte, and uses
 * DirectionOfFlow to refuse validating server-only packets. Equality and hashing depend on Value
 * alone.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Mqtt.Exceptions;

namespace Belridor.Mqtt.Protocol
{
    /// <summary>
    /// Represents the types of MQTT Control Packets supported by this implementation.
    /// </summary>
    internal class ControlPacketType
    {
        /// <summary>
        /// The constructor is private, so the instances declared below are the only ones.
        /// </summary>
        private ControlPacketType(Nibble value, DirectionOfFlow directionOfFlow, string protocolName, string description, Nibble fixedHeaderFlagsValue, bool hasPacketIdentifier, System.Func<byte, IByteReader, IProtocolBehavior, IControlPacket> parseFunction)
        {
            Value = value;
            DirectionOfFlow = directionOfFlow;
            ProtocolName = protocolName;
            Description = description;
            FixedHeaderFlagsValue = fixedHeaderFlagsValue;
            HasPacketIdentifier = hasPacketIdentifier;
            // Types that only the client sends get a null parse function (declared with null!), so
            // ParseFunction must not be invoked for CONNECT, SUBSCRIBE, UNSUBSCRIBE, PINGREQ or
            // DISCONNECT.
            ParseFunction = parseFunction;
        }

        /// <summary>
        /// Gets a detailed description of the packet type and its use.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets a <i>DirectionOfFlow</i> enumeration values presenting the direction of flow (allowed sender) of this packet type.
        /// </summary>
        public DirectionOfFlow DirectionOfFlow { get; private set; }

        /// <summary>
        /// Gets the value of the Fixed Header Flags that occupy the least significant 4 bits of the byte immediately following
        /// the Control Packet Type.
        /// </summary>
        public Nibble FixedHeaderFlagsValue { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the packet type can have a packet identifier or not.
        /// </summary>
        public bool HasPacketIdentifier { get; private set; }

        /// <summary>
        /// Gets the function delegate for parsing a packet
        /// </summary>
        public System.Func<byte, IByteReader, IProtocolBehavior, IControlPacket> ParseFunction { get; private set; }

        /// <summary>
        /// Gets the protocol name as defined in the specification.
        /// </summary>
        public string ProtocolName { get; private set; }

        /// <summary>
        /// Gets the Control Packet Type Value, the most significant 4-bits of the fixed header.
        /// </summary>
        public Nibble Value { get; private set; }

        /// <summary>
        /// A possible Control Packet Type connect.
        /// </summary>
        public static ControlPacketType Connect { get; } =
            new ControlPacketType(1, DirectionOfFlow.ClientToServer, "CONNECT", "Client request to connect to Server", 0, false, null!);

        /// <summary>
        /// A possible Control Packet Type Connect Acknowledgment.
        /// </summary>
        public static ControlPacketType ConnectAcknowledgment { get; } =
            new ControlPacketType(2, DirectionOfFlow.ServerToClient, "CONNACK", "Connect acknowledgment", 0, false, ConnectAcknowledgmentControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Publish.
        /// </summary>
        public static ControlPacketType Publish { get; } =
            new ControlPacketType(3, DirectionOfFlow.Both, "PUBLISH", "Publish Message", 0, true, PublishControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Publish Acknowledgment.
        /// </summary>
        public static ControlPacketType PublishAcknowledgment { get; } =
            new ControlPacketType(4, DirectionOfFlow.Both, "PUBACK", "Publish acknowledgment", 0, true, PublishAcknowledgmentControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Publish Received.
        /// </summary>
        public static ControlPacketType PublishReceived { get; } =
            new ControlPacketType(5, DirectionOfFlow.Both, "PUBREC", "Publish received (assured delivery part 1)", 0, true, PublishReceivedControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Publish Release.
        /// </summary>
        public static ControlPacketType PublishRelease { get; } =
            new ControlPacketType(6, DirectionOfFlow.Both, "PUBREL", "Publish release (assured delivery part 2)", 2, true, PublishReleaseControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Publish Complete.
        /// </summary>
        public static ControlPacketType PublishComplete { get; } =
            new ControlPacketType(7, DirectionOfFlow.Both, "PUBCOMP", "Publish complete (assured delivery part 3)", 0, true, PublishCompleteControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Subscribe.
        /// </summary>
        public static ControlPacketType Subscribe { get; } =
            new ControlPacketType(8, DirectionOfFlow.ClientToServer, "SUBSCRIBE", "Client subscribe request", 2, true, null!);

        /// <summary>
        /// A possible Control Packet Type  Subscribe Acknowledgment.
        /// </summary>
        public static ControlPacketType SubscribeAcknowledgment { get; } =
            new ControlPacketType(9, DirectionOfFlow.ServerToClient, "SUBACK", "Subscribe acknowledgment", 0, true, SubscribeAcknowledgmentControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Unsubscribe.
        /// </summary>
        public static ControlPacketType Unsubscribe { get; } =
            new ControlPacketType(10, DirectionOfFlow.ClientToServer, "UNSUBSCRIBE", "Unsubscribe request", 2, true, null!);

        /// <summary>
        /// A possible Control Packet Type Unsubscribe Acknowledgment.
        /// </summary>
        public static ControlPacketType UnsubscribeAcknowledgment { get; } =
            new ControlPacketType(11, DirectionOfFlow.ServerToClient, "UNSUBACK", "Unsubscribe acknowledgment", 0, true, UnsubscribeAcknowledgmentControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type Ping Request.
        /// </summary>
        public static ControlPacketType PingRequest { get; } =
            new ControlPacketType(12, DirectionOfFlow.ClientToServer, "PINGREQ", "PING request", 0, false, null!);

        /// <summary>
        /// A possible Control Packet Type Ping Response.
        /// </summary>
        public static ControlPacketType PingResponse { get; } =
            new ControlPacketType(13, DirectionOfFlow.ServerToClient, "PINGRESP", "PING response", 0, false, PingResponseControlPacket.Parse);

        /// <summary>
        /// A possible Control Packet Type disconnect.
        /// </summary>
        public static ControlPacketType Disconnect { get; } =
            new ControlPacketType(14, DirectionOfFlow.ClientToServer, "DISCONNECT", "Client is disconnecting", 0, false, null!);

        /// <summary>
        /// Must stay after the fourteen instance properties, because static initializers run in
        /// textual order and an earlier list would hold nulls. Type values 0 and 15 are absent, so
        /// lookups for them fail. PUBREL, SUBSCRIBE and UNSUBSCRIBE are the entries that expect
        /// fixed header flags of 2; all the others expect 0.
        /// </summary>
        internal static IEnumerable<ControlPacketType> All { get; } =
        [
            Connect,
            ConnectAcknowledgment,
            Publish,
            PublishAcknowledgment,
            PublishReceived,
            PublishRelease,
            PublishComplete,
            Subscribe,
            SubscribeAcknowledgment,
            Unsubscribe,
            UnsubscribeAcknowledgment,
            PingRequest,
            PingResponse,
            Disconnect,
        ];

        /// <summary>
        /// Creates a new <i>ControlPacketType</i> instance from a byte containing the 4-bit ControlPacketType value
        /// in the most significant 4-bits of the byte (the control type is the first 4-bits of the fixed header byte
        /// of an MQTT packet).
        /// </summary>
        /// <param name="value">
        /// A Byte containing the 4-bit value in the most significant 4 bits.
        /// </param>
        /// <returns>
        /// A new <i>ControlPacketType</i> instance matching the specified value.
        /// </returns>
        /// <exception cref="ReservedProtocolValueException">
        /// Thrown when the most-significant 4-bits of the specified byte do not map to a reserved control packet type value.
        /// </exception>
        public static ControlPacketType GetFromByteValue(byte value)
        {
            // The type sits in the high four bits, so 0x82 gives 8 (SUBSCRIBE) and 0x30 gives 3
            // (PUBLISH); the low flag bits do not affect the lookup.
            var nibbleValue = value.GetMostSignificantNibble();

            return GetFromNibbleValue(nibbleValue);
        }

        /// <summary>
        /// Creates a new <i>ControlPacketType</i> instance from a Nibble containing the packet type.
        /// </summary>
        /// <param name="value">
        /// Nibble containing the packet value.
        /// </param>
        /// <returns>
        /// A new <i>ControlPacketType</i> instance matching the specified value.
        /// </returns>
        /// <exception cref="ReservedProtocolValueException">
        ///  Thrown if the specified byte value maps to a Control Packet Type that is reserved.
        /// </exception>
        public static ControlPacketType GetFromNibbleValue(Nibble value)
        {
            // The values are unique, so SingleOrDefault finds at most one match; a nibble of 0 or
            // 15 finds none and throws ReservedProtocolValueException.
            var controlPacketType = All.SingleOrDefault(controlPacketType => controlPacketType.Value == value);

            return controlPacketType ?? throw new ReservedProtocolValueException(value, typeof(ControlPacketType));
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            // Two types are equal when their four-bit values match; no other field is compared.
            return obj is ControlPacketType controlPacketType
                ? Value.Equals(controlPacketType.Value)
                : false;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // The type value itself serves as the hash, which stays consistent with Equals.
            return (int) Value;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // For example, CONNECT renders as "CONNECT: Client request to connect to Server".
            return $"{ProtocolName}: {Description}";
        }
    }
}
