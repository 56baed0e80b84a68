/*
 * Carries a one-byte firmware-upgrade error code (operation 0x5B) in both directions. A command
 * built with a code marshals that single byte as its payload. A command built without arguments
 * decodes an incoming message into a FirmwareUpgradeErrorReponse value whose only parameter is the
 * code. Both paths share the byte-backed FirmwareUpgradeErrorCode enum, so the cast to and from
 * the wire byte is direct. Replies that carry a body are rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using I18N = Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// clss servies fo the command used for firmware upgrade error
    /// </summary>
    public class FirmwareUpgradeErrorCommand:Command
    {
        /// <summary>
        /// upggrde code of firmware upgrd for reporting
        /// </summary>
        private FirmwareUpgradeErrorCode typeOfFirmwareUpgradeError;

        /// <summary>
        /// constructpr of class
        /// </summary>
        public FirmwareUpgradeErrorCommand()
            : base(new System.Threading.CancellationToken())
        {
        }

        /// <summary>
        /// cons
        /// </summary>
        /// <param name="firmwareUpgradeError"></param>
        public FirmwareUpgradeErrorCommand(FirmwareUpgradeErrorCommand.FirmwareUpgradeErrorCode firmwareUpgradeError)
            : base(new System.Threading.CancellationToken())
        {
            // Only this constructor sets the code; with the parameterless one the field keeps its
            // default, NoError, and MarshalPayload sends 0x00.
            this.typeOfFirmwareUpgradeError = firmwareUpgradeError;
        }

        /// <summary>
        /// command id means IPC id for the command to be used in communication ,here it is 0x005B
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 0x5B;
        }

        /// <summary>
        /// command payload define payload for the base commands
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new Infrastructure.ExceptionFramework.BelridorInvalidArgumentException(Infrastructure.I18N.I18NStringKey.Generic_NullArgumentText, "writer");
            }
            // The code goes out as one byte, e.g. InternalError is written as 0x04.
            writer.Write((byte)this.typeOfFirmwareUpgradeError);
        }


        /// <summary>
        ///  This methed defines how to unmarshal response data of FirmwareUpgradeErrorReponseCommand command class.
        ///  In FirmwareUpgradeErrorReponseCommand class, command data is to be Unmarshal in incoming command 
        ///  parameter collection
        /// </summary>
        /// <param name="reader">Instance of ProcessorProtocolReader class </param>
        /// <returns>Returns the incoming command value</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The message header is attached to the identifier together with the type; the body
            // that follows is a single byte.
            IncomingCommandValue firmwareupgradeErrorCommandvalue = new IncomingCommandValue(
                              new IncomingCommandIdentifier(
                              IncomingCommandType.FirmwareUpgradeError,
                              messageHeader));             

            // The byte is cast without a range check, so a value such as 0x09 that matches no
            // named member is passed on as an unnamed enum value rather than rejected.
            FirmwareUpgradeErrorCommand.FirmwareUpgradeErrorCode updgarde= (FirmwareUpgradeErrorCommand.FirmwareUpgradeErrorCode)reader.ReadByte();

            // Stored as the enum value, not the raw byte, under FirmwareUpgradeErrorType.
            firmwareupgradeErrorCommandvalue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.FirmwareUpgradeErrorType,
              updgarde);

            // Only one byte is consumed; any further bytes in the body are left unread.
            return firmwareupgradeErrorCommandvalue;
        }

        /// <summary>
        /// Unmarshal response data expected as null
        /// </summary>
        /// <param name="buffer">CLbuffer</param>
        /// <returns>null response</returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // A null buffer means no reply body, and that is the only accepted case; any body
            // throws.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18N.I18NStringKey.Generic_ResponseNotMatching);
            }

            return null;
        }

        /// <summary>
        /// enum for Firmware upgrade Error codes
        /// </summary>
        public enum FirmwareUpgradeErrorCode : byte
        {
            /// <summary>
            /// No Error
            /// </summary>
            NoError = 0x00,

            /// <summary>
            /// OS Error
            /// </summary>
            OSError = 0x01,

            /// <summary>
            /// Boot Error
            /// </summary>
            BootError = 0x02,

            /// <summary>
            /// Generic Error
            /// </summary>
            GenericError = 0x03,

            /// <summary>
            /// Internal Error
            /// </summary>
            InternalError = 0x04,

            /// <summary>
            /// Maximum Error Count
            /// </summary>
            MaxErrorCount = 0x05
        }
    }
}
