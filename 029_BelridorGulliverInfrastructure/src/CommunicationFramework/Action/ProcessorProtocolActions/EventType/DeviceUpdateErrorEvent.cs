/*
 * Decodes a device firmware update error message into an activity record holding the error kind
 * and a bitmap of affected devices. After the base reads the shared event data, exactly one error
 * byte and then 64 bitmap bytes are consumed, in that order. Marshalling is not supported.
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
    public class DeviceUpdateErrorEvent : EventAction
    {
        public DeviceUpdateErrorEvent()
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
            ProcessorEventId = ProcessorEventIdType.DeviceUpdateError;
            UnmarshalEventActionData(reader);
            // The byte is cast straight to UpdateDeviceFirmwareErrorType without a range check, so
            // a value with no named member still passes through unchanged.
            UpdateDeviceFirmwareErrorType ErrorType = (UpdateDeviceFirmwareErrorType)reader.ReadByte();
            // 64 bytes give 512 bits; the array is stored as read, as one parameter value, with no
            // interpretation here.
            byte[] ErrorDeviceBitmap = reader.ReadBytes(64);

            ActivityIdentifier activityIdentifier = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.DeviceUpdateError);
            ActivityValue = new ActivityValue(activityIdentifier);

            // The error type is stored as the enum value, not its raw byte.
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.DeviceFirmwareUpdateErrorType, ErrorType);
            ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ErrorDeviceBitMap, (Object)ErrorDeviceBitmap);
            return ActivityValue;
        }

    }
}
