/*
 * Sends a device in a zone to a given low-end trim level, identified by zone id and GUID, and
 * decodes the resulting 16-bit status. The byte-array constructor unpacks a zone id, a trim level
 * and a GUID from fixed offsets, and MarshalPayload writes them back in that order. The status is
 * returned as an incoming SendDeviceToLowEndTrim value. A non-empty direct reply is treated as
 * invalid.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class SendDeviceToLowEndTrimCommand : Command
    {
        /// <summary>
        /// The parameterless constructor leaves these at their default values, and MarshalPayload
        /// writes whatever they hold.
        /// </summary>
        private UInt32 zoneID;
        private UInt16 lowEndTrimLevel;
        private Guid guid; 

        public SendDeviceToLowEndTrimCommand()
            : base()
        {
        }

        /// <summary>
        /// Data must hold at least 22 bytes: the zone id at offset 0 (4 bytes), the trim level at
        /// offset 4 (2 bytes) and the GUID at offset 6 (16 bytes).
        /// </summary>
        public SendDeviceToLowEndTrimCommand(Byte[] data)
            : base()
        {
            Byte[] temp = new Byte[16];
            // The integers are read in the host's byte order by BitConverter.
            zoneID = BitConverter.ToUInt32(data, 0);
            lowEndTrimLevel = BitConverter.ToUInt16(data, 4);
            // A source shorter than 22 bytes makes this copy throw before the GUID is built.
            Array.Copy(data, 6, temp, 0, 16);
            guid = new Guid(temp);
        }

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x12B;
        }

		/// <summary>
        /// Create command payload with all passed parameters
        /// </summary>
        /// <param name="writer">Writer to which command payload should be written</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.ParameterMayNotBeEitherNullOrEmpty, "writer");
            }
            // The write order mirrors the constructor's read order, giving a 22-byte payload of 4
            // + 2 + 16 bytes.
            writer.Write(zoneID);
            writer.Write(lowEndTrimLevel);
            writer.Write(guid.ToByteArray());
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.SendDeviceToLowEndTrim, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The reply data is a single 16-bit status; a payload shorter than two bytes fails on
            // the read.
            UInt16 status = reader.ReadUInt16();

            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, status);

            return incomingCommandValue;
        }

        /// <summary>
        /// Unmarashal the response.
        /// </summary>
        /// <param name="buffer">Response buffer</param>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Only an empty reply is accepted here; a non-empty one raises the set-low-end-trim
            // error.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18N.I18NStringKey.SetLowEndTrimInvalidResponse);
            }
            return null;
        }
    }
}
