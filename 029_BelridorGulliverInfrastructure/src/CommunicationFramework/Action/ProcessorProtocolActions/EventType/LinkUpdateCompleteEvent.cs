/*
 * Decodes a link update completion message into an activity record reporting which devices were
 * updated and which failed. After the shared event data it reads two 64-byte bitmaps, success
 * first, then two 16-bit counts, success first, for 132 bytes in all; the four values go into the
 * record under separate keys. Marshalling always throws.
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
    public class LinkUpdateCompleteEvent : EventAction
    {
        public LinkUpdateCompleteEvent()
        {
        }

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
            // The event id is set before the base read, matching the other event actions.
            ProcessorEventId = ProcessorEventIdType.LinkUpdateComplete;
            UnmarshalEventActionData(reader);
            // Each bitmap is 64 bytes, 512 bits, kept as read with no decoding here.
            byte[] SuccessfulDeviceBitmap = reader.ReadBytes(64);           
            byte[] ErrorDeviceBitmap = reader.ReadBytes(64);
            // The counts are read separately from the bitmaps and are not checked against them
            // here.
            UInt16 SuccessfulDeviceCount = reader.ReadUInt16();
            UInt16 ErrorDeviceCount = reader.ReadUInt16();

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.LinkUpdateCompleted);
            ActivityValue = new ActivityValue(activityIdentifier);

            // Each value is boxed as Object so the arrays and UInt16 counts are stored as single
            // parameter values.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.SuccessDeviceBitMap, (Object)SuccessfulDeviceBitmap);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ErrorDeviceBitMap, (Object)ErrorDeviceBitmap);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.SucceededDeviceCount, (Object)SuccessfulDeviceCount);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.FailedDeviceCount, (Object)ErrorDeviceCount);
            

            return ActivityValue;
        }


    }
}
