namespace Belridor.Gulliver.Infrastructure.CommunicationFramework;

/// <summary>
/// Allows a client to register as the receiver of a response from the deviceIP
/// </summary>
public interface IReplyWaiterNotification
{
    /// <summary>
    /// Callback version of IReplyWaiter#waitForReply()
    /// <p>
    /// The network message ID of the message received is passed in, so the client can distringuish between
    /// different messages they are waiting on a reply from
    /// </summary>
    /// <param name="waiter"> The reply waiter containing the message</param>
    void ReplyReceived(ReplyWaiter waiter);
}
