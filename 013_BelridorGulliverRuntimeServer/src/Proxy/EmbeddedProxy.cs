/*
 * Absent from the first commit; written from its callers (CommunicationEntity, UnitTestCommunicator).
 * A proxy stands for the processors that a command is addressed to: one processor of a system, or
 * every processor of a system (receiver 255). PerformWithTimeOut marshals the command into a
 * network message, has the communication manager's reactor prepare a reply set for it and send it,
 * and waits for the replies; if some processors have not answered within the timeout,
 * NoReplyException carries the replies that did arrive.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Reactor;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Proxy
{
    public abstract class EmbeddedProxy
    {
        protected EmbeddedProxy(byte receiverId, ushort systemId)
        {
            ReceiverId = receiverId;
            SystemId = systemId;
        }

        public byte ReceiverId { get; }

        public ushort SystemId { get; }

        public ReplySet PerformWithTimeOut(Command command, uint timeout)
        {
            CommunicationManager manager = CommunicationManager.Instance;
            IReactor reactor = manager.Reactor;
            ushort messageId = reactor.GetNextMessageId(command.GetMessageType());
            NetworkMessage message = new NetworkMessage(new MessageHeader(SystemId, command.NeedsAck, command.GetMessageType(),
                manager.Topology.LocalProcessorId, ReceiverId, messageId, command.GetOperationId()));
            message.MarshalData(command);
            ReplyWaiter waiter = reactor.Prepare(message, null, command.ExpectResponseFromNonRespondingProcessors);
            try
            {
                reactor.Send(message, command.CancellationToken);
                if (waiter == null)
                {
                    // No acknowledgement was asked for, so no processor owes a reply.
                    return new ReplySet(messageId, new Dictionary<ushort, List<byte>>());
                }

                ReplySet replySet = waiter.Wait((int)timeout);
                if (replySet.Remaining != 0)
                {
                    throw new NoReplyException(replySet);
                }

                return replySet;
            }
            finally
            {
                reactor.SendCompleted(messageId);
                waiter?.Dispose();
            }
        }
    }
}
