/*
 * Base class for control messages, whose operation ids name resend requests and a negative
 * acknowledgment of a resend. A derived class supplies the operation id and writes the payload;
 * unlike commands, control messages are always unicast.
 */
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
	public abstract class Control : IAction
	{
		protected Control() { }

		public enum Operation : int
		{
			/// <summary>
			/// Unknown is 0, which is also the default value of the enum.
			/// </summary>
			Unknown								= 0,
			RequestResendOne					= 1,
			RequestResendMany					= 2,
			ResendNegativeAcknowledgment		= 3,
		}

        public abstract ushort GetOperationId();
        
        // IAction implementation
		public CommunicationManager.MessageType GetMessageType() { return CommunicationManager.MessageType.Control; }
        
		public bool HasOperationId() { return true; }
		public bool HasPayload() { return true; }
		/// <summary>
		/// Always true, the opposite of Command, whose UnicastMessage returns false.
		/// </summary>
		public bool UnicastMessage() { return true; }

        /// <summary>
        /// This method is overloaded by all derived classes. This method pack the data
        /// into the protocol message writer. This method encodes the data(signature(unique id))
        /// and writes it to the WriterProtocol.
        /// </summary>
        /// <param name="writer">
        /// A reference to a WriterProtocol in which the marshalled data will b written.
        /// </param>
        public abstract void MarshalPayload(Protocol.GulliverProtocolWriter writer);
    }
}
