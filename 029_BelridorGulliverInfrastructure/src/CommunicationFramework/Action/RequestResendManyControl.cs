/*
 * Asks the sender to resend a list of messages, carried as a count followed by each 16-bit message
 * id. Marshalling and Execute use the same layout. Execute builds a new control from what it
 * reads, so a parameterless instance serves only as a parser.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// Control is sent by a receiver to request that a list of messages be sent again.
    /// </summary>
    public sealed class RequestResendManyControl : Control, IServant
    {
        private bool isPrototype;
        private List<UInt16> requestedMessageIds;

        public RequestResendManyControl()
        {
            isPrototype = true;
        }

        /// <summary>
        /// The argument must actually be a List&lt;UInt16&gt;, because it is cast. The same list
        /// object is kept, so changes the caller makes later show up when marshalling.
        /// </summary>
        public RequestResendManyControl(IList<UInt16> requestedMessageIds)
        {
            this.requestedMessageIds = (List<UInt16>)requestedMessageIds;
        }

        public override ushort GetOperationId()
        {
            return (ushort)Control.Operation.RequestResendMany;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // The count uses the writer's variable-length form, which ReadVariableLengthArray
            // reads back in Execute. For example, three ids write the count 3 followed by three
            // UInt16 values.
            writer.WriteVariableLengthArray((ushort)requestedMessageIds.Count);

            foreach (var requestedMessageId in requestedMessageIds)
            {
                writer.Write(requestedMessageId);
            }
        }

        public IList<UInt16> RequestedMessageIds
        {
            get { return requestedMessageIds; }
        }

        #region IServant Members

        public IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            List<UInt16> messageIds = new List<UInt16>();

            // A count of 0 leaves the list empty and still yields a valid control.
            UInt16 messageCount = reader.ReadVariableLengthArray();
            for (int i = 0; i < messageCount; i++)
            {
                messageIds.Add(reader.ReadUInt16());
            }

            return new RequestResendManyControl(messageIds);
        }

        #endregion
    }
}
