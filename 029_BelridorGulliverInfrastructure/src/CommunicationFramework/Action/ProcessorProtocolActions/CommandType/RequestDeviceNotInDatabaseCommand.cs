/*
 * Sends a caller-supplied byte buffer to the processor as a data-transfer command that honours a
 * cancellation token. Its timeout comes from the communication policy rather than a fixed value.
 * Whatever reply comes back is ignored.
 */
using System.Threading;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Class responsible for Marshalling up and Unmarshalling the Request Device Not In Database Command
    /// </summary>
    public class RequestDeviceNotInDatabaseCommand : DataTransferCommand
    {
        /// <summary>
        /// Stores the buffer to be sent with the command
        /// </summary>
        private byte[] dataBuffer;

        /// <summary>
        /// Constructor
        /// </summary>
        public RequestDeviceNotInDatabaseCommand(byte[] dataBuffer, CancellationToken cancellationToken):base(cancellationToken)
        {
            // Only the array reference is kept, so changes the caller makes to the array before
            // marshalling appear in the payload.
            this.dataBuffer = dataBuffer;
        }

        /// <summary>
        /// Operation Id
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x15B;
        }

        /// <summary>
        /// Marshal
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer is rejected before anything is written, so no partial payload is
            // produced.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ParameterMayNotBeEitherNullOrEmpty, "writer");
            }
            // The buffer is written as it stands, with no length prefix or padding added here.
            writer.Write(this.dataBuffer);
        }

        /// <summary>
        /// The expiry setting for outgoing messages is read from the shared policy on each call, so
        /// policy changes apply to commands created earlier.
        /// </summary>
        public override uint GetTimeout()
        {
            return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;
        }

        /// <summary>
        /// Unmarshal
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply, empty or not, is accepted and yields null.
            return null;
        }
    }
}
