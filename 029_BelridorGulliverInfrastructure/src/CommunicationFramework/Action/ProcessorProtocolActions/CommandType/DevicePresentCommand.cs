/*
 * Carries the list of devices a processor reports on one link, split across numbered packets. For
 * an incoming message, UnmarshalData reads six one-byte header fields and then one
 * DeviceDefinition per device in the packet, storing each under its parameter key in an
 * IncomingCommandValue. For an outgoing message, MarshalPayload writes the same six bytes in the
 * same order and then has each DeviceDefinition write its own record, so the reader and the writer
 * must stay in step field by field. Device records come in two sizes, with or without a trailing
 * interface address byte, and the reader works out which one from the payload length. A reply to
 * this command is never accepted.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// command representing device present 
    /// </summary>
    public class DevicePresentCommand : Command
    {
        #region Private Data
        
        /// <summary>
        ///  device definition
        /// </summary>
        List<DeviceDefinition> deviceDefinitions;

        /// <summary>
        /// processor number
        /// </summary>
        byte processorNumber;

        /// <summary>
        /// device link number
        /// </summary>
        byte linkNumber;

        /// <summary>
        /// no of devices in the packet
        /// </summary>
        byte numberOfDevicesInPacket;

        /// <summary>
        /// packet number
        /// </summary>
        byte packetNumber;

        /// <summary>
        /// total number off devices
        /// </summary>
        byte totalNumberOfDevices;

        /// <summary>
        /// total number of packets
        /// </summary>
        byte totalNumberOfPackets;

        /// <summary>
        /// The length (in bytes) of all the packet's "meta data" (processorNumber, linkNumber, 
        /// packetNumber, totalNumberOfPackets, numberOfDevicesInPacket, totalNumberOfDevices)
        /// </summary>
        private const uint PayloadMetaDataLength = 6;

        /// <summary>
        /// The length (in bytes) of the device details when it contains the 
        /// serialNumberOfDevice, deviceClass, linkAddress, and interfaceAddress.
        /// </summary>
        private const uint DeviceDetailLengthWithInterfaceAddress = 10;

        #endregion Private Data

        #region CTOR
        /// <summary>
        /// constructor to unmarshall from a message buffer
        /// </summary>
        public DevicePresentCommand(): base()
        {

        }

        /// <summary>
        /// paramterized constructor
        /// </summary>
        public DevicePresentCommand(byte processorNumber, byte linkNumber, byte packetNumber, byte totalNumberOfPackets,
            byte numberOfDevicesInPacket, byte totalNumberOfDevices, IEnumerable<DeviceDefinition> deviceDefinitions) : base()
        {
            this.processorNumber = processorNumber;
            this.linkNumber = linkNumber;
            this.packetNumber = packetNumber;
            this.totalNumberOfPackets = totalNumberOfPackets;
            this.numberOfDevicesInPacket = numberOfDevicesInPacket;
            this.totalNumberOfDevices = totalNumberOfDevices;

            // The List constructor copies the caller's sequence, so later changes to that sequence
            // do not change what is marshalled. A null sequence makes the constructor throw.
            this.deviceDefinitions = new List<DeviceDefinition>(deviceDefinitions);
        }

        #endregion Constructor
        #region ICommand Members

        /// <summary>
        /// returns the command operationId
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            // Fixed id for this command type. Every command in this namespace returns its own
            // constant here.
            return 0x26;
        }

        /// <summary>
        /// marshals the data from Command to MessageBufferHandle through
        /// messageWriterHandle
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

            // The header is written as processor, link, packet number, total packets, devices in
            // this packet and total devices, one byte each. UnmarshalData reads the bytes back in
            // exactly this order.
            writer.Write(processorNumber);
            writer.Write(linkNumber);
            writer.Write(packetNumber);
            writer.Write(totalNumberOfPackets);
            writer.Write(numberOfDevicesInPacket);
            writer.Write(totalNumberOfDevices);

            // Each definition writes ten bytes, including its interface address. A payload built
            // here therefore always has the ten-byte record size that UnmarshalData detects.
            foreach (var device in deviceDefinitions)
            {
                device.MarshallData(writer);
            }
        }

        /// <summary>
        /// unmarshals data from messageReadeHandle to Command and returns incoming
        /// command
        /// </summary>
        /// <returns>incoming command returned</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // Basic IncomingCommandValue
            var incomingCommand = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.DevicePresent, messageHeader));

            // Unmarshal
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte());
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte());
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.PacketNumber, reader.ReadByte());
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.TotalNumberOfPackets, reader.ReadByte());
            
            // The per-packet count is kept in a local as well as stored, because it drives both
            // the record-size test and the read loop below.
            byte deviceCount = reader.ReadByte();
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.NumberOfDevicesInPacket, deviceCount);
            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.TotalNumberOfDevices, reader.ReadByte());
            
            // The list is stored even when the packet holds no devices, so the DeviceDefintions
            // parameter is always present on the result.
            List<DeviceDefinition> deviceList = new List<DeviceDefinition>();

            // This guards the division below. With a count of zero, nothing after the six header
            // bytes is read.
            if (deviceCount > 0)
            {
                // The record size is worked out from the bytes left after the six header bytes,
                // using integer division. With 3 devices in a 36-byte payload, (36 - 6) / 3 = 10,
                // so interface addresses are read. With 3 devices in 33 bytes, 27 / 3 = 9, so they
                // are not. Length is taken from the whole base stream, so this relies on the
                // stream holding only this payload.
                var containInterface = (reader.BaseStream.Length - PayloadMetaDataLength) / deviceCount == DeviceDetailLengthWithInterfaceAddress;
                // Records are read back to back, and each call advances the reader by nine or ten
                // bytes.
                for (int i = 0; i < deviceCount; i++)
                {
                    deviceList.Add(DeviceDefinition.CreateFromReader(reader, containInterface));
                }
            }


            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DeviceDefintions, deviceList);
            
            return incomingCommand;
        }

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any non-null reply buffer raises InvalidReplyException. Only a null buffer gets
            // through, and the result is then null.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.InvalidReplyDevicePresent);
            }

            return null;
        }

        #endregion ICommand Members

        #region Definitions

        /// <summary>
        /// Class for data serialization of a present device.
        /// </summary>
        public class DeviceDefinition
        {
            #region Private Data

            /// <summary>
            /// the device class
            /// </summary>
            uint deviceClass;

            /// <summary>
            /// if of the link to which the device belongs
            /// </summary>
            byte linkAddress;

            /// <summary>
            /// serial number of device
            /// </summary>
            uint serialNumberOfDevice;

            /// <summary>
            /// interface address
            /// </summary>
            byte interfaceAddress;
            #endregion

            #region Constructor

            /// <summary>
            /// Creates an instance of the DevicePresentCommand.DeviceDefinition class.
            /// </summary>
            /// <param name="serialNumberOfDevice">The serial number of the device.</param>
            /// <param name="deviceClass"></param>
            /// <param name="linkAddress"></param>
            /// <param name="interfaceAddress"></param>
            public DeviceDefinition(uint serialNumberOfDevice, uint deviceClass, byte linkAddress, byte interfaceAddress)
            {
                this.serialNumberOfDevice = serialNumberOfDevice;
                this.deviceClass = deviceClass;
                this.linkAddress = linkAddress;
                this.interfaceAddress = interfaceAddress;
            }

            /// <summary>
            /// Creates an instance of the DevicePresentCommand.DeviceDefinition class without specified interface address.
            /// </summary>
            /// <param name="serialNumberOfDevice">The serial number of the device.</param>
            /// <param name="deviceClass"></param>
            public DeviceDefinition(uint serialNumberOfDevice, uint deviceClass)
            {
                // linkAddress and interfaceAddress keep their default of zero, and MarshallData
                // still writes both of them.
                this.serialNumberOfDevice = serialNumberOfDevice;
                this.deviceClass = deviceClass;
            }
            #endregion

            #region Properties

            /// <summary>
            /// These properties expose the constructor values. The setters are private, so code
            /// outside this class cannot change a definition once it is built.
            /// </summary>
            public uint DeviceClass { get { return deviceClass; } private set { deviceClass = value; } }

            public byte LinkAddress { get { return linkAddress; } private set { linkAddress = value; } }

            public byte InterfaceAddress { get { return interfaceAddress; } private set { interfaceAddress = value; } }

            public uint SerialNumberOfDevice { get { return serialNumberOfDevice; } private set { serialNumberOfDevice = value; } }

            #endregion

            #region Public Methods

            /// <summary>
            /// Serialize data 
            /// </summary>
            /// <param name="writer">The byte stream for writing the variables.</param>          
            public void MarshallData(GulliverProtocolWriter writer)
            {
                if (writer == null)
                    throw new BelridorInvalidArgumentException(I18NStringKey.CheckArgument, new Object[] { "writer" });

                // The record layout is serial number and device class as four bytes each, then
                // link address and interface address as one byte each, ten bytes in all.
                // CreateFromReader reads fields in the same order.
                writer.Write(SerialNumberOfDevice);
                writer.Write(DeviceClass);
                writer.Write(LinkAddress);
                writer.Write(interfaceAddress);
            }

            /// <summary>
            /// CreateFromReader
            /// </summary>
            /// <param name="reader"></param>
            /// <returns></returns>
            public static DeviceDefinition CreateFromReader(GulliverProtocolReader reader, bool containInterface)
            {
                // containInterface is the record-size decision the caller made for the whole
                // packet. If it does not match the payload, this record and every later one are
                // read out of step.
                if (containInterface)
                {
                    // C# evaluates arguments from left to right, so these reads happen in wire
                    // order: serial, class, link address, interface address.
                    return new DeviceDefinition(reader.ReadUInt32(), reader.ReadUInt32(), reader.ReadByte(), reader.ReadByte());
                }
                else
                {
                    // In the nine-byte record the interface address is not on the wire, so it is
                    // set to zero.
                    return new DeviceDefinition(reader.ReadUInt32(), reader.ReadUInt32(), reader.ReadByte(), (byte)0);
                }
            }


            #endregion
        }

        #endregion    
    }
}
