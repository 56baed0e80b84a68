/*
 * Turns the bytes after the basic header into a payload view for each message type. Every subclass
 * picks one of four static helpers by whether an operation and a payload follow. Each helper
 * null-checks both arguments, has the header read or skip its operation, and then optionally calls
 * ReadPayload. ReadPayload does not copy: it returns a CLBuffer over the reader's MemoryStream
 * array. The helpers must run in this order because the reader is sequential.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using System.IO;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.Factorylet
{
    public abstract class MessageFactorylet
    {
        /// <summary>
        /// MessageFactorylet constructor
        /// </summary>
        protected MessageFactorylet() { }

        /// <summary>
        /// Creates the message with the supplied header and reader. Each factorylet overrides in
        /// its own way giving each its own personality.
        /// </summary>
        /// <param name="header">The MessageHeader header</param>
        /// <param name="reader">the reader holding the data for the message.</param>
        /// <returns>The CLBuffer containing the message.</returns>
        public abstract CLBuffer CreateMessage(MessageHeader header, GulliverProtocolReader reader);

        /// <summary>
        /// This is the helper function called from the subclasses for a message created with a no operation and no 
        /// payload.
        /// </summary>
        /// <param name="header">The message header</param>
        /// <param name="reader">The remaining data after the basic header</param>
        /// <returns>Always returns null</returns>
        protected static CLBuffer HelperNoOperationNoPayload(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "header");
            }
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "reader");
            }

            // Takes no reader, so the reader's position is left where it was.
            header.ReadNoOperation();

            return null;
        }

        /// <summary>
        /// This is the helper function called from the subclasses for a message created with an operation and no 
        /// payload.
        /// </summary>
        /// <param name="header">The message header</param>
        /// <param name="reader">The remaining data after the basic header</param>
        /// <returns>Always returns null</returns>
        protected static CLBuffer HelperYesOperationNoPayload(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "header");
            }
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "reader");
            }

            header.ReadOperation(reader);

            return null;
        }

        /// <summary>
        /// This is the helper function called from the subclasses for a message created with a no operation and  
        /// a payload.
        /// </summary>
        /// <param name="header">The message header</param>
        /// <param name="reader">The remaining data after the basic header</param>
        /// <returns>The payload buffer, or null if there is no payload</returns>
        protected static CLBuffer HelperNoOperationYesPayload(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "header");
            }
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "reader");
            }

            // No operation is read, so the reader's next two bytes must be the payload length.
            header.ReadNoOperation();

            return MessageFactorylet.ReadPayload(header, reader);
        }

        /// <summary>
        /// This is the helper function called from the subclasses for a message created with an operation and  
        /// a payload.
        /// </summary>
        /// <param name="header">The message header</param>
        /// <param name="reader">The remaining data after the basic header</param>
        /// <returns>The payload buffer, or null if there is no payload</returns>
        protected static CLBuffer HelperYesOperationYesPayload(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "header");
            }
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, "reader");
            }

            // The operation has to be consumed before ReadPayload, which expects the length field
            // at the reader's current position.
            header.ReadOperation(reader);

            return ReadPayload(header, reader);
        }

        /// <summary>
        /// Reads the payload which follows the header and returns a buffer over the payload data.
        /// </summary>
        private static CLBuffer ReadPayload(MessageHeader header, GulliverProtocolReader reader)
        {
            // get the length of the payload data
            ushort length = reader.ReadUInt16();
            // A zero length gives null, the same result as a message type with no payload.
            if (length == 0)
            {
                return null;
            }

            // The base stream must be a MemoryStream with an accessible buffer: the cast or
            // GetBuffer throws otherwise.
            MemoryStream stream = (MemoryStream)reader.BaseStream;
            // Rejects lengths that run past the data. Example: Length 20, Position 12 leaves 8
            // bytes, so a length of 10 throws EndOfStreamException.
            if (length > stream.Length - stream.Position)
            {
                throw new EndOfStreamException();
            }
            // The view spans Position to Position + length of the stream's own array. The stream
            // position is not advanced past the payload, and later writes to that array change the
            // view.
            CLBuffer result = new CLBuffer(stream.GetBuffer(), (int)stream.Position, (int)stream.Position + length);

            return result;
        }
    }
}
