/*
 * Sends a relative low-end trim raise for one zone as the RaiseRelativeLowEndTrim operation,
 * carrying a zone ID, a level and a GUID. The command can be built empty or rebuilt from a raw
 * byte array. MarshalPayload writes the three fields in the same order and widths that the byte
 * constructor reads them: 4-byte zone, 2-byte level, 16-byte GUID, 22 bytes in all. Incoming data
 * becomes an IncomingCommandValue that holds only a 16-bit status, and any direct reply buffer is
 * rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     RaiseRelativeLowEndTrimCommand.
    /// </summary>
    public class RaiseRelativeLowEndTrimCommand : Command
    {
        #region Private fields

        /// <summary>
        /// These are the payload fields that MarshalPayload sends; the parameterless constructor
        /// leaves all of them at their default values.
        /// </summary>
        private uint zoneID;
        private ushort level;
        private Guid guid;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="RaiseRelativeLowEndTrimCommand"/> class.
        /// </summary>
        public RaiseRelativeLowEndTrimCommand():base()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="RaiseRelativeLowEndTrimCommand"/> class.
        /// </summary>
        /// <param name="data">data.</param>
        public RaiseRelativeLowEndTrimCommand(byte[] data):base()
        {
            // This is a scratch buffer for the GUID, because Guid's byte-array constructor accepts
            // exactly 16 bytes.
            byte[] bytes = new byte[16];
            // The layout read here is bytes 0-3 zone ID, bytes 4-5 level and bytes 6-21 GUID, so
            // data must hold at least 22 bytes. BitConverter uses the machine byte order, so on
            // little-endian hardware the bytes 05 00 00 00 give zone 5.
            zoneID = BitConverter.ToUInt32(data, 0);
            level = BitConverter.ToUInt16(data, 4);
            // If data has fewer than 22 bytes, this copy throws instead of producing a partial
            // GUID.
            Array.Copy(data, 6, bytes, 0, 16);
            guid = new Guid(bytes);
        }

        #endregion Public constructors

        #region Public methods

        /// <summary>
        /// Gets the command operation identifier.
        /// </summary>
        /// <returns>Command Operation Id.</returns>
        public override UInt16 GetOperationId()
        {
            // The operation ID is the enum value narrowed to 16 bits; it is how the frame is
            // identified on the wire.
            return (UInt16)Command.Operation.RaiseRelativeLowEndTrim;
        }

        /// <summary>
        ///     MarshalPayload.
        /// </summary>
        /// <param name="writer">writer.</param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // A null writer is rejected before anything is written, so a payload is never left
            // half-written for that reason.
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.NullArgument, "writer");
            }

            // The fields are written in the byte constructor's order (zone, level, GUID); changing
            // the order on only one side breaks round-tripping.
            writer.Write(zoneID);
            writer.Write(level);
            // ToByteArray yields the 16 bytes in the layout that new Guid(byte[]) accepts back.
            writer.Write(guid.ToByteArray());
        }

        /// <summary>
        ///     Unmarshal the data coming from framework to incoming command value.
        /// </summary>
        /// <param name="messageHeader">Message Header that comes with response from framework.</param>
        /// <param name="reader">GulliverProtocolReader object that points to the CLBuffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // The result is tagged with an incoming type and the received header; the payload
            // itself is a single status word.
            IncomingCommandValue rv = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.RaiseRelativeLowEndTrim, messageHeader));

            // Reads exactly two bytes. If the payload is shorter, the reader's own error surfaces
            // here.
            UInt16 Status = reader.ReadUInt16();

            // The status is stored as a raw UInt16 with no enum mapping.
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, Status);
            return rv;
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // Any reply buffer at all counts as invalid for this command; null is the only normal
            // outcome.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.CommandRaiseRelativeLowEndTrimCommandResponseIsNotExpected);
            }

            return null;
        }

        #endregion Public methods
    }
}
