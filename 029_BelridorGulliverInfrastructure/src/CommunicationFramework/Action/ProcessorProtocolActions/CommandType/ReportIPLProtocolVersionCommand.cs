/*
 * Decodes the processor's report of its IPL protocol version as a 32-bit major number followed by
 * a 32-bit minor number, storing both as int. MarshalPayload writes nothing, so the type serves
 * only as a parser for incoming reports, and a non-null reply buffer is rejected.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.NetworkFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    ///     ReportIPLProtocolVersionCommand.
    /// </summary>
    internal class ReportIPLProtocolVersionCommand : Command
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
            return (UInt16)Operation.ReportIPLProtocolVersion;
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
            // The result is tagged as a ReportIPLProtocolInfo report with the received header. The
            // payload is exactly 8 bytes, read major first.
            IncomingCommandValue rv = new IncomingCommandValue(new IncomingCommandIdentifier((IncomingCommandType)IncomingCommandType.ReportIPLProtocolVersion, messageHeader));
            // Convert.ToInt32 on a uint is checked, so a major version of 0x80000000 or above
            // throws OverflowException instead of wrapping negative.
            int iplMajorVersion = Convert.ToInt32(reader.ReadUInt32());
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.IPLMajorVersion,iplMajorVersion);
            // The minor version uses the same checked conversion and follows the major version
            // directly.
            int iplMinorVersion = Convert.ToInt32(reader.ReadUInt32());
            rv.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.IPLMinorVersion,iplMinorVersion);
            // The result holds only the IPLMajorVersion and IPLMinorVersion parameters.
            return rv;
        }

        /// <summary>
        ///     UnmarshalResponse.
        /// </summary>
        /// <param name="buffer">buffer.</param>
        /// <returns>IncomingCommandValue.</returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            // A non-null reply buffer raises InvalidReplyException, and null is returned
            // otherwise.
            if (buffer != null)
            {
                throw new InvalidReplyException(I18NStringKey.MissingExpectedResponse, "ReportIPLProtocolVersion");
            }

            return null;
        }
    }
}
