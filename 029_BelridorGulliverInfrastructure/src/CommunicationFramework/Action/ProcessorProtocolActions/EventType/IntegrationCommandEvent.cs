/*
 * Decodes an integration command message into an activity record holding only the command
 * direction. After the shared event data one byte is read and cast to Direction; marshalling
 * always throws.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public class IntegrationCommandEvent : EventAction
    {
        public IntegrationCommandEvent()
        {
        }

        public override void MarshalPayload(Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolReader reader)
        {
            // Null arguments are rejected before any state on the instance changes.
            if (messageHeader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "messageHeader");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "reader");
            }
            MessageHeader = messageHeader;
            // Setting the event id before the base read and using ObjectId and ObjectType only
            // after it keeps this in step with the other event actions.
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.IntegrationCommandEvent;
            UnmarshalEventActionData(reader);
            // The cast takes any byte without checking it against the named Direction values, so
            // unknown codes pass through as unnamed members.
            Direction commandDirection = (Direction)reader.ReadByte();

            // The activity type IntegrationCommand is what identifies this record.
            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.IntegrationCommand);
            ActivityValue = new ActivityValue(activityIdentifier);

            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.CommandDirection, commandDirection);
            return ActivityValue;
        }
    }
}
