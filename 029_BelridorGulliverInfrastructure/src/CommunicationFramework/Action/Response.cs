/*
 * Base class for response messages. It stores the 16-bit message id given at construction and
 * leaves writing the payload to derived classes. Unlike a command, a response has no operation id,
 * so GetOperationId always returns 0, and it is always unicast.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// This class is the base class used to handle all responses. A response
    /// is a piece of information back to a gulliver server from a processor
    /// that is the result from descending to an activity leaf in the belridor.Infrastructure.RuntimeDomainObjectFramework.
    /// </summary>
    public abstract class Response : IAction
    {
        /// <summary>
        /// The message id is fixed at construction; MessageId has no setter, so it cannot change
        /// afterwards.
        /// </summary>
        protected Response(ushort messageId)
        {
            this.messageId = messageId;
        }
        public ushort MessageId
        {
            get { return messageId; }
        }

        /// <summary>
        /// This method is overloaded by all derived classes. This method pack the data
        /// into the protocol message writer. This method encodes the data(signature(unique id))
        /// and writes it to the WriterProtocol.
        /// </summary>
        /// <param name="writer">
        /// A reference to a WriterProtocol in which the marshalled data will b written.
        /// </param>
        public abstract void MarshalPayload(Protocol.GulliverProtocolWriter writer);

        #region IAction Members

        public CommunicationManager.MessageType GetMessageType()   { return CommunicationManager.MessageType.Response; }
        
        /// <summary>
        /// Responses carry no operation id, so the 0 from GetOperationId below is not a real code.
        /// </summary>
        public bool HasOperationId()                               { return false; }
        
        public ushort GetOperationId()                             { return 0; }
        
        public bool HasPayload()                                   { return true; }
        
        /// <summary>
        /// Always true, like Control and unlike Command, EventAction and Telemetry.
        /// </summary>
        public bool UnicastMessage()                               { return true; }

        #endregion

        #region Data Members
        
        // A unique identifier used to identify the response.
        private ushort  messageId;
		#endregion
    }
}
