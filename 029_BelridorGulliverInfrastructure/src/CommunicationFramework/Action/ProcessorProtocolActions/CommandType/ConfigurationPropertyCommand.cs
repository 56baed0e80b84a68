/*
 * Decodes a configuration-property message sent by a processor into an IncomingCommandValue;
 * sending writes nothing. UnmarshalData reads the object id, object type and property number, then
 * hands the reader to RuntimePropertyConverter to read the property's value, whose layout depends
 * on that type and number. All four results become parameters of the value, and a reply buffer is
 * never accepted.
 */
using System;
using Belridor.Gulliver.Infrastructure.CommunicationFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.NetworkFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.CommandType
{
    internal class ConfigurationPropertyCommand : Command
    {
        /// <summary>
        /// These four fields hold the most recent decode and are overwritten by each UnmarshalData
        /// call.
        /// </summary>
        uint objectId;
        UInt16 objectType;
        UInt16 configurationPropertyNumber;
        object data;
    
        public ConfigurationPropertyCommand()
            : base()
        {
            
        }

        public override ushort GetOperationId()
        {
            return (UInt16)Command.Operation.ConfigurationProperty;
        }
        
        /// <summary>
        /// Don't do anything for marshal because this command is from processor.
        /// </summary>
        /// <param name="writer"></param>
        public override void MarshalPayload(GulliverProtocolWriter writer) { }


        /// <summary>
        /// Unmarshal the information for Configuration Property command received from processor.
        /// </summary>
        /// <param name="messageHeader"></param>
        /// <param name="reader"></param>
        /// <returns></returns>
        public override IncomingCommandValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            IncomingCommandIdentifier identifier = new IncomingCommandIdentifier(IncomingCommandType.ConfigurationProperty, messageHeader);
            IncomingCommandValue value = new IncomingCommandValue(identifier);

            // The header is read in a fixed order: a UInt32 object id, a UInt16 object type and a
            // UInt16 property number. The converter then reads the rest of the payload, so these
            // reads must come first.
            objectId = reader.ReadUInt32();
            objectType = reader.ReadUInt16();
            configurationPropertyNumber = reader.ReadUInt16();
            
            // get the data filled in based on the kind of configuration.. 
            data = RuntimePropertyConverter.Instance.ReadConfigurationProperty(objectId, (ObjectType) objectType, (ushort)configurationPropertyNumber, reader);

            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ObjectId, objectId);
            // The object type is stored as its raw UInt16, while the converter above receives it
            // cast to ObjectType.
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ObjectType, objectType);
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ConfigurationPropertyNumber, configurationPropertyNumber);
            value.AddParameters(ParameterTypeInIncomingCommandParametersDictionary.ConfigurationData, data);

          
            return value;
        }

       

        public override object UnmarshalResponse(CLBuffer buffer)
        {
            if (buffer != null)
            {
                // Any acknowledgement buffer throws InvalidProgramException; only a null buffer
                // returns null.
                throw new InvalidProgramException("Acknowledgment is NOT expected for ConfigurationProperty Command");
            }
            return null;
        }
    }

}
