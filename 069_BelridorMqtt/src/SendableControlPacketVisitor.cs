/*
 * Routes each packet type a client can send to a handler for that type. It mirrors the receiving
 * visitor: ten settable delegate properties, filled positionally or left null, with each Visit
 * method invoking its handler only when one is set. It adds connect, disconnect, ping request,
 * subscribe and unsubscribe, and it has none of the acknowledgment types that only arrive from the
 * server. Handlers are read at call time, so assigning a property after construction changes how
 * the next packet is handled.
 */
using System;
using Belridor.Mqtt.Protocol;

namespace Belridor.Mqtt;

internal class SendableControlPacketVisitor : ISendableControlPacketVisitor
{
    /// <summary>
    /// Supplies ten nulls, one per parameter, so a new instance silently ignores every outgoing
    /// packet until handlers are set.
    /// </summary>
    public SendableControlPacketVisitor()
        : this(null, null, null, null, null, null, null, null, null, null)
    {
    }

    /// <summary>
    /// The parameter types are all distinct, so a misplaced argument is a compile error. A null
    /// argument leaves that packet type unhandled.
    /// </summary>
    public SendableControlPacketVisitor(
        Action<ConnectControlPacket> connectControlPacketAction,
        Action<DisconnectControlPacket> disconnectControlPacketAction,
        Action<PingRequestControlPacket> pingRequestControlPacketAction,
        Action<PublishControlPacket> publishControlPacketAction,
        Action<PublishAcknowledgmentControlPacket> publishAcknowledgmentControlPacketAction,
        Action<PublishCompleteControlPacket> publishCompleteControlPacketAction,
        Action<PublishReceivedControlPacket> publishReceivedControlPacketAction,
        Action<PublishReleaseControlPacket> publishReleaseControlPacketAction,
        Action<SubscribeControlPacket> subscribeControlPacketAction,
        Action<UnsubscribeControlPacket> unsubscribeControlPacketAction)
    {
        // Plain assignments without validation, since null is a meaningful value here.
        ConnectControlPacketAction = connectControlPacketAction;
        DisconnectControlPacketAction = disconnectControlPacketAction;
        PingRequestControlPacketAction = pingRequestControlPacketAction;
        PublishControlPacketAction = publishControlPacketAction;
        PublishAcknowledgmentControlPacketAction = publishAcknowledgmentControlPacketAction;
        PublishCompleteControlPacketAction = publishCompleteControlPacketAction;
        PublishReceivedControlPacketAction = publishReceivedControlPacketAction;
        PublishReleaseControlPacketAction = publishReleaseControlPacketAction;
        SubscribeControlPacketAction = subscribeControlPacketAction;
        UnsubscribeControlPacketAction = unsubscribeControlPacketAction;
    }

    /// <summary>
    /// Public setters allow handlers to be attached one at a time after the parameterless
    /// constructor runs.
    /// </summary>
    public Action<ConnectControlPacket> ConnectControlPacketAction { get; set; }
    public Action<DisconnectControlPacket> DisconnectControlPacketAction { get; set; }
    public Action<PingRequestControlPacket> PingRequestControlPacketAction { get; set; }
    public Action<PublishControlPacket> PublishControlPacketAction { get; set; }
    public Action<PublishAcknowledgmentControlPacket> PublishAcknowledgmentControlPacketAction { get; set; }
    public Action<PublishCompleteControlPacket> PublishCompleteControlPacketAction { get; set; }
    public Action<PublishReceivedControlPacket> PublishReceivedControlPacketAction { get; set; }
    public Action<PublishReleaseControlPacket> PublishReleaseControlPacketAction { get; set; }
    public Action<SubscribeControlPacket> SubscribeControlPacketAction { get; set; }
    public Action<UnsubscribeControlPacket> UnsubscribeControlPacketAction { get; set; }

    /// <summary>
    /// The handler is read once and invoked only when it is non-null. The method returns nothing,
    /// so any effect comes only from the handler, and any exception it throws reaches the caller.
    /// </summary>
    public void VisitConnect(ConnectControlPacket connectControlPacket)
    {
        ConnectControlPacketAction?.Invoke(connectControlPacket);
    }

    public void VisitDisconnect(DisconnectControlPacket disconnectControlPacket)
    {
        DisconnectControlPacketAction?.Invoke(disconnectControlPacket);
    }

    public void VisitPingRequest(PingRequestControlPacket pingRequestControlPacket)
    {
        PingRequestControlPacketAction?.Invoke(pingRequestControlPacket);
    }

    /// <summary>
    /// Shares its packet type with the receiving visitor's publish handler. The two instances hold
    /// separate delegates, so setting one does not affect the other.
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

    /// <summary>
    /// Subscribe and unsubscribe are handled only on the sending side. Their acknowledgments go
    /// through the receiving visitor instead.
    /// </summary>
    public void VisitSubscribe(SubscribeControlPacket subscribeControlPacket)
    {
        SubscribeControlPacketAction?.Invoke(subscribeControlPacket);
    }

    public void VisitUnsubscribe(UnsubscribeControlPacket unsubscribeControlPacket)
    {
        UnsubscribeControlPacketAction?.Invoke(unsubscribeControlPacket);
    }
}
