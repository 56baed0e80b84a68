/*
 * Builds the cancel-low-end-trim-session request for a zone and a session guid, and reads the
 * processor's status reply. Its fields are filled either from a 20-byte array through the data
 * constructor or left at their defaults by the parameterless constructor. MarshalPayload writes
 * the zone id followed by the 16 guid bytes. UnmarshalData turns an incoming message into an
 * IncomingCommandValue holding a UInt16 status, and UnmarshalResponse accepts only a null buffer.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;
using System;
using System.Linq;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// Cancels a low end trim session.
    /// <para>If no session is established no action will be taken.</para>
    /// </summary>
    public class CancelLowEndTrimSessionCommand : Command
    {

        /*
         * A Byte array that represents an UInt32 and a GUID. This class is build to be manually reversed to construct a byte array.
         */
        private UInt32 zoneID;
        private Guid guid;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CancelLowEndTrimSessionCommand() : base()
        {
        }

        /// <summary>
        /// Constructs the command from the zone id and session guid held in the data
        /// </summary>
        public CancelLowEndTrimSessionCommand(byte[] data) : base()
        {
            byte[] guidArray = new byte[16];

            // Bytes 0–3 hold the zone id in the machine's byte order. The array needs at least 20
            // bytes, or this conversion or the copy below throws.
            zoneID = BitConverter.ToUInt32(data, 0);
            // Bytes 4–19 become the session guid, in the byte order that Guid.ToByteArray also
            // uses, so MarshalPayload writes back the same 16 bytes.
            Array.Copy(data, 4, guidArray, 0, 16); //4 is offset, 16 is the length
            guid = new Guid(guidArray);
        }


        /// <summary>
        /// Get the Action ID for the protocol action.
        /// </summary>
        /// <returns>
        /// returns the correct ActionID as part of the GIP specification.
        /// </returns>
        public override ushort GetOperationId() { return (UInt16)Command.Operation.CancelLowEndTrimSession; }

        /// <summary>
        /// Marshalls (stores) the actual data for the protocol action in order of 
        /// how the protocol specifies.
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_Argument_Must_Not_Be_Null, "writer");
            }
            // Writes the zone id first and the guid bytes second, the same order the data
            // constructor reads them in.
            writer.Write(zoneID);
            writer.Write(guid.ToByteArray());
        }

        /// <summary>
        /// UnmarshalData is used to decode the contained payload into a message object.
        /// </summary>
        /// <param name="messageHeader">The message header for this event</param>
        /// <param name="reader">The reader to read data from</param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier identifier = new IncomingCommandIdentifier(IncomingCommandType.CancelLowEndTrimSession, messageHeader);
            IncomingCommandValue value = new IncomingCommandValue(identifier);
            // The incoming body is a single UInt16, stored as the Status parameter; the reader and
            // header are used without null checks.
            UInt16 error = reader.ReadUInt16();
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Status, error);
            return value;
        }

        /// <summary>
        /// Used to extract the response of this command, which has no Acknowledge response
        /// </summary>
        /// <param name="buffer">buffer</param>
        /// <returns></returns>
        public override Object UnmarshalResponse(CLBuffer buffer)
        {
            // A null buffer, meaning no acknowledgement, is the accepted case and returns null;
            // any buffer at all is rejected as an invalid reply.
            if (buffer != null)
            {
                  throw new InvalidReplyException(I18NStringKey.LowEndTrim_Acknowledge_Does_Not_Exist);
            }
            return null;
        }
    }
}
