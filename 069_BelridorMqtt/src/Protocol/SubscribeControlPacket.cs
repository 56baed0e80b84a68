/*
 * Subscribe request that sends pairs of topic and requested quality of service. Replacing the
 * pairs clears Validated. InternalValidate rejects an empty list, blank or over-long topics and
 * missing qualities of service before the base checks run, and WritePayload writes the pairs in
 * sequence order.
 */
namespace Belridor.Mqtt.Protocol;

using Exceptions;
using System.Collections.Generic;
using System.Linq;

internal class SubscribeControlPacket : ControlPacketWithPacketIdentifierBase
{
	#region Private fields

	/// <summary>
	/// Starts as an empty array, so validation fails until pairs are supplied.
	/// </summary>
	private IEnumerable<(string topicToSubscribe, QualityOfService qualityOfService)> topicAndQualityOfServicePairs
		= System.Array.Empty<(string, QualityOfService)>();

	#endregion

	#region Constructors

	public SubscribeControlPacket(IProtocolBehavior protocolBehavior) : base(ControlPacketType.Subscribe, protocolBehavior)
	{
	}

	#endregion

	#region Instance properties

	public IEnumerable<(string topicToSubscribe, QualityOfService qualityOfService)> TopicAndQualityOfServicePairs
	{
		get => this.topicAndQualityOfServicePairs;

		set
		{
			this.topicAndQualityOfServicePairs = value;

			this.Validated = false;
		}
	}

	#endregion

	#region Instance methods

	public override void Accept(ISendableControlPacketVisitor sendableControlPacketVisitor)
	{
		sendableControlPacketVisitor.VisitSubscribe(this);
	}

	protected override void InternalValidate()
	{
		// Check that the list of subscriptions is not empty
		if (this.TopicAndQualityOfServicePairs == null || !this.TopicAndQualityOfServicePairs.Any())
		{
			// Null and empty are both reported as a missing value, with no extra description in
			// the message.
			throw new ProtocolValueNullException(nameof(this.TopicAndQualityOfServicePairs), string.Empty);
		}

		// Check the subscription topics
		foreach ((string topic, QualityOfService qualityOfService) in this.TopicAndQualityOfServicePairs)
		{
			// Check that sub topic is not empty
			if (string.IsNullOrWhiteSpace(topic))
			{
				// Whitespace-only topics are rejected here along with null and empty ones.
				throw new ProtocolValueNullException("Topic", "in a Topic and Quality of Service pair");
			}

			// Check that the length is valid
			topic.ValidateProtocolString();

			// Check that the QoS is not null
			if (qualityOfService == null)
			{
				throw new ProtocolValueNullException("QualityOfService", "in a Topic and Quality of Service pair");
			}
		}

		base.InternalValidate();
	}

	protected override void WritePayload(IByteWriter byteWriter)
	{
		// Each pair becomes the topic, written through the writer's string overload, followed by
		// the quality of service value. The sequence is enumerated again here, so it must yield
		// the same pairs it did during validation.
		foreach ((string topicToSubscribe, QualityOfService qualityOfService) in this.TopicAndQualityOfServicePairs)
		{
			byteWriter.Write(topicToSubscribe);
			byteWriter.Write(qualityOfService.Value);
		}
	}

	#endregion
}
