/*
 * Decodes a report from the processor that gives a GUID and a count of modified objects. The type
 * only parses: MarshalPayload writes nothing, and UnmarshalResponse always returns null without
 * looking at the buffer. UnmarshalData reads a fixed 20-byte payload, 16 bytes of GUID then a
 * 32-bit count, and stores both under ParameterTypeInIncomingCommandParametersDictionary keys.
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
    ///     ReportDatabaseSyncInfoCommand.
    /// </summary>
    internal class ReportDatabaseSyncInfoCommand : Command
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
            // this type.
            return (UInt16)Operation.ReportDatabaseSyncInfo;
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
            // The result is tagged as a ReportDatabaseSyncInfo report with the received header.
            // The reads that follow must stay GUID first, then count, because that is the payload
            // order.
            IncomingCommandValue rv = new IncomingCommandValue(new IncomingCommandIdentifier((IncomingCommandType)IncomingCommandType.ReportDatabaseSyncInfo, messageHeader));

            //GUID
            Guid guid = new Guid(reader.ReadBytes(16));

            //Modified object count
            uint modifiedObjectCount = reader.ReadUInt32();

            //Fill data to result
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.Guid, guid);
            // The count is stored as an unsigned 32-bit value, so the full range up to 4294967295
            // is kept.
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ModifiedObjectCount, modifiedObjectCount);

            // The result always holds exactly two parameters, Guid and ModifiedObjectCount.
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
}
