/*
 * Publish packet carrying a topic, an optional payload and, when its quality of service needs one,
 * a packet identifier. Every setter clears Validated, so changes made after validation undo it. It
 * overrides the base steps for validating, writing and parsing. While parsing, the variable header
 * depends on the quality of service decoded from the fixed header flags, and the payload is
 * whatever bytes remain once everything before it has been read.
 */
namespace Belridor.Mqtt.Protocol;

using Exceptions;
using System;

internal class PublishControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Private Fields

	private bool duplicate;

	private byte[]? payload;

	private QualityOfService qualityOfService = QualityOfService.AtMostOnce;

	private bool retain;

	private string topicName = string.Empty;

	#endregion

	#region Constructors

	public PublishControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.Publish, protocolBehavior)
	{
	}

	#endregion

	#region Instance properties

	public bool Duplicate
	{
		get => this.duplicate;

		// Like every setter here, this clears Validated so an earlier validation no longer stands.
		set
		{
			this.duplicate = value;

			this.Validated = false;
		}
	}

	public byte[]? Payload
	{
		get => this.payload;

		set
		{
			this.payload = value;

			this.Validated = false;
		}
	}

	public QualityOfService QualityOfService
	{
		get => this.qualityOfService;

		set
		{
			this.qualityOfService = value;

			this.Validated = false;
		}
	}

	public bool Retain
	{
		get => this.retain;

		set
		{
			this.retain = value;

			this.Validated = false;
		}
	}

	public string TopicName
	{
		get => this.topicName;

		set
		{
			this.topicName = value;

			this.Validated = false;
		}
	}

	#endregion

	#region Instance methods

	/// <summary>
	/// Copies every field into a new packet with Duplicate set. The payload array is shared, not
	/// copied, and the new packet starts unvalidated because its setters clear Validated.
	/// </summary>
	public PublishControlPacket CloneAsDuplicate()
	{
		return new(this.ProtocolBehavior)
		{
			Duplicate = true,
			PacketIdentifier = this.PacketIdentifier,
			PacketIdentifierOptional = this.PacketIdentifierOptional,
			Payload = this.Payload,
			QualityOfService = this.QualityOfService,
			Retain = this.Retain,
			TopicName = this.TopicName
		};
	}

	public override void Accept(IReceivableControlPacketVisitor receivableControlPacketVisitor)
	{
		receivableControlPacketVisitor.VisitPublish(this);
	}

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitPublish(this);
	}

	/// <summary>
	/// Packs the flags into the low nibble of the fixed header byte: Duplicate in the most
	/// significant bit, the quality of service value in the two middle bits, and Retain in the
	/// least significant bit.
	/// </summary>
	protected override Nibble CreateFixedHeaderFlags()
	{
		var flags = new Nibble();

		flags = flags.SetMostSignificantBit(this.Duplicate);
		flags = flags.SetMiddleBitsValue(this.QualityOfService.Value);
		flags = flags.SetLeastSignificantBit(this.Retain);

		return flags;
	}

	protected override void InternalValidate()
	{
		// Must not be null
		if (this.QualityOfService == null)
		{
			throw new ProtocolValueNullException(nameof(this.QualityOfService), "in publish packet");
		}

		// Must not be null or empty
		if (string.IsNullOrWhiteSpace(this.TopicName))
		{
			throw new ProtocolValueNullException(nameof(this.TopicName), "in publish packet");
		}

		// Validate the topic
		this.TopicName.ValidateProtocolString();

		// Validate the length
		if (this.Payload != null)
		{
			// Publish packets with payload must have a topic name specified (TopicName is a protocol string), so it's valid to include this in the calculation
			int packetLength = this.TopicName.ToProtocolBytes().Length;

			// Worked example: topic "a/b" encodes as 5 bytes, a quality of service needing an
			// identifier adds 2, and a 10-byte payload brings the total to 17, which must not
			// exceed EffectiveMaxPacketLength. Without a payload this check is skipped.
			if (this.QualityOfService.PublishRequiresPacketIdentifier)
			{
				packetLength += sizeof(ushort);
			}

			packetLength += this.Payload.Length;

			// Check for max length
			int maxLength = this.ProtocolBehavior.EffectiveMaxPacketLength;

			if (packetLength > maxLength)
			{
				throw new PacketLengthTooLongException(maxLength);
			}
		}

		// Set the packet identifier to be optional if it's possible to be optional
		this.PacketIdentifierOptional = !this.QualityOfService.PublishRequiresPacketIdentifier;

		// PacketIdentifierOptional is set just above, so the base validation already sees whether
		// this quality of service needs an identifier.
		base.InternalValidate();
	}

	protected override void ParsePayload(IByteReader byteReader)
	{
		// Read the payload

		// This will be all the rest of the data received into the packet, so this must be the last thing that's parsed (and will consume the entire length of the packet.
		int bytesInPayload = this.PacketLength - byteReader.BytesReadCounter;

		// With PacketLength 20 and 7 bytes already counted by the reader, 13 bytes are read as the
		// payload. If the reader cannot supply them all, the payload becomes empty rather than
		// partial.
		byte[] ReadBytes()
		{
			if (!byteReader.TryReadBytes(bytesInPayload, out byte[] bytesRead))
			{
				return System.Array.Empty<byte>();
			}

			return bytesRead;
		}

		// A zero count skips the reader and stores an empty array, so after this method the
		// payload is never null.
		this.Payload = bytesInPayload == 0 ? System.Array.Empty<byte>() : ReadBytes();
	}

	protected override void ParseReadFixedHeaderFlags(byte fixedHeaderByte)
	{
		// Reverses CreateFixedHeaderFlags, reading the same three positions of the low nibble.
		Nibble leastSignificantNibble = fixedHeaderByte.GetLeastSignificantNibble();

		this.Duplicate = leastSignificantNibble.MostSignificantBit;
		this.QualityOfService = QualityOfService.GetFromIntValue(leastSignificantNibble.MiddleBitsValue);
		this.Retain = leastSignificantNibble.LeastSignificantBit;
	}

	protected override void ParseVariableHeader(IByteReader byteReader)
	{
		// Parse topic name
		if (ProtocolStringUtilities.TryCreate(byteReader, out string? publishTopicName) && publishTopicName != null)
		{
			this.TopicName = publishTopicName;
		}
		else
		{
			// A missing topic stops the variable header here, leaving TopicName as it was and
			// reading no identifier.
			return;
		}

		// Depends on QualityOfService already decoded from the fixed header flags; for a value
		// that needs no identifier, nothing more is read.
		if (this.QualityOfService.PublishRequiresPacketIdentifier)
		{
			this.ParsePacketIdentifier(byteReader);
		}
	}

	protected override void WritePayload(IByteWriter byteWriter)
	{
		if (this.Payload != null)
		{
			byteWriter.Write(this.Payload);
		}
	}

	/// <summary>
	/// Mirrors ParseVariableHeader: the topic goes through the writer's string overload, then the
	/// identifier follows only when the quality of service requires it.
	/// </summary>
	protected override void WriteVariableHeader(IByteWriter byteWriter)
	{
		byteWriter.Write(this.TopicName);

		if (this.QualityOfService.PublishRequiresPacketIdentifier)
		{
			this.WritePacketIdentifier(byteWriter);
		}
	}

	#endregion

	#region Static methods

	/// <summary>
	/// The fixed header byte comes from ProtocolParser; ParseReadData drives the flag, variable
	/// header and payload steps above.
	/// </summary>
	public static PublishControlPacket Parse(byte fixedHeaderByte, IByteReader byteReader, IProtocolBehavior protocolBehavior)
	{
		var publishControlPacket = new PublishControlPacket(protocolBehavior);

		publishControlPacket.ParseReadData(fixedHeaderByte, byteReader);

		return publishControlPacket;
	}

	#endregion
}
