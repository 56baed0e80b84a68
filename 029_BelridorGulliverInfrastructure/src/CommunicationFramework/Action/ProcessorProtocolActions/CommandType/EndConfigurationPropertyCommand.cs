/*
 * Decodes the message that closes a configuration-property transfer, which carries the number of
 * properties sent. UnmarshalData reads one 32-bit count, keeps it in the instance and stores it
 * under its parameter key. MarshalPayload writes nothing, and any acknowledgment buffer is
 * rejected.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.NetworkFramework;
using System;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly.
    /// </summary>
    class EndConfigurationPropertyCommand : Command
    {
        #region private data

        /// <summary>
        ///  The number of configuration properties that were sent for this
        ///  configuration transaction.
        /// </summary>
        private uint numberOfConfigurationPropertiesSent;

        #endregion private data

        #region constructor

        /// <summary>
        ///  EndConfigurationPropertyCommand unMarshall CTOR
        /// </summary>
        public EndConfigurationPropertyCommand()
            : base()
        {
        }

        #endregion constructor

        #region ICommand Members

        /// <summary>
        /// return the id of this command
        /// </summary>
        /// <returns></returns>
        public override ushort GetOperationId()
        {
            // Fixed id for this command type, distinct from the other commands here.
            return 0x0047;
        }

        /// <summary>
        /// marshals command data for writing to device
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Do Nothing
        }

        /// <summary>
        /// unmarshals data from messageReaderHandle to Command and returns incoming
        /// command
        /// </summary>
        /// <returns>incoming command returned</returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            // Basic IncomingCommandValue
            var incomingCommand = new IncomingCommandValue(new IncomingCommandIdentifier(IncomingCommandType.EndConfigurationProperty, messageHeader));

            // The count also overwrites the instance field. An instance reused across messages
            // therefore holds only the last count read.
            numberOfConfigurationPropertiesSent = reader.ReadUInt32();

            incomingCommand.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.NumberOfConfigurationPropertiesSent, numberOfConfigurationPropertiesSent);

            return incomingCommand;
        }

        /// <summary>
        ///  Unmarshal the response for EndConfigurationProperty.
        ///  There is no Acknowledgment for this command.
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                // This raises InvalidProgramException with a fixed English message, rather than
                // InvalidReplyException with a localised key as the other commands here do.
                throw new InvalidProgramException("Acknowledgment is NOT expected for EndConfigurationProperty Command");
            }

            return null;
        }

        #endregion ICommand Members
    }
}
