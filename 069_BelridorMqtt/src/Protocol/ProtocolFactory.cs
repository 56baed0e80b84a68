/*
 * Single entry point for building outgoing packets from plain values. Each method creates the
 * packet with the given protocol behavior and fills it through property setters. The
 * acknowledgement methods delegate to each packet's own Create, which copies the packet identifier
 * from the packet being answered.
 */
namespace Belridor.Mqtt.Protocol;

using System.Collections.Generic;

internal static class ProtocolFactory
{
	#region Static methods

	/// <summary>
	/// Copies every argument onto the connect packet as given; this method performs no checks of
	/// its own.
	/// </summary>
	public static ConnectControlPacket CreateConnectControlPacket(bool cleanSession, string clientIdentifier, ushort keepAlive, byte[] password, ProtocolVersionInfo protocolVersionInfo, string userName, bool willFlag, byte[] willMessage, QualityOfService willQualityOfService, bool? willRetain, string willTopic, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			CleanSession = cleanSession,
			ClientIdentifier = clientIdentifier,
			KeepAlive = keepAlive,
			Password = password,
			ProtocolVersionInfo = protocolVersionInfo,
			UserName = userName,
			WillFlag = willFlag,
			WillMessage = willMessage,
			WillQualityOfService = willQualityOfService,
			WillRetain = willRetain,
			WillTopic = willTopic
		};
	}

	public static DisconnectControlPacket CreateDisconnectControlPacket(IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior);
	}

	public static PingRequestControlPacket CreatePingRequestControlPacket(IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior);
	}

	/// <summary>
	/// Leaves PacketIdentifier at its default, which suits a quality of service whose publish needs
	/// no identifier; validation then marks the identifier as optional.
	/// </summary>
	public static PublishControlPacket CreatePublishControlPacket(string topicName, QualityOfService qualityOfService, bool retain, byte[] payload, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			Payload = payload,
			QualityOfService = qualityOfService,
			Retain = retain,
			TopicName = topicName
		};
	}

	/// <summary>
	/// Overload for a quality of service that does carry a packet identifier in the variable
	/// header.
	/// </summary>
	public static PublishControlPacket CreatePublishControlPacket(string topicName, QualityOfService qualityOfService, bool retain, ushort packetIdentifier, byte[] payload, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			Payload = payload,
			QualityOfService = qualityOfService,
			Retain = retain,
			PacketIdentifier = packetIdentifier,
			TopicName = topicName
		};
	}

	/// <summary>
	/// The complete packet answers a release and reuses its packet identifier.
	/// </summary>
	public static PublishCompleteControlPacket CreatePublishCompleteControlPacket(PublishReleaseControlPacket publishReleaseControlPacket, IProtocolBehavior protocolBehavior)
	{
		return PublishCompleteControlPacket.Create(publishReleaseControlPacket, protocolBehavior);
	}

	/// <summary>
	/// The release answers a received packet and reuses its packet identifier.
	/// </summary>
	public static PublishReleaseControlPacket CreatePublishReleaseControlPacket(PublishReceivedControlPacket publishReceivedControlPacket, IProtocolBehavior protocolBehavior)
	{
		return PublishReleaseControlPacket.Create(publishReceivedControlPacket, protocolBehavior);
	}

	/// <summary>
	/// The sequence is stored as given, not copied. It is enumerated again during validation and
	/// writing, so it must yield the same pairs each time.
	/// </summary>
	public static SubscribeControlPacket CreateSubscribeControlPacket(ushort packetIdentifier, IEnumerable<(string topic, QualityOfService qualityOfService)> topicAndQualityOfServicePairs, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			PacketIdentifier = packetIdentifier,
			TopicAndQualityOfServicePairs = topicAndQualityOfServicePairs
		};
	}

	/// <summary>
	/// Same rule as for subscribe: the topics sequence is kept by reference and enumerated more
	/// than once.
	/// </summary>
	public static UnsubscribeControlPacket CreateUnsubscribeControlPacket(ushort packetIdentifier, IEnumerable<string> topics, IProtocolBehavior protocolBehavior)
	{
		return new(protocolBehavior)
		{
			PacketIdentifier = packetIdentifier,
			Topics = topics
		};
	}

	#endregion
}
