/*
 * Sends a caller-built byte block to the processor to set a ballast property. The bytes are
 * written unchanged, with no framing added here. A non-empty direct reply is rejected, so success
 * is an empty reply.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Class responsible for Marshalling up and Unmarshalling the Set Ballast Property.
    /// </summary>
    class SetBallastPropertyCommand : Command
    {
        /// <summary>
        /// Holds the caller's array reference; the parameterless constructor leaves it null.
        /// </summary>
        private byte[] data;

        /// <summary>
        ///  Parameterless constructor
        /// </summary>
        public SetBallastPropertyCommand()
            : base()
        {
        }

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        public SetBallastPropertyCommand(byte[] data)
            : base()
        {
            // The array is not copied, so changes the caller makes before marshalling appear in
            // the payload.
            this.data = data;
        }

        /// <summary>
        /// Operation Id
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x0144;
        }

        /// <summary>
        /// Marshal
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer is rejected before any bytes are written.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ParameterMayNotBeEitherNullOrEmpty, "writer");
            }
            // The data is written raw; building the property layout is left to the caller.
            writer.Write(data);
        }

        /// <summary>
        /// Unmarshal
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply buffer is treated as invalid for this command.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.SetBallastPropertyInvalidResponse);
            }
            return null;
        }
    }
}
