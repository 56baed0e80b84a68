/*
 * Decodes a cordless wake-up release message into an activity record and cannot be sent. The steps
 * run in a fixed order: validate header and reader, store them, let UnmarshalEventActionData
 * consume the shared event fields, then build the record tagged
 * ActivityType.CordlessWakeupRelease. Nothing past the shared event data is read from the reader.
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
    public class CordlessWakeupReleaseEvent : EventAction
    {
        public CordlessWakeupReleaseEvent()
        {
        }

        /// <summary>
        /// Always throws, so this type works only in the receive direction.
        /// </summary>
        public override void MarshalPayload(Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolReader reader)
        {
            // A null header or reader is rejected before any instance state changes, so a failed
            // call leaves the previous MessageHeader and ActivityValue in place.
            if (messageHeader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "messageHeader");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidArgumentExceptionWithArgument, "reader");
            }
            MessageHeader = messageHeader;
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.CordlessWakeupReleaseEvent;
            UnmarshalEventActionData(reader);
            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.CordlessWakeupRelease);
            ActivityValue = new ActivityValue(activityIdentifier);
            // Stores the key's text, as the other events' user parameters do.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, I18NStringKey.CordlessWakeupPress.ToString());
            return ActivityValue;
        }
    }
}
