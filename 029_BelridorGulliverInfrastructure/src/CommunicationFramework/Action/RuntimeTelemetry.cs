/*
 * Reads and writes live property readings sent by a processor. Unlike configuration telemetry, the
 * property number here is a single byte. Execute decodes the value and then builds one of three
 * identifier kinds: one carrying the system id for properties reported per subsystem, one carrying
 * the fault type for HVAC fault status, or a plain one. If the payload ends early, the raw bytes
 * are reported as a critical exception and null is returned instead of a reading.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Message;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.IO;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
	public class RuntimeTelemetry : Telemetry
	{
		public RuntimeTelemetry()
		{
       }

       public RuntimeTelemetry(MonitorIdentifier monitorId, Object value) :
       base(monitorId, value)
       {                       
		}

		public override ushort GetOperationId()
		{
			return (ushort)Telemetry.Operation.Runtime;
		}

		public override void MarshalPayload(GulliverProtocolWriter writer)
		{
			if (writer == null)
				throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "writer");

			writer.Write(monitorId.ObjectId);
			writer.Write((ushort)monitorId.ObjectType);
            // Convert.ToByte throws OverflowException for property numbers above 255 instead of
            // truncating them.
            writer.Write(Convert.ToByte(monitorId.PropertyNumber));
            RuntimePropertyConverter.Instance.WriteRuntimeProperty(monitorId.ObjectId, monitorId.ObjectType, (RuntimePropertyNumberEnum)MonitorId.PropertyNumber, writer, value);

        }

        public override IAction Execute(MessageHeader header, GulliverProtocolReader reader)
        {
            if (header == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "header");

            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.Common_InvalidArgument_XIsNull, "reader");

            //PCD- 3087 Added logic to read BytesRead in stream first
            byte[] IncomingData = reader.ReadBytesTillEOF();  //PCD-3087
            // ReadBytesTillEOF leaves the reader at the end, so seeking back by the count read
            // returns it to the start of the payload. For example, with 11 bytes left the seek is
            // -11 from the end. The copy is kept only for the hex dump in the catch block.
            reader.Seek(IncomingData.Length * -1, SeekOrigin.End);

            uint objectId = reader.ReadUInt32();
            ObjectType objectType = (ObjectType)reader.ReadUInt16();
            // This is one byte, matching MarshalPayload; ConfigurationTelemetry uses two bytes.
            byte propertyNumber = reader.ReadByte();

            try
            {
                value = RuntimePropertyConverter.Instance.ReadRuntimeProperty(objectId, objectType, propertyNumber, reader);
                bool IsDependent = true;

                // For subsystem-level properties the identifier also carries the system id taken
                // from the message header.
                if (((RuntimePropertyNumberEnum)propertyNumber).SupportsSubsystemLevelTelemetry())
                {
                    monitorId = new LeafMonitorIdentifierWithSubsystemData(header.SystemId, (UInt32)objectId, (ObjectType)objectType, (ushort)propertyNumber, IsDependent);
                }
                else if (propertyNumber == (byte)RuntimePropertyNumberEnum.HVACFaultStatus)
                {
                    // The fault type comes from the decoded value, so decoding must finish first.
                    // The cast requires the converter to return an HVACFaultStatusInfo for this
                    // property number.
                    monitorId = new LeafMonitorIdentifierWithHVACFaultTypeData(((HVACFaultStatusInfo)value).FaultType, (UInt32)objectId, (ObjectType)objectType, (ushort)propertyNumber, IsDependent);
                }
                else
                {
                    monitorId = new LeafMonitorIdentifier((UInt32)objectId, (ObjectType)objectType, (ushort)propertyNumber, IsDependent);
                }

                return new RuntimeTelemetry(monitorId, value);
            }
            catch (EndOfStreamException eofe)
            {                               
                // An early end of data is logged with the id, type, property number and the
                // payload in uppercase hex, two digits per byte (bytes 0x0A, 0xFF give "0AFF").
                // The exception is not rethrown.
                string dataByte = string.Empty;
                for (int i = 0; i < IncomingData.Length; i++)
                    dataByte += string.Format("{0:X2}", IncomingData[i]);

                //EndOfStream Exception occurred, but the data is complete MessagePacket.
                ExceptionProcessor.ProcessException("ObjId:" + objectId.ToString()
                                                            + Environment.NewLine + "ObjectType: " + objectType.ToString()
                                                            + Environment.NewLine + "Property Num: " + propertyNumber.ToString()
                                                            + Environment.NewLine + "Data: " + dataByte, eofe, ExceptionSeverity.Critical);
         }
			// This is reached only after an early end of data, so callers must handle a null
			// action.
			return null;
		}
	}
}
