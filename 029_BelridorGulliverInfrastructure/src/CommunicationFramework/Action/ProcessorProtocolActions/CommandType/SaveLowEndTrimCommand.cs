/*
 * Carries a zone id, a level and a GUID to the processor to save a low-end trim, and decodes the
 * 16-bit status that comes back. The byte-array constructor unpacks a 22-byte block, and
 * MarshalPayload writes the same three fields in the same order. The status arrives as an incoming
 * SaveLowEndTrim value. Any non-empty direct reply is rejected.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class SaveLowEndTrimCommand : Command
    {
        /// <summary>
        /// The three fields are set only by the byte-array constructor; with the parameterless
        /// constructor they keep their defaults.
        /// </summary>
        private UInt32 zoneID;
        private UInt16 level;
        private Guid guid; 

        public SaveLowEndTrimCommand()
            : base()
        {
        }

        /// <summary>
        /// Expected layout: bytes 0–3 hold the zone id, bytes 4–5 the level and bytes 6–21 the
        /// GUID, so at least 22 bytes are needed or the conversions throw.
        /// </summary>
        public SaveLowEndTrimCommand(Byte[] data)
            : base()
        {
            Byte[] temp = new Byte[16];
            // BitConverter reads in the machine's byte order, so the caller's bytes must use that
            // order.
            zoneID = BitConverter.ToUInt32(data, 0);
            level = BitConverter.ToUInt16(data, 4);
            // The 16 GUID bytes are copied out so the Guid constructor gets an array of exactly 16
            // bytes.
            Array.Copy(data, 6, temp, 0, 16);
            guid = new Guid(temp);
        }

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x12E;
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
            // Fields are written in the order the constructor reads them: a 4-byte zone id, a
            // 2-byte level, then 16 GUID bytes.
            writer.Write(zoneID);
            writer.Write(level);
            // ToByteArray returns the same 16-byte layout that new Guid(byte[]) accepted, so the
            // GUID bytes round-trip unchanged.
            writer.Write(guid.ToByteArray());
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.SaveLowEndTrim, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The processor's answer is a single unsigned 16-bit status, stored under the Status
            // key.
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
            // The command expects an empty direct reply; the real outcome comes through
            // UnmarshalData.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18N.I18NStringKey.SaveLowEndTrimInvalidResponse);
            }
            return null;
        }
    }
}
