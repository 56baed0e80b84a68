/*
 * Describes the status report a processor sends about a device or link command it ran, and parses
 * that report into an IncomingCommandValue. A fixed header is always read first: processor, link,
 * serial number, component, command, status, data type and length. What follows depends on the
 * data type, then on the status and a description byte, so the reader must consume exactly the
 * bytes each variant carries. Error reports are also turned into localized text through
 * BelridorEnum and logged. The same layout can be built from typed values or a raw byte array and
 * written out with MarshalPayload, and replies to a sent status are accepted only when empty.
 */
using System.Threading;

using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

using System;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;


namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// One class serves both directions: the constructors and MarshalPayload produce an outgoing
    /// status, and UnmarshalData decodes an incoming one without using the instance fields.
    /// </summary>
    [BelridorLogging]
    public class DeviceOrLinkCommandStatusCommand : Command 
    {
         
        public const ushort DeviceComponentNumber = 0xFFFF;
        
        private byte processorNumber;
        private ushort command;
        private ushort componentNumber;
        private byte[] data;
        private byte dataLength;
        private DataType dataType;
        private byte linkNumber;
        private uint serialNumberOfDevice;
        private Status status;

        /// <summary>
        /// Resolved from BelridorLogging on each access rather than cached in a field.
        /// </summary>
        private static ILogger<DeviceOrLinkCommandStatusCommand> Log
        {
            get { return BelridorLogging<DeviceOrLinkCommandStatusCommand>.Log; }
        }

        #region Context
        public enum Status
        {
            Complete = 0,
            Busy = 1,
            Timeout = 2,
            Error = 3,
            RefreshComplete = 4,
            // members named by 007, written here; numbers not in the first commit
            Rejected = 5,
            Received = 6,
            // members named by 047, written here; numbers not in the first commit
            ACTION_IS_COMPLETE = 7,
            AckOrOperationInProgress = 8,
            CallbackActivationCodeSet = 9,
            ChecksumFailedOrIncorrect = 10,
            CompleteOrIdle = 11,
            CompleteWithErrors = 12,
            DEVICE_OR_LINK_NOT_PRESENT = 13,
            DeviceAlreadyActiveOrArrayFull = 14,
            ERROR_NO_LINK_CONNECTED = 15,
            ErrReportedByHwConsultTheError = 16,
            ErrorBusy = 17,
            ErrorCommunicationTimedOut = 18,
            Fail = 19,
            FAILWITHOUTDETAIL = 20,
            Failed = 21,
            FailedAtGenerator = 22,
            INVALID_REQUEST = 23,
            NAKd = 24,
            NetworkBusy = 25,
            NoResponse = 26,
            OK = 27,
            OperationFailedBallast = 28,
            PROCESSOR_BUSY = 29,
            Success = 30,
            Accepted = 31,
            AcceptedAndExecuting = 32,
            Refused = 33,
            RefusedOtherDeviceInUniversalAssignMode = 34,
        }

        /// <summary>
        /// Declared nowhere in the first commit; named by 047's ballast activation, which compares the
        /// DeviceOrLinkCommandResult parameter of a timed-out status with it. Nothing here sets that
        /// parameter; the number is not the product's.
        /// </summary>
        public enum DeviceOrLinkCommandResult : byte
        {
            DeviceOrLinkWaitingForResponse = 1
        }

        public enum DataType
        {
            String = 0,
            Byte = 1,
            UInt16 = 2,
            UInt32 = 4
        }

        /// <summary>
        /// Each value maps to a localized string key through I18NInformation. SubnetOrChannelFailed
        /// and SubnetDefenseFailed share the same key, so both render the same message.
        /// </summary>
        public enum ErrorCode
        {
            [I18NInformation(nameof(I18NStringKey.StatusOk))]
            StatusOk = 0,

            [I18NInformation(nameof(I18NStringKey.Device_Status_DeviceNotInDatabase))]
            DeviceNotInDatabase = 1,

            [I18NInformation(nameof(I18NStringKey.Device_Status_DeviceExistsWithConflict))]
            DeviceExistsWithConflict = 2,

            [I18NInformation(nameof(I18NStringKey.Device_Status_CannotReaddressDevice))]
            CannotReaddressDevice = 3,

            [I18NInformation(nameof(I18NStringKey.Device_Status_DeviceAddressingInProgress))]
            DeviceAddressingInProgress = 4,

            [I18NInformation(nameof(I18NStringKey.Device_Status_DeviceAlreadyAssigned))]
            DeviceAlreadyAssigned = 5,

            [I18NInformation(nameof(I18NStringKey.Device_Status_DatabaseAccessFailure))]
            DatabaseAccessFailure = 6,

            [I18NInformation(nameof(I18NStringKey.Device_Status_DeviceFailedToAck))]
            DeviceFailedToAck = 7,

            [I18NInformation(nameof(I18NStringKey.DefenseFailedAddressReassigned))]
            SubnetOrChannelFailed = 8,

            [I18NInformation(nameof(I18NStringKey.DefenseFailedAddressReassigned))]
            SubnetDefenseFailed = 9,

            [I18NInformation(nameof(I18NStringKey.Device_Status_Unknown))]
            Unknown = 0xFF
        }

        #endregion Context

        /// <summary>
        /// Leaves all fields at their defaults. This is enough for UnmarshalData, which reads only
        /// from its reader.
        /// </summary>
        public DeviceOrLinkCommandStatusCommand()
            : base()
        {
        }
        public DeviceOrLinkCommandStatusCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort componentNumber, ushort command, Status status, DataType dataType, byte dataLength, byte[] data)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.componentNumber = componentNumber;
            this.command = command;
            this.status = status;
            this.dataType = dataType;
            this.dataLength = dataLength;
            this.data = data;
        }

        /// <summary>
        /// Expects 13 header bytes and then dataLength bytes of data: 0 processor, 1 link, 2–5
        /// serial number, 6–7 component, 8–9 command, 10 status, 11 data type, 12 length. For
        /// example, a length of 3 copies bytes 13–15, so the array must hold at least 16 bytes or
        /// Array.Copy throws.
        /// </summary>
        public DeviceOrLinkCommandStatusCommand(byte[] data)
            : this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt16(data, 6), BitConverter.ToUInt16(data, 8),
                    (Status)data[10], (DataType)data[11], data[12], null)
        {
            // The chained constructor stores null for data, and this body then replaces it with a
            // copy of exactly dataLength bytes, so the command never shares the caller's array.
            this.data = new byte[this.dataLength];
            Array.Copy(data, 13, this.data, 0, this.dataLength);
        }

        #region implemented abstract members of Command

        public override ushort GetOperationId()
        {
            return 47;
        }

        /// <summary>
        /// Writes the header in the byte-array constructor's order, then the data array in full.
        /// dataLength is written as stored and is not recomputed from the array.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "writer"); ;
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.serialNumberOfDevice);
            writer.Write(this.componentNumber);
            writer.Write((ushort)this.command);
            writer.Write((byte)this.status);
            writer.Write((byte)this.dataType);
            writer.Write(this.dataLength);
            writer.Write(this.data);
        }

        /// <summary>
        /// Parses one status report. The header is read into the result first. A String data type
        /// carries dataLength ASCII bytes. Any other type carries a description byte and then extra
        /// fields chosen by status and description. Data always ends up holding either the text or
        /// the derived message, which is an empty string when no case matched.
        /// </summary>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            var lm = VisualIdManager.GetManager().GetI18NManager();

            var result = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.DeviceOrLinkCommandStatus, messageHeader));

            Byte processorNumber = reader.ReadByte();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, processorNumber);

            Byte linkNumber = reader.ReadByte();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, linkNumber);

            UInt32 serialNumber = reader.ReadUInt32();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice, serialNumber);

            UInt16 componentNumber = reader.ReadUInt16();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ComponentNumber, componentNumber);

            // The command is read with ReadEnum rather than ReadUInt16, and the reader decides its
            // width. It is stored as a Command.Operation so it can be named in the log.
            Command.Operation command = (Command.Operation)reader.ReadEnum();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Command, command);

            Status status = (Status)reader.ReadByte();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, status);

            DataType dataType = (DataType)reader.ReadByte();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DataType, dataType);

            byte dataLength = reader.ReadByte();
            result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DataLength, dataLength);

            // For String reports, dataLength alone fixes how many bytes are consumed. No
            // description byte is read, and no Description parameter is added.
            if (dataType == DataType.String)
            {
                var errorString = reader.ReadBytes(dataLength);
                var encoding = new ASCIIEncoding();
                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, encoding.GetString(errorString));
            }
            else
            {
                byte description = reader.ReadByte();
                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Description, description);
                // Stays empty for Timeout, RefreshComplete, any unlisted status, and any Complete
                // description. In those cases Data ends up as an empty string.
                string errorString = "";

                switch (status)
                {
                    case Status.Complete:
                        switch ((CompleteDescriptions)description)
                        {
                            // Carries 3 extra bytes: a UInt16 subnet id, then a one-byte count of
                            // evicted devices, stored as Parameter1 and Parameter2.
                            case CompleteDescriptions.SubnetDefenseSucceeded:
                                var subnetID = reader.ReadUInt16();
                                var numEvictedDevices = reader.ReadByte();
                                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter1, subnetID);
                                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter2, numEvictedDevices);
                                break;
                            // This variant carries only the one-byte evicted count, stored as
                            // Parameter1.
                            case CompleteDescriptions.PEGASUS_SUBNET_DEFENSE_SUCCEEDED:
                                var numEvicteficdDevices = reader.ReadByte();
                                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter1, numEvicteficdDevices);
                                break;
                        }
                        break;

                    case Status.Busy:
                        switch ((BusyDescriptions)description)
                        {
                            // One extra byte gives a number of seconds, which is both stored and
                            // formatted into the message text.
                            case BusyDescriptions.WaitingForRandomization:
                                var seconds = reader.ReadByte();
                                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter1, seconds);
                                errorString = BelridorEnum.GetValueString(BusyDescriptions.WaitingForRandomization, seconds);
                                break;
                            default:
                                break;
                        }
                        break;
                    // Every Error report is logged with the derived message, the name of the
                    // command it concerns and a suffix. The suffix is empty unless the case below
                    // sets it.
                    case Status.Error:  //process device acquisition error
                        string suffix = "";

                        switch ((ErrorDescriptions)description)
                        {
                            // These descriptions carry no extra bytes. The description byte itself
                            // becomes Parameter1 and appears in the log suffix.
                            case ErrorDescriptions.AddressModeNotActive:
                            case ErrorDescriptions.AddressModeNotIdle:
                            case ErrorDescriptions.InvalidState:
                                {
                                    var state = description;
                                    result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter1, state);
                                    errorString = BelridorEnum.GetValueString((ErrorDescriptions)description);
                                    suffix = "   State: " + Convert.ToInt32(state);
                                    break;
                                }
                            case ErrorDescriptions.ChannelUpdatesFailed:
                                {
                                    var status1 = description;
                                    result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter1, status1);
                                    errorString = BelridorEnum.GetValueString((ErrorDescriptions)description);
                                    suffix = "   Status: " + Convert.ToInt32(status1);
                                    break;
                                }
                            // The description byte is widened to ushort and named as a
                            // Command.Operation for the log suffix.
                            case ErrorDescriptions.CommandRunning:
                                {
                                    ushort opCode = description;
                                    result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Parameter1, opCode);
                                    errorString = BelridorEnum.GetValueString((ErrorDescriptions)description);
                                    suffix = "   Command Running: " + BelridorEnum.GetValueString((Command.Operation)Convert.ToInt32(opCode));
                                    break;
                                }
                            // Reads a UInt16 component number. It feeds both the formatted message
                            // and the suffix but is not added as a parameter.
                            case ErrorDescriptions.ComponentInitializationError:
                                {
                                    var comp = reader.ReadUInt16();
                                    errorString = BelridorEnum.GetValueString((ErrorDescriptions)description, comp);
                                    suffix = "   Component: " + Convert.ToInt32(comp);
                                    break;
                                }
                            case ErrorDescriptions.DeviceFailedToRespond:
                                errorString = BelridorEnum.GetValueString(ErrorDescriptions.DeviceFailedToRespond);
                                break;
                            case ErrorDescriptions.RFChannelConfigurationError:
                                errorString = BelridorEnum.GetValueString(ErrorDescriptions.RFChannelConfigurationError);
                                break;
                            case ErrorDescriptions.NotSupported:
                                errorString = BelridorEnum.GetValueString(ErrorDescriptions.NotSupported);
                                break;
                            // Reads 7 more bytes (UInt16, byte, UInt16, UInt16) and formats all
                            // four values into the message without storing them as parameters.
                            case ErrorDescriptions.SubnetDefenseFailed:
                                {
                                    var addressMode = reader.ReadUInt16();
                                    var state = reader.ReadByte();
                                    var defenseMode = reader.ReadUInt16();
                                    var defenseState = reader.ReadUInt16();
                                    errorString = BelridorEnum.GetValueString(ErrorDescriptions.SubnetDefenseFailed, addressMode, state, defenseMode, defenseState);
                                    break;
                                }
                            // Unlisted descriptions read nothing further and use only the enum's
                            // localized text.
                            default:
                                errorString = BelridorEnum.GetValueString((ErrorDescriptions)description);
                                break;
                        }
                        Log.LogError("{Message}   Command Sent: {CommandSent}{Suffix}",
                            errorString, ((Command.Operation)command).GetValueString(), suffix);
                        break;
                }
                // Data holds whatever message was derived above, so consumers always find the key
                // present for non-String reports.
                result.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, errorString);
            }
            return result;
        }

        #endregion

        #region implemented abstract members of Command

        /// <summary>
        /// A reply body is rejected with InvalidReplyException. No reply returns null.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Device_Link_RF_Component_Sensor_SelfID_Response_Not_Null);
            }
            return null;
        }

        #endregion

    }
}
