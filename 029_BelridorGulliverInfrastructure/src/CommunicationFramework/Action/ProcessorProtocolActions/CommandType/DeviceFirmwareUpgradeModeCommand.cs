/*
 * Builds the setup messages sent to a processor for its links. Each command class fixes its
 * operation id and writes its fields to a GulliverProtocolWriter in a fixed order. Most commands
 * can be built from typed arguments or from a raw byte array whose offsets mirror that write
 * order, so a captured payload can be rebuilt and relayed. UnmarshalResponse checks the reply: the
 * firmware-upgrade command parses an error byte, and the others accept only an absent reply and
 * throw InvalidReplyException when a body arrives. Two commands also parse incoming messages in
 * UnmarshalData into an IncomingCommandValue keyed by parameter type.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;

using System;
using System.Linq;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Sends a prebuilt payload that switches a device into or out of firmware upgrade mode, and
    /// turns the reply's error byte into an exception or a result. Unlike the other commands here
    /// it derives from DataTransferCommand and takes its timeout from the communication policy.
    /// </summary>
    public class DeviceFirmwareUpgradeModeCommand : DataTransferCommand
    {
        /// <summary>
        /// Raw payload as handed in. MarshalPayload writes it unchanged, so its first byte is also
        /// the mode sent on the wire.
        /// </summary>
        private byte[] dataBuffer;
        private FirmwareUpgradeModeState firmwareUpgradeMode;
        /// <summary>
        /// dataBuffer must hold at least one byte. A null array throws NullReferenceException and
        /// an empty one throws IndexOutOfRangeException before the command exists.
        /// </summary>
        public DeviceFirmwareUpgradeModeCommand(byte[] dataBuffer) : base()
        {
            this.dataBuffer = dataBuffer;

            // The first byte is cast without a range check, so any value other than 0 or 1 is kept
            // as an unnamed FirmwareUpgradeModeState.
            this.firmwareUpgradeMode = (FirmwareUpgradeModeState)dataBuffer[0];
        }

        #region implemented abstract members of CommandBaseClass

        public override ushort GetOperationId()
        {
            return 290;
        }

        /// <summary>
        /// Reads the shared CommunicationManager singleton on every call, so a policy change made
        /// after construction still applies to this command.
        /// </summary>
        public override uint GetTimeout()
        {

            return CommunicationManager.Instance.Policy.ExpireOutgoingMsgMilliseconds;

        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// The whole buffer goes out as-is, with no length prefix or field split added here.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "writer"); ;
            writer.Write(this.dataBuffer);
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// Expects a reply body of at least two bytes: an unused leading byte, then an
        /// UpdateDeviceFirmwareErrorType code. A missing buffer is itself an error for this
        /// command, unlike the commands below.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer == null)
            {
                throw new InvalidReplyException(I18NStringKey.DeviceFirmwareUpgradeModeCommand_UnmarshalResponse_Response_Is_Null);
            }

            // The reader walks the buffer in order, so the discard must run before the error byte
            // can be read at offset 1.
            GulliverProtocolReader r = GulliverProtocolReader.CreateReader(buffer);
            
            r.ReadByte();

            // Any code other than NoError becomes a BadResponseException that carries the numeric
            // value and the enum type, so the caller can render the specific failure. For example,
            // a reply of {x, 3} throws with code 3.
            UpdateDeviceFirmwareErrorType errorType = (UpdateDeviceFirmwareErrorType)r.ReadByte();

            if (errorType != UpdateDeviceFirmwareErrorType.UpdateStarted)
                throw new BadResponseException(I18NStringKey.Link_Passthru_Error,
                    (int)errorType, typeof(UpdateDeviceFirmwareErrorType));
            // Only reached on NoError, so the boxed result is always
            // UpdateDeviceFirmwareErrorType.NoError.
            return errorType; 
        }

        
        #endregion

        public enum FirmwareUpgradeModeState
        {
            ExitMode = 0,
            EnterMode = 1,
            // members named by 007, written here; numbers not in the first commit
            On = 2,
            // members named by 007, written here; numbers not in the first commit
            Exit = 3
            
        }
        
    }

    /// <summary>
    /// Asks a processor to enter, leave or refresh addressing mode for one device on one link,
    /// carrying flags for validity, remote addressing, power cycles and accessibility.
    /// </summary>
    public class DeviceLinkAddressingModeCommand : Command
    {
        public enum AddressingModeState
        {
            ExitMode = 0,
            EnterMode = 1,
            Refresh = 2,
            // members named by 007, written here; numbers not in the first commit
            Active = 3,
            BallastCommunicationEnterActivationRefreshMode = 4,
            Idle = 5,
            ExitDeviceAddressing = 6
        }

        public const uint LinkSerialNumber = 0x00000000;

        private byte processorNumber;
        private byte linkNumber;
        private uint serialNumberOfDevice;
        private AddressingModeState state;
        private byte valid;
        private byte remoteAddressingState;
        private byte powerCyclesRequired;
        private byte deviceAccessibility;
        private byte acceleratedDeviceAccessibility;

        /// <summary>
        /// The fields are kept in wire order. MarshalPayload writes them in exactly this sequence,
        /// with the state narrowed to one byte.
        /// </summary>
        public DeviceLinkAddressingModeCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, AddressingModeState state, byte valid, byte remoteAddressingState, byte powerCyclesRequired, byte deviceAccessibility, byte acceleratedDeviceAccessibility)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.state = state;
            this.valid = valid;
            this.remoteAddressingState = remoteAddressingState;
            this.powerCyclesRequired = powerCyclesRequired;
            this.deviceAccessibility = deviceAccessibility;
            this.acceleratedDeviceAccessibility = acceleratedDeviceAccessibility;

        }
        /// <summary>
        /// Expects at least 12 bytes: 0 processor, 1 link, 2–5 serial number, 6 state, 7 valid, 8
        /// remote addressing state, 9 power cycles, 10 and 11 the two accessibility bytes. A
        /// shorter array throws. The serial number is decoded with BitConverter, so it uses the
        /// host's byte order.
        /// </summary>
        public DeviceLinkAddressingModeCommand(byte[] data)
            : this(data[0], data[1], BitConverter.ToUInt32(data, 2), (AddressingModeState)data[6], data[7], data[8], data[9],data[10],data[11])
        {

        }
       #region implemented abstract members of CommandBaseClass

        public override ushort GetOperationId()
        {
            return 36;
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// Write order must match the byte-array constructor's offsets, so reordering either side
        /// breaks round-tripping a captured payload.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "writer"); ;
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.serialNumberOfDevice);
            writer.Write((byte)this.state);
            writer.Write(this.valid);
            writer.Write(this.remoteAddressingState);
            writer.Write(powerCyclesRequired);
            writer.Write(deviceAccessibility);
            writer.Write(acceleratedDeviceAccessibility);
        }

         #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// The command expects no reply body. A null buffer returns null, and any non-null buffer
        /// throws InvalidReplyException.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if(buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.DeviceLinkListeningMode_UnmarshalResponse_Response_Is_Null);
            }
            return null;
        }

        #endregion
    }
    /// <summary>
    /// Asks a device's RF component or sensor to identify itself. It also parses the matching
    /// incoming message, which carries the same five fields.
    /// </summary>
    public class DeviceLinkRFComponentSelfIdentifyCommand : Command
    {
        
        public const ushort DeviceComponentNumber = 0xFFFF;
        
        private byte processorNumber;
        private byte linkNumber;
        private uint serialNumberOfSensor;
        private ushort componentNumber;
        private byte sensor;

        /// <summary>
        /// Leaves every field at zero. UnmarshalData reads only from its reader and never touches
        /// these fields, so an instance built this way can still parse incoming messages.
        /// </summary>
        public DeviceLinkRFComponentSelfIdentifyCommand()
        {
        }

        /// <summary>
        /// The parameter order puts sensor before componentNumber, matching the order on the wire
        /// rather than the order of the fields.
        /// </summary>
        public DeviceLinkRFComponentSelfIdentifyCommand(byte processorNumber, byte linkNumber, uint serialNumberOfSensor, byte sensor, ushort componentNumber) :
            base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfSensor = serialNumberOfSensor;
            this.componentNumber = componentNumber;
            this.sensor = sensor;
        }

        /// <summary>
        /// Expects at least 9 bytes: 0 processor, 1 link, 2–5 serial number, 6 sensor, 7–8
        /// component number. Multi-byte values use host byte order.
        /// </summary>
        public DeviceLinkRFComponentSelfIdentifyCommand(byte[] data)
            : this(data[0], data[1], BitConverter.ToUInt32(data, 2), data[6], BitConverter.ToUInt16(data, 7))
        {

        }
       #region implemented abstract members of CommandBaseClass

        public override ushort GetOperationId()
        {
            return 288;
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// Writes 1+1+4+1+2 fields in the same order the byte-array constructor reads them and
        /// UnmarshalData parses them.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "writer"); ;
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.serialNumberOfSensor);
            writer.Write(this.sensor);
            writer.Write(this.componentNumber);
        }

        #endregion
        /// <summary>
        /// Reads processor, link, serial number, sensor and component in wire order and stores each
        /// under its parameter key. The reads must stay in this sequence because each one advances
        /// the shared reader.
        /// </summary>
        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            var result = new Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue(new Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandIdentifier(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandType.DeviceLinkRFComponentSelfIdentify, messageHeader));
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.SerialNumberOfDevice, reader.ReadUInt32());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.Sensor, reader.ReadByte());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.ComponentNumber, reader.ReadUInt16());
            return result;
        }
        /// <summary>
        /// An empty reply is expected. A present buffer throws, and a null buffer returns null.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Device_Link_RF_Component_Sensor_SelfID_Response_Not_Null);
            }
            return null;
        }
    }
    /// <summary>
    /// Sets one configuration property on a device component. The header fields are sent as-is, and
    /// the property value is encoded by RuntimePropertyConverter.
    /// </summary>
    class DeviceLinkSetConfigPropertyCommand : Command
    {

        private byte processorNumber;
        private ushort componentNumber;
        private byte linkNumber;
        private uint serialNumberOfDevice;
        private ushort propertyNumber;
        private byte propertyLength;
        /// <summary>
        /// Held as object because the converter chooses the encoding from the property number. The
        /// constructors here only ever store a single byte.
        /// </summary>
        private object propertyValue;

        /// <summary>
        /// The parameter order matches the wire order, with componentNumber ahead of
        /// propertyNumber.
        /// </summary>
        public DeviceLinkSetConfigPropertyCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort componentNumber, ushort propertyNumber, byte propertyLength, byte propValue)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.componentNumber = componentNumber;
            this.propertyNumber = propertyNumber;
            this.propertyLength = propertyLength;
            this.propertyValue = propValue;
        }
        /// <summary>
        /// Expects at least 12 bytes: 0 processor, 1 link, 2–5 serial number, 6–7 component, 8–9
        /// property number, 10 length, 11 value.
        /// </summary>
        public DeviceLinkSetConfigPropertyCommand(byte[] data)
            : this(data[0], data[1], System.BitConverter.ToUInt32(data, 2), System.BitConverter.ToUInt16(data, 6), System.BitConverter.ToUInt16(data, 8), data[10], data[11])
        {

        }
        #region implemented abstract members of CommandBaseClass

        public override ushort GetOperationId()
        {
            return 297;
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// The header goes straight to the outer writer. The value is then encoded separately and
        /// appended as raw bytes.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "writer"); ;
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.serialNumberOfDevice);
            writer.Write(this.componentNumber);
            writer.Write(this.propertyNumber);
            writer.Write(this.propertyLength);

            // Encodes the value into a scratch stream first, so the converter's output can be
            // captured as a byte array and appended after the header in one write.
            System.IO.MemoryStream memStream = new System.IO.MemoryStream();
            GulliverProtocolWriter localWriter = new GulliverProtocolWriter(memStream);
            // The property number is cast to ConfigurationPropertyNumberEnum, which lets the
            // converter pick the value's encoding from the property being set.
            Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyConverter.Instance.WriteConfigurationProperty(null, null, (Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ConfigurationPropertyNumberEnum)this.propertyNumber, localWriter, this.propertyValue, false);
            var bytes = memStream.ToArray();
            writer.Write(bytes);
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// A reply body is rejected with InvalidReplyException. No reply returns null.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.DeviceLinkSetConfigProperty_UnmarshalResponse_Response_Not_Null);
            }
            return null;
        }

        #endregion
    }
    /// <summary>
    /// Carries how many devices sit on a given interface address of a link. It is only parsed from
    /// incoming messages, never sent.
    /// </summary>
    public class DevicesNumberOnInterfaceAddressCommand : Command
    {
        
        private byte processorNumber;
        private byte linkNumber;
        private byte interfaceAddress;
        private byte deviceCount;

        public DevicesNumberOnInterfaceAddressCommand(byte processorNumber, byte linkNumber, byte interfaceAddress, byte deviceCount) :
            base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.interfaceAddress = interfaceAddress;
            this.deviceCount = deviceCount;
        }
       #region implemented abstract members of CommandBaseClass

        public override ushort GetOperationId()
        {
            return 313;
        }

        /// <summary>
        /// Always throws, so this command cannot be marshalled or sent.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            throw new InvalidReplyException(I18NStringKey.DevicesNumberOnInterfaceAddressCommand_MarshalPayload_Command_Not_Supported);
        }

        /// <summary>
        /// A reply body is rejected with InvalidReplyException. No reply returns null.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.DevicesNumberOnInterfaceAddressCommand_MarshalPayload_Command_Not_Supported);
            }
            return null;
        }

        /// <summary>
        /// Reads four single bytes in order (processor, link, interface address, device count) and
        /// stores them under their parameter keys.
        /// </summary>
        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            var result = new Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandValue(new Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandIdentifier(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.IncomingCommandType.DevicesNumberOnInterfaceAddress, messageHeader));
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.InterfaceNumber, reader.ReadByte());
            result.AddParameters(Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ParameterTypeInIncomingCommandParametersDictionary.NumDevicesOnLink, reader.ReadByte());
            return result;
        }

        #endregion
    }
    /// <summary>
    /// Finalizes addressing mode for a device or one of its components, identified by processor,
    /// link, serial number and component.
    /// </summary>
    public class DeviceOrComponentFinalizeAddressingModeCommand : Command
    {
        private byte processorNumber;
        private byte linkNumber;
        private uint serialNumberOfDevice;
        private ushort componentNumber;

        public DeviceOrComponentFinalizeAddressingModeCommand(byte processorNumber, byte linkNumber, uint serialNumberOfDevice, ushort componentNumber)
            : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.serialNumberOfDevice = serialNumberOfDevice;
            this.componentNumber = componentNumber;
        }
        /// <summary>
        /// Expects at least 8 bytes: 0 processor, 1 link, 2–5 serial number, 6–7 component number,
        /// with host byte order for the multi-byte values.
        /// </summary>
        public DeviceOrComponentFinalizeAddressingModeCommand(byte[] data) :
            this(data[0], data[1], BitConverter.ToUInt32(data, 2), BitConverter.ToUInt16(data, 6))
        {

        }
       #region implemented abstract members of CommandBaseClass

        public override ushort GetOperationId()
        {
            return 55;
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// Writes the fields in the same order the byte-array constructor reads them.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgument, "writer"); ;
            writer.Write(this.processorNumber);
            writer.Write(this.linkNumber);
            writer.Write(this.serialNumberOfDevice);
            writer.Write(this.componentNumber);
        }

        #endregion

        #region implemented abstract members of CommandBaseClass

        /// <summary>
        /// A present reply body throws InvalidReplyException. An absent one returns null.
        /// </summary>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.Component_Mode_Finalize_UnmarshalResponse_Response_Not_Null);
            }
            return null;
        }

        #endregion
    }
}
