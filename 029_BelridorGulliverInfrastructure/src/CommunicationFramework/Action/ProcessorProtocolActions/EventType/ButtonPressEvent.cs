/*
 * Turns a processor button-press event into an activity-log entry; only reading is supported. The
 * payload carries just the common event fields. The entry therefore holds the object's id and
 * type, the button-press activity type and a fixed user parameter.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    public class ButtonPressEvent : EventAction
    {
        public ButtonPressEvent()
        { }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            // Any attempt to write throws, since this class only reads events.
            throw new BelridorException(I18N.I18NStringKey.Common_NotSupported);
        }

        public override ActivityValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            if (messageHeader == null)
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.Common_InvalidArgument_XIsNull, "messageHeader");

            if (reader == null)
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.Common_InvalidArgument_XIsNull, "reader");

            this.MessageHeader = messageHeader;
            // Header and event id are set before reading, so they are already in place even if
            // reading the common fields throws.
            this.ProcessorEventId = ProcessorEventIdType.ButtonPress;

            // Nothing is read after the common fields, so any extra bytes stay unread in the
            // reader.
            UnmarshalEventActionData(reader);

            ActivityIdentifier activityId = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.ButtonPress);
            this.ActivityValue = new ActivityValue(activityId);
            // The same fixed user value is used by ButtonReleaseEvent.
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, 8549);

            return this.ActivityValue;
        }
    }
}
