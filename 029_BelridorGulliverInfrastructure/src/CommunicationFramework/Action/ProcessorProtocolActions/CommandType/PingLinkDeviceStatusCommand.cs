/*
 * Carries a linked device's ping result (operation 0x0118): object id, object type and a one-byte
 * status saying whether the device answered. Built with values, it marshals them as a request.
 * Built without arguments, it decodes an incoming message into a PingLinkDeviceResponse value with
 * three parameters. Replies with a body are rejected.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// cmd for link device status reporting.
    /// </summary>
    public class PingLinkDeviceStatusCommand : Command
    {
        private uint objectId;
        private ObjectType objectType;
        private PingLinkDeviceStatusCommand.Status status;

        /// <summary>
        /// Leaves every field at its default; UnmarshalData reads values into the result, not into
        /// these fields, so decoding needs none of them.
        /// </summary>
        public PingLinkDeviceStatusCommand()
            : base(new System.Threading.CancellationToken())
        {
        }

        public PingLinkDeviceStatusCommand(uint objectId, ObjectType objectType, PingLinkDeviceStatusCommand.Status status)
            : base(new System.Threading.CancellationToken())
        {
            this.objectId = objectId;
            this.objectType = objectType;
            this.status = status;
        }

        /// <summary>
        /// Packed layout, 7 bytes, machine byte order: object id at 0, type at 4, status byte at 6.
        /// </summary>
        public PingLinkDeviceStatusCommand(byte[] data)
            : this(BitConverter.ToUInt32(data, 0), (ObjectType)BitConverter.ToUInt16(data, 4), (PingLinkDeviceStatusCommand.Status)data[6])
        {
        }

        /// <summary>
        /// Gets the operation Id for PingLinkDeviceStatusCommand  is 0x0118
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            return 0x0118;
        }

        /// <summary>
        /// Decorates the message request payload.
        /// </summary>
        /// <param name="writer">Writer Instance.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Generic_NullArgumentText, "writer");
            }

            writer.Write(this.objectId);
            writer.Write((ushort)this.objectType);
            // Status is int-backed but sent as a single byte, matching the one byte UnmarshalData
            // reads back.
            writer.Write((byte)this.status);
        }

        /// <summary>
        /// This commaned is a response command
        /// This methed defines how to unmarshal response data of PingLinkDeviceStatusCommand command class.
        /// In PingLinkResponseCommand class, command data is to be Unmarshal in incoming command 
        /// parameter collection 
        /// </summary>
        /// <param name="reader">Instance of ProcessorProtocolReader class </param>
        /// <returns>IncomingCmmandValue</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandValue pingResponseCommand = new IncomingCommandValue(
                                                new IncomingCommandIdentifier(
                                                IncomingCommandType.PingLinkDeviceStatus,
                                                messageHeader));
            // The body order mirrors MarshalPayload: 4-byte id, 2-byte type, 1-byte status.
            pingResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ObjectId, reader.ReadUInt32());
            // The type is stored as a raw ushort, not converted to ObjectType, so consumers of
            // this parameter receive a ushort.
            pingResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ObjectType, reader.ReadUInt16());
            // No range check is made: a byte other than 0 or 1 becomes an unnamed Status value
            // rather than an error.
            Status statusValue = (Status)reader.ReadByte();
            pingResponseCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status,
                statusValue);

            return pingResponseCommand;
        }

        /// <summary>
        /// Default response will be for this command
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(NetworkFramework.CLBuffer buffer)
        {
            // Any reply body to this command is rejected with the link-device status error.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.PingLinkDeviceStatus_ResponseException);
            }

            return null;
        }

        /// <summary>
        /// 0x00 and 0x01 are the only named values, and the same codes are used on the wire in both
        /// directions.
        /// </summary>
        public enum Status : int
        {
            DeviceDidNotRespond = 0x00,
            DeviceResponded = 0x01,
        }
    }
}
