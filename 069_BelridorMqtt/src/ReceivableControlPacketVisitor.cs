/*
 * Routes each packet type a client can receive to a handler for that type. The nine handlers are
 * held in settable properties, filled positionally by the full constructor or left null by the
 * parameterless one. Each Visit method reads its property at the moment of the call, so a handler
 * assigned or replaced later takes effect on the next packet. A null handler makes the matching
 * Visit method return without doing anything. The set of types differs from the sending visitor:
 * there is no ping request, subscribe or unsubscribe here, but there are ping response and both
 * subscription acknowledgments.
 */
using System;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

internal class ReceivableControlPacketVisitor : IReceivableControlPacketVisitor
{
    /// <summary>
    /// Passes null for all nine handlers, so every received packet is dropped until handlers are
    /// assigned through the properties.
    /// </summary>
    public ReceivableControlPacketVisitor()
        : this(null, null, null, null, null, null, null, null, null)
    {
    }

    /// <summary>
    /// Every parameter has a distinct delegate type, so arguments passed in the wrong position fail
    /// to compile instead of wiring a handler to the wrong packet. Any argument may be null to
    /// ignore that packet type.
    /// </summary>
    public ReceivableControlPacketVisitor(
        Action<ConnectAcknowledgmentControlPacket> connectAcknowledgmentControlPacketAction,
        Action<PingResponseControlPacket> pingResponseControlPacketAction,
        Action<PublishControlPacket> publishControlPacketAction,
        Action<PublishAcknowledgmentControlPacket> publishAcknowledgmentControlPacketAction,
        Action<PublishCompleteControlPacket> publishCompleteControlPacketAction,
        Action<PublishReceivedControlPacket> publishReceivedControlPacketAction,
        Action<PublishReleaseControlPacket> publishReleaseControlPacketAction,
        Action<SubscribeAcknowledgmentControlPacket> subscribeAcknowledgmentControlPacketAction,
        Action<UnsubscribeAcknowledgmentControlPacket> unsubscribeAcknowledgmentControlPacketAction)
    {
        // Stored without null checks, because null is the valid "ignore this packet" value that
        // the Visit methods test for.
        ConnectAcknowledgmentControlPacketAction = connectAcknowledgmentControlPacketAction;
        PingResponseControlPacketAction = pingResponseControlPacketAction;
        PublishControlPacketAction = publishControlPacketAction;
        PublishAcknowledgmentControlPacketAction = publishAcknowledgmentControlPacketAction;
        PublishCompleteControlPacketAction = publishCompleteControlPacketAction;
        PublishReceivedControlPacketAction = publishReceivedControlPacketAction;
        PublishReleaseControlPacketAction = publishReleaseControlPacketAction;
        SubscribeAcknowledgmentControlPacketAction = subscribeAcknowledgmentControlPacketAction;
        UnsubscribeAcknowledgmentControlPacketAction = unsubscribeAcknowledgmentControlPacketAction;
    }

    /// <summary>
    /// The setters stay public so a caller can attach or swap handlers after construction. There is
    /// no locking, so a swap made from another thread may or may not be seen by a Visit call
    /// already running.
    /// </summary>
    public Action<ConnectAcknowledgmentControlPacket> ConnectAcknowledgmentControlPacketAction { get; set; }
    public Action<PingResponseControlPacket> PingResponseControlPacketAction { get; set; }
    public Action<PublishControlPacket> PublishControlPacketAction { get; set; }
    public Action<PublishAcknowledgmentControlPacket> PublishAcknowledgmentControlPacketAction { get; set; }
    public Action<PublishCompleteControlPacket> PublishCompleteControlPacketAction { get; set; }
    public Action<PublishReceivedControlPacket> PublishReceivedControlPacketAction { get; set; }
    public Action<PublishReleaseControlPacket> PublishReleaseControlPacketAction { get; set; }
    public Action<SubscribeAcknowledgmentControlPacket> SubscribeAcknowledgmentControlPacketAction { get; set; }
    public Action<UnsubscribeAcknowledgmentControlPacket> UnsubscribeAcknowledgmentControlPacketAction { get; set; }

    /// <summary>
    /// The null-conditional call reads the property only once, so the handler cannot become null
    /// between the check and the invoke. Exceptions thrown by the handler propagate to whoever
    /// called this method.
    /// </summary>
    public void VisitConnectAcknowledgment(ConnectAcknowledgmentControlPacket connectAcknowledgmentControlPacket)
    {
        ConnectAcknowledgmentControlPacketAction?.Invoke(connectAcknowledgmentControlPacket);
    }

    public void VisitPingResponse(PingResponseControlPacket pingResponseControlPacket)
    {
        PingResponseControlPacketAction?.Invoke(pingResponseControlPacket);
    }

    /// <summary>
    /// Publish and its four acknowledgment types appear in both visitors, because these packets can
    /// travel in either direction.
    /// </summary>
    public void VisitPublish(PublishControlPacket publishControlPacket)
    {
        PublishControlPacketAction?.Invoke(publishControlPacket);
    }

    public void VisitPublishAcknowledgment(PublishAcknowledgmentControlPacket publishAcknowledgmentControlPacket)
    {
        PublishAcknowledgmentControlPacketAction?.Invoke(publishAcknowledgmentControlPacket);
    }

    public void VisitPublishComplete(PublishCompleteControlPacket publishCompleteControlPacket)
    {
        PublishCompleteControlPacketAction?.Invoke(publishCompleteControlPacket);
    }

    public void VisitPublishReceived(PublishReceivedControlPacket publishReceivedControlPacket)
    {
        PublishReceivedControlPacketAction?.Invoke(publishReceivedControlPacket);
    }

    public void VisitPublishRelease(PublishReleaseControlPacket publishReleaseControlPacket)
    {
        PublishReleaseControlPacketAction?.Invoke(publishReleaseControlPacket);
    }

    public void VisitSubscribeAcknowledgment(SubscribeAcknowledgmentControlPacket subscribeAcknowledgmentControlPacket)
    {
        SubscribeAcknowledgmentControlPacketAction?.Invoke(subscribeAcknowledgmentControlPacket);
    }

    public void VisitUnsubscribeAcknowledgment(UnsubscribeAcknowledgmentControlPacket unsubscribeAcknowledgmentControlPacket)
    {
        UnsubscribeAcknowledgmentControlPacketAction?.Invoke(unsubscribeAcknowledgmentControlPacket);
    }
}
