/*
 * Decodes an IP announcement message into an activity record tagged IPAddressReceived that carries
 * the announced IP address and serial number as raw byte arrays. After the shared event data,
 * exactly eight bytes are read: four for the address, then four for the serial number. Marshalling
 * always throws.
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
    public class IPAnnouncementEvent : EventAction
    {
        public IPAnnouncementEvent()
        {
        }
        public override void MarshalPayload(Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolWriter writer)
        {
            throw new BelridorException(I18NStringKey.NotSupportedException);
        }

        public override Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.ActivityValue UnmarshalData(Belridor.Gulliver.Infrastructure.CommunicationFramework.Message.MessageHeader messageHeader, Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol.GulliverProtocolReader reader)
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
            // The event id is set before the base read, as in the other event actions.
            ProcessorEventId = Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.EventAction.ProcessorEventIdType.IPAnnouncementEvent;
            UnmarshalEventActionData(reader);
            // The address is kept as four raw bytes in wire order; nothing here converts it to an
            // IPAddress object or a dotted string, so consumers must do that.
            byte[] IPAddress = reader.ReadBytes(4);
            // The serial number is also stored raw, with no byte-order conversion into a number.
            byte[] SerialNumber = reader.ReadBytes(4);

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.IPAddressReceived);
            ActivityValue = new ActivityValue(activityIdentifier);

            // Both arrays are passed as single Object values.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.IPAddress, (Object)IPAddress);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.SerialNumber, (Object)SerialNumber);
            return ActivityValue;
        }
    }

}
