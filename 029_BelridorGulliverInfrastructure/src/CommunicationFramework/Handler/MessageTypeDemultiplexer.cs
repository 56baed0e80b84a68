/*
 * Fans every dispatched message out to each registered handler, calling the one handler method
 * that matches the message type. One diagnostic incident counter is registered per MessageType
 * value at construction and bumped during dispatch. HandleMessage lets this class sit in any
 * IMessageHandler chain. Handlers are called in the order they were added. The list is not locked,
 * so changing it while a dispatch is running makes the foreach throw InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using System.Threading;
using Belridor.Gulliver.Infrastructure.Diagnostics;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Handler
{
    /// <summary>
    /// A MessageTypeDemultiplexer IMessageHandler that first splits messages by type and
    /// then routes them to the registered handlers
    /// </summary>
    public class MessageTypeDemultiplexer : IMessageHandler, IMessageTypeDispatcher2
    {
        /// <summary>
        /// Registration order; each handler appears at most once.
        /// </summary>
        private List<IMessageTypeHandler> handlers;
        /// <summary>
        /// One counter per defined MessageType, so the lookup during dispatch finds a key for every
        /// defined type.
        /// </summary>
        private Dictionary<CommunicationManager.MessageType, IncidentCounter> counters;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public MessageTypeDemultiplexer()
        {
            this.handlers = new List<IMessageTypeHandler>(); ;
            this.counters = new Dictionary<CommunicationManager.MessageType, IncidentCounter>();
            // Enum.GetValues covers every declared member, so adding a MessageType member also
            // registers its counter.
            foreach (CommunicationManager.MessageType type in Enum.GetValues(typeof(CommunicationManager.MessageType)))
            {
                counters.Add(type, DiagnosticDataManager.RegisterIncidentCounter(
                                                "Messages Dispatched by MessageTypeDemultiplexer",
                                                string.Format("Messages of type {0} dispatched by MessageTypeDemultiplexer",
                                                                type)));
            }
        }

        /// <summary>
        /// Add a handler for messages of all types
        /// </summary>
        /// <param name="handler">The handler you want called</param>
        public void AddHandler(IMessageTypeHandler handler)
        {
            // Contains uses equality, so adding a handler twice has no effect.
            if (!handlers.Contains(handler))
            {
                handlers.Add(handler);
            }
        }

        /// <summary>
        /// Remove a handler
        /// </summary>
        /// <param name="handler">The handler to Remove</param>
        public void RemoveHandler(IMessageTypeHandler handler)
        {
            if (handlers.Contains(handler))
            {
                handlers.Remove(handler);
            }
        }

        /// <summary>
        /// Dispatch a message
        /// </summary>
        /// <param name="msg">The message to dispatch</param>
        public void DispatchMessage(NetworkMessage msg)
        {
            // The counter is incremented inside the handler loop, once per handler: with three
            // handlers a Command bumps its counter three times, and with none it is never bumped.
            foreach (IMessageTypeHandler handler in handlers)
            {
                // A type value outside the declared members matches no case and then fails the
                // counter lookup with KeyNotFoundException.
                switch(msg.Header.MessageType)
                {
                    case CommunicationManager.MessageType.Command:
                        {
                            handler.HandleCommand(msg);
                            break;
                        }
                    case CommunicationManager.MessageType.Acknowledgement:
                        {
                            handler.HandleAcknowledgement(msg);
                            break;
                        }
                    case CommunicationManager.MessageType.Response:
                        {
                            handler.HandleResponse(msg);
                            break;
                        }
                    case CommunicationManager.MessageType.Event:
                        {
                            handler.HandleEvent(msg);
                            break;
                        }
                    case CommunicationManager.MessageType.Control:
                        {
                            handler.HandleControl(msg);
                            break;
                        }
                    case CommunicationManager.MessageType.Telemetry:
                        {
                            handler.HandleTelemetry(msg);
                            break;
                        }
                }

                // Increment message counter
                counters[msg.Header.MessageType]++;
            }
        }

        #region IMessageHandler Members

        /// <summary>
        /// The cancellation token is not passed on, so dispatch cannot be cancelled through it.
        /// </summary>
        public void HandleMessage(NetworkMessage msg, CancellationToken cancellationToken = default)
        {
            this.DispatchMessage(msg);
        }

        #endregion
    }
}
