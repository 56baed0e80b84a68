/*
 * Reports that a given message arrived damaged, or reads such a report, using the 16-bit id of
 * that message as the only payload. The parameterless constructor makes a parser instance. Its
 * Execute reads the id and returns a new control holding it, leaving the parser itself unchanged.
 * Marshalling writes the same two bytes back out, so the outgoing and incoming forms match.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    /// <summary>
    /// Control is sent by a receiver when it determines that a
    /// message was truncated or corrupted in transit.
    /// </summary>
    /// <remarks>
    /// When a Control is sent by (or received by) a subsystem, the message
    /// being reported is specified by MessageId.
    /// </remarks>
    public sealed class NegativeAcknowledgementControl : Control, IServant
    {
        /// <summary>
        /// True only for instances made by the parameterless constructor.
        /// </summary>
        private bool isPrototype;
        private ushort messageId;

        /// <summary>
        /// Parser instance; its message id stays 0.
        /// </summary>
        public NegativeAcknowledgementControl()
        {
            isPrototype = true;
        }

        public NegativeAcknowledgementControl(ushort messageId)
        {
            this.messageId = messageId;
        }

        public override ushort GetOperationId()
        {
            return (ushort)Control.Operation.ResendNegativeAcknowledgment;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "writer");

            // Two bytes, matching the ReadUInt16 in Execute.
            writer.Write(messageId);
        }

        /// <summary>
        /// MessageId of the message that has been reported as having been damaged in transit (if applicable.)
        /// </summary>
        public ushort MessageId
        {
            get { return messageId; }
        }

        #region IServant Members

        /// <summary>
        /// The header is null-checked but otherwise unused; the whole payload is one UInt16.
        /// </summary>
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

            // A new instance is returned instead of filling this one, so the parser can serve many
            // messages.
            return new NegativeAcknowledgementControl(
              reader.ReadUInt16());
        }

        #endregion
    }
}
