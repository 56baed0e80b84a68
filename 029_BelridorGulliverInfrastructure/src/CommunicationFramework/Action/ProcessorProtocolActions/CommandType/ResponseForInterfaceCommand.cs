/*
 * Decodes the processor's response to an interface request. It reads four single bytes: processor
 * number, link number, interface number and an error code. It also lists the error codes that the
 * last byte can take. The command can't be marshalled, because MarshalPayload always throws, and a
 * non-empty direct reply is rejected, so its only working path is UnmarshalData.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Command carrying the processor's response to an interface request
    /// </summary>
    public class ResponseForInterfaceCommand : Command
    {
        /// <summary>
        /// The members take implicit values 0 through 5 in the declared order, so reordering or
        /// inserting members changes how a received error byte is read.
        /// </summary>
        public enum ErrorResponseType : int
        {
            /// <summary>
            /// Generic Error Response
            /// </summary>
            UnknownError,

            /// <summary>
            /// The license is not valid
            /// </summary>
            LicenseNotValid,

            /// <summary>
            /// Return data will indicate that the port activation command failed due to the requested interface
            /// not being physically present on the processor in this location.
            /// </summary>
            InterfaceIsNotPhysicallyPresent,

            /// <summary>
            /// Return data will indicate that the port activation command failed due to the interface not being
            /// physically present on the processor in this location.
            /// </summary>
            InterfaceNotPresentOnProc,

            /// <summary>
            /// Return data will indicate that the port activation command failed due to the interface not having any shades present that haven’t already been activated
            /// </summary>
            NoUnactivatedShadesPresent,

            /// <summary>
            /// return data will indicate that the port activation command failed due to the interface not being able to enter the activation menu
            /// </summary>
            Q96FailedToEnterActivation,
            // members named by 047, written here; numbers not in the first commit
            InterfaceBusyFlashingTheQEDShade = 6,
            InterfaceBusyMovingTheQEDShade = 7,
            InterfaceNotInAddressingModeAnymore = 8,
            UARTErrorDuringLastCommandExecution = 9,
            UnrecognizedCommandSentToTheInterface = 10,
            BusDimmerNotABelridorPeripheral = 11,
            BusDimmers_UnsupportedCluster = 12,
            BusDimmers_FirmwareMismatch = 13,
            SWITCH_NOT_ADDRESSABLE = 14,
            BusDimmer_GeneralFault = 15
        }

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x141;
        }

        /// <summary>
        /// Create command payload with all passed parameters
        /// </summary>
        /// <param name="writer">Writer to which command payload should be written</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // This message only ever arrives from the processor, so any attempt to send it fails
            // at once.
            throw new InvalidReplyException(I18NStringKey.ResponseForInterfaceInvalidResponse);   
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // An empty reply is the only accepted one; any buffer raises the interface-response
            // error.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.ResponseForInterfaceInvalidResponse);
            }
            return null;
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The incoming value is tagged as ResponseForInterface so it can be routed apart from
            // other incoming commands.
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.ResponseForInterfaceAddress, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);
            // The four bytes are read in fixed order: processor, link, interface, then error. A
            // payload shorter than four bytes fails on the read.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte());
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.InterfaceNumber, reader.ReadByte());
            // The error code is stored as a raw byte, not as ErrorResponseType. For example, bytes
            // 1, 2, 5, 4 give processor 1, link 2, interface 5 and error 4, which matches
            // NoUnactivatedShadesPresent.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ErrorResponseType, reader.ReadByte());
             
            return incomingCommandValue;
        }
    }
}
