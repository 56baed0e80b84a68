/*
 * Keeps a separate handler list for each message type and forwards a message only to the handlers
 * registered for its type. The lists live in a fixed array indexed by the numeric MessageType
 * value. Add and Remove ignore duplicates and absent handlers.
 */
using System.Collections.Generic;
using System.Threading;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
    /// <summary>
    /// Routes a message to an IMessageHandler based on message type
    /// </summary>
    public class MessageTypeRouter : IMessageHandler, IMessageTypeDispatcher
    {
        private List<IMessageHandler>[] handlers;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MessageTypeRouter()
        {
            // Six lists, indexed by (int)type, so every MessageType value used must lie in 0..5,
            // otherwise indexing throws IndexOutOfRangeException.
            this.handlers = new List<IMessageHandler>[6];
            for (int i = 0; i < 6; i++)
            {
                this.handlers[i] = new List<IMessageHandler>();
            }
        }

        /// <summary>
        /// Add a handler for messages of a given type
        /// </summary>
        /// <param name="type">The type of messages you want the handler to be called on</param>
        /// <param name="handler">The handler you want called</param>
        public void AddHandler(CommunicationManager.MessageType type, IMessageHandler handler)
        {
            // Duplicate registrations for the same type are ignored; a handler may be registered
            // under several types.
            if (!handlers[(int)type].Contains(handler))
            {
                handlers[(int)type].Add(handler);
            }
        }

        /// <summary>
        /// Remove a handler
        /// </summary>
        /// <param name="type">The type of messages the handler was added for</param>
        /// <param name="handler">The handler to Remove</param>
        public void RemoveHandler(CommunicationManager.MessageType type, IMessageHandler handler)
        {
            if (handlers[(int)type].Contains(handler))
            {
                handlers[(int)type].Remove(handler);
            }
        }

        /// <summary>
        /// Dispatch a message
        /// </summary>
        /// <param name="msg">The message to dispatch</param>
        public void DispatchMessage(NetworkMessage msg)
        {
            if (msg == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "msg");
            }

            int messageType = (int)msg.Header.MessageType;
            // Count is read again on each pass, so a handler added to this list during dispatch is
            // called in the same pass, and one removed shifts the rest so the next handler is
            // skipped.
            for (int i = 0; i < this.handlers[messageType].Count; i++)
            {
                this.handlers[messageType][i].HandleMessage(msg);
            }
        }

        #region IMessageHandler Members

        /// <summary>
        /// The token is dropped; inner handlers get their default token.
        /// </summary>
        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken = default)
        {
            this.DispatchMessage(msg);
        }

        #endregion
    }
}
