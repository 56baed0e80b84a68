/*
 * Unsubscribe request that sends a list of topics. Replacing the list clears Validated,
 * InternalValidate checks it before the base checks run, and WritePayload writes each topic.
 */
namespace Belridor.Mqtt.Protocol;

using Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

internal class UnsubscribeControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Private Fields

	private IEnumerable<string> topics = Array.Empty<string>();

	#endregion

	#region Constructors

	public UnsubscribeControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.Unsubscribe, protocolBehavior)
	{
	}

	#endregion

	#region Instance properties

	public IEnumerable<string> Topics
	{
		get => this.topics;

		set
		{
			this.topics = value;

			this.Validated = false;
		}
	}

	#endregion

	#region Instance methods

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitUnsubscribe(this);
	}

	protected override void InternalValidate()
	{
		// A null or empty list is reported as a missing value; each topic must also be non-blank
		// and fit the protocol string limit.
		if (this.Topics == null || !this.Topics.Any())
		{
			throw new ProtocolValueNullException(nameof(this.Topics), string.Empty);
		}

		foreach (string topicToUnsubscribe in this.Topics)
		{
			if (string.IsNullOrWhiteSpace(topicToUnsubscribe))
			{
				throw new ProtocolValueNullException("Topic", "in list of topics");
			}

			topicToUnsubscribe.ValidateProtocolString();
		}

		base.InternalValidate();
	}

	protected override void WritePayload(IByteWriter byteWriter)
	{
		// Each topic is written as its length-prefixed protocol bytes, one after another; the
		// sequence is enumerated again here after validation.
		foreach (string topicToUnsubscribe in this.Topics)
		{
			// Write the topic
			byteWriter.Write(topicToUnsubscribe.ToProtocolBytes());
		}
	}

	#endregion
}
