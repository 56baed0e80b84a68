/*
 * Asks the sender to resend one message, named by its 16-bit id, which is the entire payload. A
 * parameterless instance acts as a parser: Execute checks its arguments, reads the id and returns
 * a new control holding it. Marshalling writes the id in the same form, so a control that has been
 * read can be written back out unchanged.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// Control is sent by a receiver to request that the specified message be sent
    /// again.
    /// </summary>
    public sealed class RequestResendOneControl : Control, IServant
    {
        private bool isPrototype;
        private UInt16 requestedMessageId;

        /// <summary>
        /// Parser instance; its requested id stays 0.
        /// </summary>
        public RequestResendOneControl()
        {
            isPrototype = true;
        }

        public RequestResendOneControl(UInt16 requestedMessageId)
        {
            this.requestedMessageId = requestedMessageId;
        }

        public override ushort GetOperationId()
        {
            return (ushort)Control.Operation.RequestResendOne;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "writer");

            // Two bytes, matching the ReadUInt16 in Execute.
            writer.Write(requestedMessageId);
        }

        public UInt16 RequestedMessageId
        {
            get { return requestedMessageId; }
        }

        #region IServant Members

        public IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "header");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "reader");
            }

            // The header is only null-checked; the result depends on the payload alone.
            return new RequestResendOneControl(
              reader.ReadUInt16());
        }

        #endregion
    }
}
