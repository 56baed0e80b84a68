/*
 * Asks the processor to verify a low-end trim level for a zone and GUID, and decodes the 16-bit
 * status it returns. The byte-array constructor unpacks a zone id, a level and a GUID from a
 * 22-byte block, and MarshalPayload writes the three fields in that order. The status arrives as
 * an incoming VerifyLowEndTrim value. Any direct reply body is rejected.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class VerifyLowEndTrimCommand : Command
    {
        /// <summary>
        /// Set only by the byte-array constructor; the parameterless one leaves the defaults, which
        /// MarshalPayload then writes as they are.
        /// </summary>
        private UInt32 zoneID;
        private UInt16 level;
        private Guid guid; 

        public VerifyLowEndTrimCommand()
            : base()
        {
        }

        /// <summary>
        /// Requires at least 22 bytes: zone id at 0–3, level at 4–5 and GUID at 6–21. Shorter input
        /// throws during conversion or copy.
        /// </summary>
        public VerifyLowEndTrimCommand(Byte[] data)
            : base()
        {
            Byte[] temp = new Byte[16];
            // Both integers are read in the host's byte order.
            zoneID = BitConverter.ToUInt32(data, 0);
            level = BitConverter.ToUInt16(data, 4);
            // The GUID bytes are copied into their own 16-byte array because the Guid constructor
            // needs exactly 16 bytes.
            Array.Copy(data, 6, temp, 0, 16);
            guid = new Guid(temp);
        }

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x12A;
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
            // Written in the constructor's read order: 4 + 2 + 16 = 22 bytes.
            writer.Write(zoneID);
            writer.Write(level);
            // ToByteArray gives back the same byte layout the Guid was built from.
            writer.Write(guid.ToByteArray());
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.VerifyLowEndTrim, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The verification result is a single unsigned 16-bit status, stored under the Status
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
            // A non-empty reply raises the verify error; the status comes only through
            // UnmarshalData.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18N.I18NStringKey.VerifyLowEndTrimInvalidResponse);
            }
            return null;
        }
    }
}
