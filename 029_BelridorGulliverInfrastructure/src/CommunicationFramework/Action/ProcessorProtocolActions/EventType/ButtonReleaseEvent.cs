/*
 * Turns a processor button-release event into an activity-log entry; writing throws. Apart from
 * the activity type it works like ButtonPressEvent: it stores the header and event id, reads the
 * common event fields, and gives the entry the object's id and type and the same fixed user
 * parameter.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public class ButtonReleaseEvent : EventAction
    {
        public ButtonReleaseEvent()
        { }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Writing is never supported; every call throws.
            throw new BelridorException(I18N.I18NStringKey.Common_NotSupported);
        }

        public override ActivityValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            if (messageHeader == null)
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.Common_InvalidArgument_XIsNull, "messageHeader");

            if (reader == null)
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.Common_InvalidArgument_XIsNull, "reader");

            // Header and event id are set before reading, so they are already in place even if
            // reading the common fields throws.
            this.MessageHeader = messageHeader;
            this.ProcessorEventId = ProcessorEventIdType.ButtonRelease;

            // Only the common event fields are read; the payload carries nothing specific to a
            // release.
            UnmarshalEventActionData(reader);


            // The activity type is the only difference from the entry that ButtonPressEvent
            // builds.
            ActivityIdentifier activityId = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.ButtonReleased);
            this.ActivityValue = new ActivityValue(activityId);
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, 8549);

            return this.ActivityValue;
        }
    }
}
