/*
 * Decodes the processor's report of a duplicate ballast address into an IncomingCommandValue.
 * UnmarshalData reads a 12-byte payload in a fixed order and stores each field under its own
 * parameter key. Nothing is marshalled for output, and any reply buffer is rejected with a
 * localised reason.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// command class
    /// </summary>
    public class DuplicateBallastAddressResponseCommand : Command
    {
        #region Command Constructor

        /// <summary>
        /// constructor
        /// </summary>
        public DuplicateBallastAddressResponseCommand()
            : base()
        {
        }

        #endregion Command Constructor

        #region Command Methods
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 325;
        }

        /// <summary>
        /// Nothing is written, so any message built from this command carries an empty payload.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Not marshalled
        }

        /// <summary>
        /// Unmarshal the DuplicateBallastAdressResponse Command Data.
        /// This command is new in QS8.2
        /// Processor responded to CheckDuplicatedItemAddress Command, it must have done and found duplciated 
        /// item already configured in the design.
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The fields are read into locals first, in wire order: processor (1), link (1),
            // serial (4), long address (4), short address (1) and status (1).
            byte processorNumber = reader.ReadByte();
            byte linkNumber = reader.ReadByte();
            uint serialNumberOfDevice = reader.ReadUInt32();
            uint longAddress = reader.ReadUInt32();
            byte shortAddress = reader.ReadByte();
            byte status = reader.ReadByte();

            // The result is built only after all 12 bytes have been read.
            var incomingCommand = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.DuplicateBallastAddresses, messageHeader));

            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, processorNumber);
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, linkNumber);
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice, serialNumberOfDevice);
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LongAddress, longAddress);
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ShortAddress, shortAddress);
            // The status is stored as its raw byte. Callers can compare it with CommandStatus,
            // where Busy is 0 and Completed is 1.
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, status);

            return incomingCommand;
        }

        #endregion Command Methods

        /// <summary>
        /// Given enumerated list of command status
        /// </summary>
        public enum CommandStatus
        {
            Busy,
            Completed,
            // members named by 047, written here; numbers not in the first commit
            Success = 2
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                // Unlike the other commands here, the exception also carries a reason text looked
                // up through the I18N reader.
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDuplicateBallastAddress,BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExceptionReasonInvalidReplyDuplicateBallastAddress));
            }

            return null;
        }
    }
}
