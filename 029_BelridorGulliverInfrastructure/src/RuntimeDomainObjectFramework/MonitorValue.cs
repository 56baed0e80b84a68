/*
 * Pairs a monitor identifier with the value observed for it and serializes the pair as one binary
 * blob under the key MValue. The public constructor keeps subsystem, gateway and HVAC fault leaves
 * and gateway composites as they are, but turns other composites into a plain leaf. GetObjectData
 * writes the identifier fields, then the value. The serialization constructor reads them back,
 * branching on the leading runtime flag, and rebuilds a leaf identifier. Values themselves go
 * through RuntimePropertyConverter.
 */
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.HVAC;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary> Monitor Value  </summary>
    [Serializable]
    public class MonitorValue : ISerializable
    {
        /// <summary> Monitor Identifier for a serialized object  </summary>
        private MonitorIdentifier monitorIdentifier;

        /// <summary> Parameter Value </summary>
        private object parameterValue;

        /// <summary>
        /// Constructs an instance of MonitorValue.
        /// </summary>
        /// <param name="monitorIdentifier">Monitor identifier.</param>
        /// <param name="parameterValue">Parameter value.</param>
        public MonitorValue(MonitorIdentifier monitorIdentifier, object parameterValue)
        {
            CompositeMonitorIdentifier compositeMonitorIdentifier = monitorIdentifier as CompositeMonitorIdentifier;  // Bugfix - 9812
            // A composite without gateway children is replaced by a new leaf. It takes object id,
            // type, number and runtime flag from the composite, and its provider type from the
            // property number read as a RuntimePropertyNumberEnum via ServerType.
            if (compositeMonitorIdentifier != null)
            {
                // One gateway child is enough to keep the whole composite.
                if (compositeMonitorIdentifier.ChildMonitorIdentifiers.Any(p => p is LeafMonitorIdentifierWithGatewayData))
                {
                    this.monitorIdentifier = compositeMonitorIdentifier;
                }
                else
                {
                    //For Composite Monitor Identifier of CURRENT_LEVEL, DEFAULT_LEVEL, RESTORE_LEVEL, TARGET_LEVEL, OCCUPIED_MIN_LEVEL, VACANT_MIN_LEVEL, ROGUE_MIN_LEVEL runtime properties.
                    this.monitorIdentifier = new LeafMonitorIdentifier(monitorIdentifier.ObjectId, monitorIdentifier.ObjectType, monitorIdentifier.PropertyNumber, monitorIdentifier.IsRuntimeProperty, ((RuntimePropertyNumberEnum)monitorIdentifier.PropertyNumber).ServerType());
                }
            }
            else if (monitorIdentifier is LeafMonitorIdentifierWithSubsystemData)
            {
                this.monitorIdentifier = monitorIdentifier as LeafMonitorIdentifierWithSubsystemData;
            }
            else if (monitorIdentifier is LeafMonitorIdentifierWithGatewayData)
            {
                this.monitorIdentifier = monitorIdentifier as LeafMonitorIdentifierWithGatewayData;
            }
            else if (monitorIdentifier is LeafMonitorIdentifierWithHVACFaultTypeData)
            {
                this.monitorIdentifier = monitorIdentifier as LeafMonitorIdentifierWithHVACFaultTypeData;
            }
            else
            {
                // Any other identifier goes through an as-cast to LeafMonitorIdentifier, so one
                // that is none of the checked types becomes null.
                this.monitorIdentifier = monitorIdentifier as LeafMonitorIdentifier;
            }            

            // The value is stored as given; the identifier's type decides how GetObjectData writes
            // it.
            this.parameterValue = parameterValue;
        }

        public MonitorValue(SerializationInfo info, StreamingContext context)
        {
            // GetObjectData stored the whole pair as one byte array under MValue.
            byte[] monitorValueByteStream = (byte[])info.GetValue("MValue", typeof(byte[]));
            GulliverProtocolReader protocolReader = new GulliverProtocolReader(new MemoryStream(monitorValueByteStream));                
            // The leading boolean is the runtime flag that GetObjectData writes first, and it
            // decides which reader handles the rest of the stream.
            if (protocolReader.ReadBoolean())
            {
                this.ReadRuntimePropertyMonitorValue(protocolReader);
            }
            else
            {
                this.ReadConfigurationPropertyMonitorValue(protocolReader);
            }

        }

        private void ReadRuntimePropertyMonitorValue(GulliverProtocolReader reader)
        {
            // Fields come in the order GetObjectData writes them: object id, object type as
            // ushort, then property number.
            uint objectId = reader.ReadUInt32();
            ObjectType objectType = (ObjectType)reader.ReadUInt16();
            ushort propNumber = reader.ReadUInt16();

            //Subsystem level check
            ushort runtimePropertyNumber = propNumber;
            Nullable<ushort> subsystemId = null;
            Nullable<HVACFaultTypeEnum> faultType = null;
            // The stream holds a subsystem id only for property numbers that support subsystem
            // level telemetry, matching the conditional write.
            if(((RuntimePropertyNumberEnum) runtimePropertyNumber).SupportsSubsystemLevelTelemetry())
            {
                subsystemId = reader.ReadUInt16();
            }
            else if ((RuntimePropertyNumberEnum)runtimePropertyNumber == RuntimePropertyNumberEnum.HVAC_FAULT_STATUS)
            {
                faultType = (HVACFaultTypeEnum)reader.ReadByte();
            }
           
            // The calculator type byte is read and discarded to keep the stream aligned. The
            // rebuilt leaf gets the Direct calculator type from its constructor.
            reader.ReadByte(); // committing calulator type
            PropertyValueProviderType valueProviderType = (PropertyValueProviderType)reader.ReadEnum();
        
            // Subsystem-capable properties come back as subsystem leaves, so their equality
            // includes the subsystem id, and HVAC fault status as fault type leaves. Everything
            // else becomes a plain leaf with the runtime flag set.
            if (((RuntimePropertyNumberEnum)runtimePropertyNumber).SupportsSubsystemLevelTelemetry())
            {
                this.monitorIdentifier = new LeafMonitorIdentifierWithSubsystemData(subsystemId.Value, objectId, objectType, propNumber, true, valueProviderType);
            }
            else if (faultType.HasValue)
            {
                this.monitorIdentifier = new LeafMonitorIdentifierWithHVACFaultTypeData(faultType.Value, objectId, objectType, propNumber, true, valueProviderType);
            }
            else
            {
                this.monitorIdentifier = new LeafMonitorIdentifier(objectId, objectType, propNumber, true, valueProviderType);
            }
            // The property number is passed to the converter as a byte, and the converter reads
            // the value from the rest of the stream.
            this.parameterValue = RuntimePropertyConverter.Instance.ReadRuntimeProperty(objectId, objectType, (byte)propNumber, reader);    

        }

        private void ReadConfigurationPropertyMonitorValue(GulliverProtocolReader reader)
        {
            uint objectId = reader.ReadUInt32();
            ObjectType objectType = (ObjectType)reader.ReadUInt16();
            ushort propertyNumber = reader.ReadUInt16();
            if ((RuntimePropertyNumberEnum)propertyNumber == RuntimePropertyNumberEnum.HVAC_FAULT_STATUS)
            {
                reader.ReadByte(); // fault type
            }
            reader.ReadByte(); // committing calulator type
            PropertyValueProviderType valueProviderType = (PropertyValueProviderType)reader.ReadEnum();

            // Configuration values always come back as a plain leaf with the runtime flag cleared.
            this.monitorIdentifier = new LeafMonitorIdentifier(objectId, objectType, propertyNumber, false, valueProviderType);
            // Here the full ushort property number is passed to the converter.
            this.parameterValue = RuntimePropertyConverter.Instance.ReadConfigurationProperty(objectId, objectType, propertyNumber, reader);
        }
        

        /// <summary> Monitor Value </summary>
        public MonitorIdentifier MonitorIdentifier
        {
            get
            {
                return monitorIdentifier;
            }
        }

        /// <summary> Parameter Value </summary>
        public object ParameterValue
        {
            get
            {
                return parameterValue;
            }
        }       

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The layout written here must stay in step with the two reader methods above. Adding,
            // removing or reordering a field changes what they read.
            MemoryStream memStream = new MemoryStream();
            GulliverProtocolWriter writer = new GulliverProtocolWriter(memStream);
            writer.Write(this.monitorIdentifier.IsRuntimeProperty);
            writer.Write(this.monitorIdentifier.ObjectId);
            writer.Write((ushort)this.monitorIdentifier.ObjectType);
            writer.Write(this.monitorIdentifier.PropertyNumber);
            RuntimePropertyNumberEnum runtimePropertyNumber = (RuntimePropertyNumberEnum)this.monitorIdentifier.PropertyNumber;
            // The number is read as a runtime property number even for configuration properties,
            // so these checks depend only on its value. When it supports subsystem telemetry, the
            // identifier must be a subsystem leaf; otherwise the as-cast yields null and the
            // SubSystemID access throws.
            if (runtimePropertyNumber.SupportsSubsystemLevelTelemetry())
            {
                writer.Write((this.monitorIdentifier as LeafMonitorIdentifierWithSubsystemData).SubSystemID);
            }
            else if (runtimePropertyNumber == RuntimePropertyNumberEnum.HVAC_FAULT_STATUS)
            {
                // For HVAC_FAULT_STATUS the fault type is written as one byte, taken from an HVAC
                // fault leaf.
                writer.Write(Convert.ToByte((this.monitorIdentifier as LeafMonitorIdentifierWithHVACFaultTypeData).FaultType));
            }
            writer.Write((byte)this.monitorIdentifier.MonitorValueCalculatorType);
            // The provider type is written as a ushort; a gateway composite kept by the
            // constructor writes the server type of its property number.
            LeafMonitorIdentifier leafMonitorIdentifier = this.monitorIdentifier as LeafMonitorIdentifier;
            if (null != leafMonitorIdentifier)
            {
                writer.Write((ushort)leafMonitorIdentifier.ValueProviderType);
            }
            else
            {
                writer.Write((ushort)runtimePropertyNumber.ServerType());
            }

            // The runtime flag picks the value encoding, with the property number cast to the
            // runtime or the configuration enum to match.
            if (this.monitorIdentifier.IsRuntimeProperty)
            {
                RuntimePropertyConverter.Instance.WriteRuntimeProperty(this.monitorIdentifier.ObjectId,
                                                                       this.monitorIdentifier.ObjectType,
                                                                       (RuntimePropertyNumberEnum)this.monitorIdentifier.PropertyNumber,
                                                                       writer,
                                                                       this.parameterValue);
            }
            else
            {
                RuntimePropertyConverter.Instance.WriteConfigurationProperty((uint?)this.monitorIdentifier.ObjectId,
                                                                             this.monitorIdentifier.ObjectType,
                                                                             (ConfigurationPropertyNumberEnum)this.monitorIdentifier.PropertyNumber,
                                                                             writer,
                                                                             this.parameterValue,
                                                                             false);
            }
            // ToArray copies just the bytes written, which become the single MValue entry.
            byte[] data = memStream.ToArray();
            info.AddValue("MValue", data, typeof(byte[]));
        }
    }
}
