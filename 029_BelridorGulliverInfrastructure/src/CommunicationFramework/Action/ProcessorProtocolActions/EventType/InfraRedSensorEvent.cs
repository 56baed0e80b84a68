/*
 * Decodes an infrared sensor message into an activity record carrying the infrared address,
 * command and action bytes plus a user-name parameter. The class is internal and relies on the
 * implicit default constructor; after the shared event data exactly three single bytes are read.
 * Marshalling is not supported.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    internal class InfraRedSensorEvent : EventAction
    {

        /// <summary>
        /// Always throws, so this event can only be received.
        /// </summary>
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override ActivityValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {

            if (messageHeader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "messageHeader");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "reader");
            }
            MessageHeader = messageHeader;
            ProcessorEventId = ProcessorEventIdType.InfraRedSensorEvent;
            UnmarshalEventActionData(reader);
            // The three bytes are read in address, command, action order and stored unchanged,
            // with no range check.
            Byte IrAddress = (Byte)reader.ReadByte();
            Byte IrCommand = (Byte)reader.ReadByte();
            Byte IrAction = (Byte)reader.ReadByte();


            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.InfraRedSensorEvent);
            ActivityValue = new ActivityValue(activityIdentifier);

            // Unlike the cordless wake-up events, which store an Int32 key, this User parameter is
            // the string form of the key looked up for the activity type.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, RuntimePropertyConverter.Instance.GetUserNameStringKeyByActivityType(activityIdentifier.ActivityType).ToString());
            // Each byte is boxed as Object before it is added.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.InfraRedAddress, (Object)IrAddress);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.InfraRedCommand, (Object)IrCommand);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.InfraRedAction, (Object)IrAction);

            return ActivityValue;

        }
    }
}
