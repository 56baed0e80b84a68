/*
 * Sends a caller-built byte array as the payload of operation 322, asking for a property of a
 * ballast device. The class adds no fields of its own, and the processor must answer with no body.
 * The property data in operation 323 is decoded by QueryBallastPropertyResponseCommand.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// cmd used to communicate with the ballast dirver for getting parameters
    /// </summary>
    class QueryBallastPropertyCommand : Command
    {
        private byte[] data;
        /// <summary>
        /// Sets no data, so the field stays null; only the byte-array constructor supplies a
        /// payload.
        /// </summary>
        public QueryBallastPropertyCommand()
          : base(new System.Threading.CancellationToken())
        {
        }


        public QueryBallastPropertyCommand(byte[] data)
            :base(new System.Threading.CancellationToken())
        {
            // The array reference is stored, not copied, so changing the array before marshaling
            // changes what is sent.
            this.data = data;
        }

        /// <summary>
        /// Gets the operation Id for QueryBalancingDeviceCommand is 0x0142
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 322;
        }

        /// <summary>
        /// Decorates the payload of message request.
        /// </summary>
        /// <param name="writer">Writer Instance.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Generic_NullArgumentText, "writer");
            }

            // The whole array is handed to the writer as the complete payload.
            writer.Write(this.data);
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            if (buffer != null)
            {
                throw new InvalidReplyException(Infrastructure.I18N.I18NStringKey.QueryBalancingDevicePropertyResponse_ResponseException);
            }

            return null;
        }
    }
}
