/*
 * Decodes the processor's firmware-update progress message (operation 286) into a
 * ProcessorFirmwareUpdateStatus value that holds one percentage byte. The command is receive-only:
 * MarshalPayload throws, so it must never be queued for sending. Any reply body is rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// cmd for syncronisation to pc aout firmware upgrd
    /// </summary>
    public class ProcessorFirmwareUpdateStatusCommand : Command
    {
        /// <summary>
        /// Holds the last decoded value; each UnmarshalData call overwrites it, so an instance
        /// reused across messages keeps only the latest.
        /// </summary>
        int percentValue;

        public ProcessorFirmwareUpdateStatusCommand()
            : base(new System.Threading.CancellationToken())
        {
        }

        /// <summary>
        /// ipc id for this cmd
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 286; //0x011E
        }

        /// <summary>
        /// method is overrider fro no usage
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Sending this command is treated as a program error rather than a runtime failure.
            throw new System.InvalidProgramException("Call not expexted.");
        }

        /// <summary>
        /// obtains data attachhjed with teh response command
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(Message.MessageHeader messageHeader, GulliverProtocolReader reader)
        {
           IncomingCommandValue firmwareUpdateStatusComand = new IncomingCommandValue(
                               new IncomingCommandIdentifier(
                               IncomingCommandType.ProcessorFirmwareUpdateStatus,
                               messageHeader));
            // The byte is widened to int, giving 0 to 255; nothing limits it to 100.
            percentValue = reader.ReadByte();
            // Stored as a boxed int under the Status key, not under a percentage-specific key.
            firmwareUpdateStatusComand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, percentValue);
            
            return firmwareUpdateStatusComand;
        }

        /// <summary>
        /// Console application will be recieving the response, response data is expected as null.
        /// </summary>
        /// <param name="buffer">CLbuffer</param>
        /// <returns>null response</returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // A null buffer is the only accepted response.
            if (buffer != null)
            {
                throw new InvalidReplyException(Infrastructure.I18N.I18NStringKey.Generic_ResponseNotMatching);
            }

            return null;
        }
    }
}
