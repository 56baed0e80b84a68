/*
 * Decodes one packet of a report listing devices found on a link that are not in the database. The
 * packet starts with six single bytes (processor, link, packet number, total packets, devices in
 * this packet, total devices). After them come as many fixed 23-byte device records as the
 * in-packet count says, and from each record the serial number, device class and link address are
 * kept in a DeviceNotInDataBaseInfo. Each call decodes one packet only, passing on its packet
 * number and total so the packets can be placed in order. The type sends no payload and expects no
 * reply.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     ReportDeviceNotInDatabaseCommand.
    /// </summary>
    public class ReportDeviceNotInDatabaseCommand : Command
    {
        /// <summary>
        /// Gets the command operation identifier.
        /// </summary>
        /// <returns>
        /// The value of operation id.
        /// </returns>
        public override UInt16 GetOperationId()
        {
            // The operation value is narrowed to 16 bits so the incoming frame can be matched to
            // this parser.
            return (UInt16)Operation.ReportDeviceNotInDatabase;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
        }

        /// <summary>
        ///     Unmarshal the data coming from framework to incoming command value.
        /// </summary>
        /// <param name="messageHeader">Message Header that comes with response from framework.</param>
        /// <param name="reader">GulliverProtocolReader object that points to the CLBuffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The processor and link numbers below are stored as strings, while the packet and
            // device counts stay numeric, so consumers must read them with the matching types.
            IncomingCommandValue rv = new IncomingCommandValue(new IncomingCommandIdentifier((IncomingCommandType)IncomingCommandType.ReportDeviceNotInDatabase, messageHeader));

            //Processor number
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ProcessorNumber, reader.ReadByte().ToString());

            //Link number
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.LinkNumber, reader.ReadByte().ToString());

            //Packet number
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.PacketNumber, reader.ReadByte());

            //Total number of packets
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.TotalNumberOfPackets, reader.ReadByte());

            //Device count in the packet
            UInt16 deviceCountInPacket = reader.ReadByte();
            // This byte count is also the loop bound below, so one packet carries at most 255
            // device records.
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.NumberOfDevicesInPacket, deviceCountInPacket);

            //Total Device count in the link
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.TotalNumberOfDevices, reader.ReadByte());

            // The list is always created, so a packet that reports zero devices yields an empty
            // list rather than null.
            List<DeviceNotInDataBaseInfo> deviceList = new List<DeviceNotInDataBaseInfo>();
            // Exactly deviceCountInPacket records are read. For example, 3 devices need 6 + 3 × 23
            // = 75 bytes, and a shorter payload fails inside the reader.
            for (int i = 0; i < deviceCountInPacket; i++)
            {
                DeviceNotInDataBaseInfo deviceNotInDataBaseInfo = new DeviceNotInDataBaseInfo();
                // The unsigned serial is cast to int, so values of 0x80000000 and above become
                // negative; for example, 0x80000001 becomes -2147483647.
                deviceNotInDataBaseInfo.SerialNumber = (int)reader.ReadUInt32();
                // The device class is cast from uint to int in the same way, and it occupies
                // record bytes 4-7.
                deviceNotInDataBaseInfo.DeviceClass = (int)reader.ReadUInt32();
                // The link address is the single byte at record offset 8.
                deviceNotInDataBaseInfo.LinkAddress = reader.ReadByte();
                // The fourteen reads from here skip record bytes 9-22 so the next record starts on
                // its boundary. Dropping or adding one shifts every later record.
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();

                // The record is added only after all 23 of its bytes are consumed.
                deviceList.Add(deviceNotInDataBaseInfo);
            }

            //Fill data to result
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.DevicesNotInDatabase, deviceList);

            // The result holds the six header values plus the DevicesNotInDatabase list.
            return rv;
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            //Report coming from Framework. No response expected.

            return null;
        }
    }

    /// <summary>
    /// DeviceNotInDataBaseInfo
    /// </summary>
    public class DeviceNotInDataBaseInfo
    {
        /// <summary>
        ///     Serial Number.
        /// </summary>
        public int SerialNumber { get; set; }

        /// <summary>
        ///     Device Class.
        /// </summary>
        public int DeviceClass { get; set; }

        /// <summary>
        ///     Link Address.
        /// </summary>
        public int LinkAddress { get; set; }
    }
}
