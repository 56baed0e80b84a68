using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message
{
    /// <summary>
    /// Constructs Message instances from headers and Streams.
    /// Header must be read from the Stream BEFORE this method is called.
    /// 
    /// This class internally has factorylets that are types of message that can "read" data off the data Stream and create instances of them.
    /// </summary>
    public class MessageFactory
    {
        /// <summary>
        /// Use instances for thread-safety.
        /// </summary>
        private static MessageFactory instance = null;
        private static object locker = new object();

        /// <summary>
        /// A dictionary of MessageFactorylets...
        /// 
        /// If we wish to create different versions of NetworkMessage, we'll
        /// need similar dictionaries built out that search by version.
        /// </summary>
        private Dictionary<CommunicationManager.MessageType, MessageFactorylet> factories;

        /// <summary>
        /// Ctor.
        /// </summary>
        private MessageFactory()
        {
            factories = new Dictionary<CommunicationManager.MessageType, MessageFactorylet>();
        }

        #region Builders

        /// <summary>
        /// Gets a singleton instance of the factory.
        /// </summary>
        public static MessageFactory Instance
        {
            get
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new MessageFactory();
                        instance.InstantiateMessageFactories();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Instantiates the factories with particular message types paired appropriately.
        /// </summary>
        private void InstantiateMessageFactories()
        {
            Add(CommunicationManager.MessageType.Command, new CommandFactorylet());
            Add(CommunicationManager.MessageType.Acknowledgement, new AcknowledgementFactorylet());
            Add(CommunicationManager.MessageType.Response, new ResponseFactorylet());
            Add(CommunicationManager.MessageType.Event, new EventFactorylet());
            Add(CommunicationManager.MessageType.Control, new ControlFactorylet());
            Add(CommunicationManager.MessageType.Telemetry, new TelemetryFactorylet());
        }

        /// <summary>
        /// Add a MessageFactorlet-MessageType pair to the factory.
        /// </summary>
        /// <param name="type">The message type.</param>
        /// <param name="factory">The factorylet that creates messages of that type.</param>
        public void Add(CommunicationManager.MessageType type, MessageFactorylet factory)
        {
            factories.Add(type, factory);
        }

        #endregion

        /// <summary>
        /// Creates a message given the combination of a header and the stream of bytes for the internal payload.
        /// </summary>
        /// <param name="header">The MessageHeader of the message read off the Stream.</param>
        /// <param name="fullBuffer">The data buffer wrapping the full message on the stream.</param>
        /// <param name="stream">The Stream from which the message will be read.</param>
        /// <returns>The NetworkMessage</returns>
        public NetworkMessage CreateMessage(MessageHeader header, CLBuffer fullBuffer, System.IO.Stream stream)
        {
            //Assume v1.
            CommunicationManager.MessageType type = header.MessageType;
            MessageFactorylet factorylet = factories[type];
            GulliverProtocolReader reader = new GulliverProtocolReader(stream);
            //Let the factorylet create the message
            CLBuffer payload = factorylet.CreateMessage(header, reader);
            NetworkMessage message = new NetworkMessage(header, fullBuffer, payload);
            return message;
        }
    }
}
