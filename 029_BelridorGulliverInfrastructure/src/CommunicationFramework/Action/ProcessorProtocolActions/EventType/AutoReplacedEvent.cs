/*
 * Turns a processor's auto-replacement event into an activity-log entry; it only reads, and
 * writing throws. After the common event fields, the payload holds a four-byte controller serial
 * and a two-byte component number. Both go into the entry, along with a user label chosen by
 * activity type.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    class AutoReplacedEvent : EventAction
    {
        [ExcludeFromCodeCoverage]
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            throw new NotSupportedException();
        }

        public override ActivityValue UnmarshalData(MessageHeader messageHeader, GulliverProtocolReader reader)
        {
            if (messageHeader == null)
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.Common_InvalidArgument_XIsNull, "messageHeader");

            if (reader == null)
                throw new BelridorInvalidArgumentException(I18N.I18NStringKey.Common_InvalidArgument_XIsNull, "reader");

            // Header and event id are stored on the instance before any payload is read. The
            // finished entry is also kept in ActivityValue.
            this.MessageHeader = messageHeader;
            this.ProcessorEventId = ProcessorEventIdType.AutoReplaceEvent;

            // The common event fields must be read first so that the reader sits at the serial
            // number. The ObjectId and ObjectType used below are read after this call.
            UnmarshalEventActionData(reader);

            uint controllerSerial = reader.ReadUInt32();

            ushort componentNumber = reader.ReadUInt16();
            //PCD-3473 PC Designer:Story: Add Auto Replace to Activity Log

            ActivityIdentifier activityId = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.AutoReplaced);
            this.ActivityValue = new ActivityValue(activityId);
            // The user parameter is the string form of a key looked up by activity type, unlike
            // the fixed numbers the other events use.
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, RuntimePropertyConverter.Instance.GetUserNameStringKeyByActivityType(activityId.ActivityType).ToString());
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.SerialNumber, controllerSerial);
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ComponentNumber, componentNumber);            

            return this.ActivityValue;
        }
    }
}
