/*
 * Turns a cordless wake-up press message from the processor into an activity record, and only
 * decodes, since MarshalPayload always throws. UnmarshalData checks its arguments, stores the
 * header and event id on the instance, lets the base read the shared event data, then builds the
 * record from ObjectId and ObjectType.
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
    public class CordlessWakeupPressEvent : EventAction
    {
        public CordlessWakeupPressEvent()
        {
        }

        /// <summary>
        /// Sending this event is not supported, so any attempt to marshal it fails with a
        /// not-supported exception.
        /// </summary>
        public override void MarshalPayload(Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolReader reader)
        {
            if (messageHeader == null) {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "messageHeader");
            }

            if (reader == null) {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "reader");
            }
            // The header and event id are set before the base read, and ObjectId and ObjectType
            // are used only after it, so this order must be kept.
            MessageHeader = messageHeader;
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.CordlessWakeupPressEvent;
            UnmarshalEventActionData(reader);
            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.CordlessWakeupPress);
            ActivityValue = new ActivityValue(activityIdentifier);
            // The parameter holds the string key's text, as the other events' user parameters do,
            // and the record is kept in ActivityValue as well as returned.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, I18NStringKey.CordlessWakeupPress.ToString());
            return ActivityValue;
        }
    }
}
