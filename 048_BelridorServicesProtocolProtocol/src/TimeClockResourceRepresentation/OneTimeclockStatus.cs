/*
 * Wraps at most one TimeclockStatus as a message body, kept under the TimeclockStatus property
 * key. Nothing is created by default, so the status may be null. TimeclockStatusSpecified requires
 * a non-null status that has data, and that check decides XML emission. It also decides the value
 * handed to JSON, where null is omitted. Clone passes a cloned status, or null, to the
 * single-status constructor.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneTimeclockStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneTimeclockStatus()
        {
        }
        
        public OneTimeclockStatus(PropertyValueDictionary values)
            : base(values)
        {
        }
        
        public OneTimeclockStatus(TimeclockStatus timeClockStatus)
        {
            TimeclockStatus = timeClockStatus;
        }
        
        [XmlElement]
        public TimeclockStatus TimeclockStatus
        {
            get { return GetValue<TimeclockStatus>(PropertyType.TimeclockStatus); } 
            set { UpdateValue(PropertyType.TimeclockStatus, value); }
        }

        /// <summary>
        /// Both null and an empty status give false here, so an object built with a status that has
        /// nothing set serializes as empty.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockStatusSpecified
        {
            get { return TimeclockStatus != null && TimeclockStatus.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "TimeclockStatus", EmitDefaultValue = false)]
        public TimeclockStatus TimeclockStatusForJsonSerializer
        {
            get { return TimeclockStatusSpecified ? TimeclockStatus : null; }
            set { TimeclockStatus = value;}
        }
        
        public override bool HasData { get { return base.HasData || TimeclockStatusSpecified; } }
        
        /// <summary>
        /// Guards against a null status before cloning; the copy otherwise holds
        /// TimeclockStatus.Clone's rebuilt status.
        /// </summary>
        public override object Clone()
        {
            return new OneTimeclockStatus(TimeclockStatus == null ? null : (TimeclockStatus)TimeclockStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockStatus };
        }
    }
}
