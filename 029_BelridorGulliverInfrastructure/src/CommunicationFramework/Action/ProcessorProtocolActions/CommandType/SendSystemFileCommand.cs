/*
 * Announces a system file to the processor by sending its name and size, and checks the
 * acknowledgement. The payload is the ASCII file name, zero-padded to 24 bytes, followed by the
 * 32-bit size. The reply must be present and must start with a 16-bit status equal to ACK; any
 * other status raises BadResponseException carrying the numeric code.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Command to send system file to the application that file server is hosting.
    /// </summary>
    public class SendSystemFileCommand : Command
    {
        #region Members
        /// <summary>
        /// Size of File about to be sent.
        /// </summary>
        private UInt32 fileSize;

        /// <summary>
        /// Name of the file to be writted
        /// </summary>
        private string fileName;
        #endregion

        #region Constructor

        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="fileName">Name of the file to be sent.</param>
        /// <param name="fileSize">Size of the file about to be sent.</param>
        public SendSystemFileCommand(string fileName, UInt32 fileSize) : base()
        {
            // Both values are kept as given; no check on the name or size is made until
            // marshalling.
            this.fileSize = fileSize;
            this.fileName = fileName;
        }
        #endregion

        #region Abstract Impelementation
        /// <summary>
        /// Id of the event
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x10F;
        }

        /// <summary>
        /// Creates event payload with all passed parameters
        /// </summary>
        /// <param name="writer">Writer to which event payload shoud be written</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new ExceptionFramework.BelridorInvalidArgumentException(I18N.I18NStringKey.ParameterMayNotBeEitherNullOrEmpty, "writer");
            }
            // Encoding.ASCII replaces characters outside 7-bit ASCII with '?', so such names are
            // sent altered.
            byte[] bytearr=Encoding.ASCII.GetBytes(this.fileName);
            if (bytearr.Length > 24)
            {
                Array.Resize(ref bytearr, 24);
            }
            writer.Write(bytearr);
            // Pads the name field to 24 bytes; for example, "a.bin" is 5 bytes, so 19 zero bytes
            // follow. A name longer than 24 bytes is cut to its first 24 bytes and gets no padding.
            for (int i = bytearr.Length; i < 24; i++)
            {
                writer.Write((byte)0);
            }
            // The size comes right after the name field, so the receiver finds it only when the
            // name occupies exactly 24 bytes.
            writer.Write(fileSize);
        }

        /// <summary>
        /// Unmarashal the response and returns filetransfer response parameter.
        /// </summary>
        /// <param name="buffer">Response buffer</param>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Unlike most commands here, this one needs a reply body; an empty reply counts as
            // invalid.
            if (buffer == null)
            {
                throw new InvalidReplyException(I18NStringKey.ResponseBufferCannotBeNull);
            }
            // Only the first two bytes of the reply are read, as a 16-bit status cast to
            // SendSystemFileResponse.
            SendSystemFileResponse response = (SendSystemFileResponse)(GulliverProtocolReader.CreateReader(buffer).ReadUInt16());
            if (response != SendSystemFileResponse.Ok)
            {
                // The numeric code and the enum type go into the exception so the failure message
                // can name the status received.
                throw new BadResponseException(I18NStringKey.UploadSystemFileTransferFailed, (int)response, typeof(SendSystemFileResponse));
            }
            // Only ACK gets this far, so the returned value is always ACK, boxed as object.
            return response;
        }
        #endregion
    }
}
