/*
 * Contract for the reactor that sends network messages and tracks their replies; it is also an
 * IMessageHandler. Prepare stamps a message id and creates a ReplyWaiter that calls the given
 * IReplyWaiterNotification when a reply arrives. Send is the normal entry point. Resend and
 * ResendWithTimeOut repeat a message by id, the latter two for a list of requested
 * acknowledgements. SendCompleted reports an id as finished, and IsValid tells whether the reactor
 * can be used.
 */
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler;
using Belridor.Gulliver.Infrastructure.DeviceCommandFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;

public interface IReactor : IMessageHandler
{
    /// <summary>
    /// Ids are ushort, so they range from 0 to 65535. The message type is passed in, so an id can
    /// depend on it.
    /// </summary>
    ushort GetNextMessageId(CommunicationManager.MessageType msgType);

    void Send(Message.NetworkMessage msg, CancellationToken cancellationToken = default);

    /// <summary>
    /// Prepare to send a network message.  Sets the message id in the header, and creates a reply
    /// waiter for the message.
    ///
    /// <p>
    /// This method should not be called directly, unless you're writing code in the Communicator.
    ///
    /// Instead, use IReactor#send(NetworkMessage)
    ///
    /// @param msg of the network message to prepare to send
    /// @param waiter NetworkMessageWaiter with which to be notified of responses
    ///
    /// @return long object of message ID set in the header. WARNING DO NOT MODIFY THIS HEADER
    /// @throws NetworkException when the message id goes negative
    /// </summary>
    ReplyWaiter Prepare(Message.NetworkMessage msg, IReplyWaiterNotification msWaiter, bool includeNonRespondingProcs = false);

    void Resend(ushort messageId);

    void Resend(ushort messageId, System.Collections.Generic.IList<byte> requestedAcknowlegements, CancellationToken cancellationToken);

    void ResendWithTimeOut(ushort messageId, System.Collections.Generic.IList<byte> requestedAcknowlegements, uint timeout, CancellationToken cancellationToken);

    /// <summary>
    /// Returns a byte, so at most 255 attempts can be reported for one message.
    /// </summary>
    byte GetNumberOfCommunicationAttemptsForMessage(ushort messageId);

    void SendCompleted(ushort msgId);

    bool IsValid { get; }
}
