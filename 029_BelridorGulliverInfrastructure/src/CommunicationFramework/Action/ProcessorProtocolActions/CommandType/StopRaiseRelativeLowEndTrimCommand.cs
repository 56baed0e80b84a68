/*
 * Stops a relative raise of a zone's low-end trim, identified by zone id and GUID, and decodes the
 * 16-bit status that comes back. The byte-array constructor unpacks a 20-byte block, and
 * MarshalPayload writes the same two fields in order. The status arrives through UnmarshalData. A
 * non-empty direct reply is rejected.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    public class StopRaiseRelativeLowEndTrimCommand : Command
    {
        /// <summary>
        /// There is no level field; only the zone and GUID identify what to stop.
        /// </summary>
        private UInt32 zoneID;
        private Guid guid;

        public StopRaiseRelativeLowEndTrimCommand()
            : base()
        {
        }

        /// <summary>
        /// Layout: bytes 0–3 hold the zone id and bytes 4–19 the GUID, so data needs at least 20
        /// bytes or the read or copy throws.
        /// </summary>
        public StopRaiseRelativeLowEndTrimCommand(Byte[] data)
            : base()
        {
            Byte[] temp = new Byte[16];
            // BitConverter uses the host's byte order for the zone id.
            zoneID = BitConverter.ToUInt32(data, 0);
            // The GUID starts at offset 4 here, not 6 as in the level-bearing trim commands,
            // because no 2-byte level comes before it.
            Array.Copy(data, 4, temp, 0, 16);
            guid = new Guid(temp);
        }

        /// <summary>
        /// Get the operation Id of the command
        /// </summary>
        public override ushort GetOperationId()
        {
            return 0x12D;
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
            // The payload is 20 bytes: a 4-byte zone id followed by the 16 GUID bytes, in the
            // order the constructor reads them.
            writer.Write(zoneID);
            writer.Write(guid.ToByteArray());
        }

        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier incomingCommandIdentifier = new IncomingCommandIdentifier(IncomingCommandType.StopRaiseRelativeLowEndTrim, messageHeader);
            IncomingCommandValue incomingCommandValue = new IncomingCommandValue(incomingCommandIdentifier);

            // The answer is a 16-bit status read from the first two payload bytes.
            UInt16 status = reader.ReadUInt16();

            // Unlike the other trim commands, the status is stored under the Data key, so
            // consumers must look it up there.
            incomingCommandValue.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Data, status);

            return incomingCommandValue;
        }

        /// <summary>
        /// Unmarashal the response.
        /// </summary>
        /// <param name="buffer">Response buffer</param>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply body raises the stop-raise error; only an empty reply succeeds.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18N.I18NStringKey.StopRaiseRelativeLowEndTrimInvalidResponse);
            }
            return null;
        }
    }
}
