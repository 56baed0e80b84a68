/*
 * Visitor over the packet types a client can receive from the server.
 */
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

/// <summary>
/// Each method takes one concrete packet class. Connect acknowledgment, ping response and the
/// subscribe and unsubscribe acknowledgments appear only here, while publish and its four follow-up
/// packets also appear in the sendable visitor because either side may publish.
/// </summary>
internal interface IReceivableControlPacketVisitor
{
    void VisitConnectAcknowledgment(ConnectAcknowledgmentControlPacket connectAcknowledgmentControlPacket);

    void VisitPingResponse(PingResponseControlPacket pingResponseControlPacket);

    /// <summary>
    /// Publish and its acknowledgments are listed in both visitors, since a QoS 1 or QoS 2 exchange
    /// can start on either side.
    /// </summary>
    void VisitPublish(PublishControlPacket publishControlPacket);

    void VisitPublishAcknowledgment(PublishAcknowledgmentControlPacket publishAcknowledgmentControlPacket);

    void VisitPublishComplete(PublishCompleteControlPacket publishCompleteControlPacket);

    void VisitPublishReceived(PublishReceivedControlPacket publishReceivedControlPacket);

    void VisitPublishRelease(PublishReleaseControlPacket publishReleaseControlPacket);

    void VisitSubscribeAcknowledgment(SubscribeAcknowledgmentControlPacket subscribeAcknowledgmentControlPacket);

    void VisitUnsubscribeAcknowledgment(UnsubscribeAcknowledgmentControlPacket unsubscribeAcknowledgmentControlPacket);
}
