/*
 * Reads and writes a configuration property value reported for one processor object. Writing emits
 * the object id, the object type and a two-byte property number, then the value encoded by the
 * shared property converter. Reading expects the same field order and builds a fresh instance
 * holding the decoded value. An instance made with the parameterless constructor is empty, and its
 * Execute serves as the parser for incoming messages.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    public class ConfigurationTelemetry : Telemetry
    {
        public ConfigurationTelemetry()
        {
        }

        public ConfigurationTelemetry(MonitorIdentifier monitorId, Object value) :
            base(monitorId, value)
        {
        }

        public override ushort GetOperationId()
        {
            return (ushort)Telemetry.Operation.Configuration;
        }

        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            if (writer == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "writer");

            // Field order and widths must match what Execute reads back: UInt32 id, UInt16 type,
            // UInt16 property number.
            writer.Write(monitorId.ObjectId);
            writer.Write((ushort)monitorId.ObjectType);
            writer.Write(monitorId.PropertyNumber);

            RuntimePropertyConverter.Instance.WriteConfigurationProperty(monitorId.ObjectId, monitorId.ObjectType, (ConfigurationPropertyNumberEnum)MonitorId.PropertyNumber, writer, value, false);
        }

        public override IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "header");
            }

            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "reader");
            }

            uint objectId = reader.ReadUInt32();
            ushort objectType = reader.ReadUInt16();
            //ITGIncrement - changing type of property id to support 16 bit
            ushort propertyNumber = reader.ReadUInt16();
            // The value is decoded only after the three header fields have been consumed, with
            // those fields passed to the converter as inputs.
            value = RuntimePropertyConverter.Instance.ReadConfigurationProperty(objectId, (ObjectType)objectType, propertyNumber, reader); 
            bool IsDependent = false;

            // The fields of this instance are assigned before the new object is returned, so the
            // parser instance also keeps the last reading it decoded. Configuration readings are
            // always marked not dependent, while runtime readings are marked dependent.
            monitorId = new LeafMonitorIdentifier((UInt32)objectId, (ObjectType)objectType, propertyNumber, IsDependent);
            return new ConfigurationTelemetry(monitorId, value);

        }
    }
}
