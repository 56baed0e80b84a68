/*
 * Builds the outgoing message that sets a live property value on one processor object. The base
 * class writes the object id, the object type and the property number. This class then adds an
 * update flag and the value, which the shared property converter encodes from the object type and
 * property number. Activate is handled apart from other properties: it gets its own operation id
 * and carries no update flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belridor.Gulliver.Infrastructure.CommunicationFramework.Protocol;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.CommunicationFramework.Action
{
    public class SetRuntimePropertyCommand : RuntimePropertyCommand
    {
        private object propertyValue;
        /// <summary>
        /// Defaults to true, so the two-argument constructor always asks for an immediate update.
        /// </summary>
        private bool updateImmediately = true;

        public SetRuntimePropertyCommand(LeafMonitorIdentifier monitorId, object propertyValue) :
            base(monitorId)
        {
            this.propertyValue = propertyValue;
        }

        public SetRuntimePropertyCommand(LeafMonitorIdentifier monitorId, object propertyValue, bool updateImmediately) :
            this(monitorId, propertyValue)
        {
            this.updateImmediately = updateImmediately;
        }

        public object PropertyValue
        {
            get { return propertyValue; }
        }

        public override UInt16 GetOperationId()
        {
            if (MonitorId.PropertyNumber == (ushort)RuntimePropertyNumberEnum.Activate)   //Activate()
            {
                return (UInt16)Command.Operation.PresetActivate;
            }
            return (UInt16)Command.Operation.SetRuntimeProperty;
        }
        
        public override void MarshalPayload(GulliverProtocolWriter writer)
        {
            base.MarshalPayload(writer);
            
            // The payload order is header fields, then the update flag (left out for Activate),
            // then the value.
            if (MonitorId.PropertyNumber != (ushort)RuntimePropertyNumberEnum.Activate)   //不等于Activate()
            {
                writer.Write(updateImmediately);
            }

            RuntimePropertyConverter.Instance.WriteRuntimeProperty(MonitorId.ObjectId, MonitorId.ObjectType, (RuntimePropertyNumberEnum)MonitorId.PropertyNumber, writer, propertyValue, false);
        }
    }
}
