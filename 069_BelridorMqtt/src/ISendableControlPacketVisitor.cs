/*
 * Visitor over the packet types a client can send to the server.
 */
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

/// <summary>
/// Connect, disconnect, ping request, subscribe and unsubscribe appear only here, because a client
/// sends them and never receives them; the five publish-family methods mirror the receivable
/// visitor.
/// </summary>
internal interface ISendableControlPacketVisitor
{
    void VisitConnect(ConnectControlPacket connectControlPacket);

    void VisitDisconnect(DisconnectControlPacket disconnectControlPacket);

    void VisitPingRequest(PingRequestControlPacket pingRequestControlPacket);

    void VisitPublish(PublishControlPacket publishControlPacket);

    void VisitPublishAcknowledgment(PublishAcknowledgmentControlPacket publishAcknowledgmentControlPacket);

    void VisitPublishComplete(PublishCompleteControlPacket publishCompleteControlPacket);

    void VisitPublishReceived(PublishReceivedControlPacket publishReceivedControlPacket);

    void VisitPublishRelease(PublishReleaseControlPacket publishReleaseControlPacket);

    void VisitSubscribe(SubscribeControlPacket subscribeControlPacket);

    void VisitUnsubscribe(UnsubscribeControlPacket unsubscribeControlPacket);
}
