/*
 * Turns a BACnet write reported by the processor into an activity-log entry. After the common
 * event fields come a one-byte BACnet event type and a two-byte property number. The event type
 * decides whether the value that follows is decoded as a runtime or a configuration property. If
 * the value runs past the end of the data, the remaining bytes are dumped as hex together with the
 * header fields and reported as a critical exception, and null is returned.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType
{
    class BACnetEvent : EventAction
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

            this.MessageHeader = messageHeader;
            this.ProcessorEventId = ProcessorEventIdType.BACnetEvent;

            UnmarshalEventActionData(reader);

            BACnetEventType bacnetEventType = (BACnetEventType)reader.ReadByte();
            // This property number is two bytes even for runtime properties, unlike
            // RuntimeTelemetry; it is narrowed to a byte only when passed to the runtime decoder.
            ushort propertyNumber = reader.ReadUInt16();

            ActivityIdentifier activityId = new ActivityIdentifier(ObjectId, ObjectType, ActivityType.BACnet);
            this.ActivityValue = new ActivityValue(activityId);

            //PCD-3510 PC Designer:Changes in Activity Log
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.User, 6259);  //ITG-108022688
            this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.BACnetEventType, bacnetEventType);
            object value = null;
            // The position before the value is saved so that the catch block can rewind and dump
            // the bytes from the value onward.
            long streamPosition = reader.BaseStream.Position;
            try
            {
                // A runtime write records the property as a runtime enum, and a configuration
                // write records it as a configuration enum. Each then uses the matching decoder.
                if (bacnetEventType == BACnetEventType.WritePresentValueRuntime)
                {
                    this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.RuntimePropertyNumber, (RuntimePropertyNumberEnum)propertyNumber);
                    value = RuntimePropertyConverter.Instance.ReadRuntimeProperty(ObjectId, ObjectType, (byte)propertyNumber, reader);
                }
                else if (bacnetEventType == BACnetEventType.WritePresentValueConfiguration)
                {
                    this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.ConfigurationPropertyNumber, (ConfigurationPropertyNumberEnum)propertyNumber);
                    value = RuntimePropertyConverter.Instance.ReadConfigurationProperty(ObjectId, ObjectType, propertyNumber, reader);
                }

                // For any other event type neither branch runs, so Value is added as null.
                this.ActivityValue.AddParameters(ParameterTypeInActivityParametersDictionary.Value, value);
            }
            catch (EndOfStreamException eofe)
            {
                string dataByte = string.Empty;
                // Rewinding to the saved position makes the dump show the bytes that failed to
                // decode, not the whole message. Header fields and the object id are printed as
                // four hex digits.
                reader.BaseStream.Position = streamPosition;
                foreach (byte dataByteIndex in reader.ReadBytesTillEOF())
                    dataByte += string.Format("{0:X2}", dataByteIndex);

                //EndOfStream Exception occurred, but the data is complete MessagePacket.
                ExceptionProcessor.ProcessException(
                                            "MessageId: " + messageHeader.MessageId.ToString("X4")
                                            + Environment.NewLine + "SenderId: " + messageHeader.SenderId.ToString("X4")
                                            + Environment.NewLine + "ReceiverId: " + messageHeader.ReceiverId.ToString("X4")
                                            + Environment.NewLine + "SystemId: " + messageHeader.SystemId.ToString("X4")
                                            + Environment.NewLine + "ObjId:" + ObjectId.ToString("X4")
                                            + Environment.NewLine + "ObjectType: " + ObjectType.ToString()
                                            + Environment.NewLine + "Property Num: " + propertyNumber.ToString("X4")
                                            + Environment.NewLine + "Data: " + dataByte, eofe, ExceptionSeverity.Critical);
                // Clearing ActivityValue makes the method return null, and any parameters added
                // before the failure are dropped with it, so callers must skip a null entry.
                this.ActivityValue = null;
            }

            return this.ActivityValue;
        }
    }
}
