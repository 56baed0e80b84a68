/*
 * Sends the clear-file-system command, which has no payload, and checks the processor's one-byte
 * reply. Its timeout comes from the communication policy rather than the default.
 * UnmarshalResponse returns the decoded ClearFileSystemResponse only on success and throws in
 * every other case.
 */
using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// For HW Q-Series or higher cleanmem can be longer than 30 seconds(default timeout)
    /// </summary>
    public class ClearFileSystemCommand : Command
    {

        /// <summary>
        /// base initializer
        /// </summary>
        public ClearFileSystemCommand() : base() { }

        /// <summary>
        /// Gets the operation id of clear file system command
        /// </summary>
        /// <returns>Operation id</returns>
        public override ushort GetOperationId()
        {
            return (UInt16)Command.Operation.ClearFileSystem;
        }


        /// <summary>
        /// timeout to change the default timeout of 30 seconds
        /// </summary>
        public override uint GetTimeout()
        {
            // Reads the shared CommunicationManager policy on every call, so a changed policy
            // value applies to the next command that is sent.
            return CommunicationManager.Instance.Policy.ExpireCleanMemCommandMilliseconds;
        }

        /// <summary>
        /// Marshals the payload or the addtional data for the message
        /// </summary>
        /// <param name="writer">The writer to write data to.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer) { }


        /// <summary>
        /// Extracts the response for the command from the buffer.
        /// </summary>
        /// <param name="buffer">The buffer to read data from.</param>
        /// <returns>The response for the command.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer == null)
            {
                // A missing reply is treated as an error, not as success.
                throw new InvalidReplyException(I18NStringKey.Print_ClearMem_Unexpected_Reply);
            }

            // Reads only the first byte of the reply and casts it to ClearFileSystemResponse.
            ClearFileSystemResponse response = (ClearFileSystemResponse)GulliverProtocolReader.CreateReader(buffer).ReadByte();

            // Any code other than Success, including a byte with no named member, throws
            // BadResponseException with the numeric code and enum type used to build the message.
            if (response != ClearFileSystemResponse.Ok)
            {
                throw new BadResponseException(I18NStringKey.Print_ClearMem_Failed, (int)response, typeof(ClearFileSystemResponse));
            }

            return response;
        }
    }
}
