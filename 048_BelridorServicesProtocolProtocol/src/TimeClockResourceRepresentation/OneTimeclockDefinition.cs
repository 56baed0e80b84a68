/*
 * Wraps at most one TimeclockDefinition as a message body, kept under the Timeclock property key.
 * Unlike the list bodies, no default value is created, so Timeclock may be null. It is treated as
 * present only when it is non-null and reports HasData, and the same test gates XML output and
 * JSON output. Clone copies the single definition through the constructor that accepts one.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType(TypeName = "OneTimeclock")]
    [DataContract(Name = "OneTimeclock")]
    public class OneTimeclockDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneTimeclockDefinition()
        {
        }
        
        public OneTimeclockDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }
        
        public OneTimeclockDefinition(TimeclockDefinition timeClockDefinition)
        {
            Timeclock = timeClockDefinition;
        }
        
        [XmlElement]
        public TimeclockDefinition Timeclock
        {
            get { return GetValue<TimeclockDefinition>(PropertyType.Timeclock); }
            set { UpdateValue(PropertyType.Timeclock, value); }
        }

        /// <summary>
        /// A Timeclock with no data set counts as absent, so it is written to neither XML nor JSON.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockSpecified
        {
            get { return Timeclock != null && Timeclock.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Timeclock", EmitDefaultValue = false)]
        public TimeclockDefinition TimeclockForJsonSerializer
        {
            get { return TimeclockSpecified ? Timeclock : null; }
            set { Timeclock = value; }
        }

        public override bool HasData { get { return base.HasData || TimeclockSpecified; } }
        
        /// <summary>
        /// A null Timeclock stays null in the copy; otherwise the definition's own Clone supplies a
        /// separate object.
        /// </summary>
        public override object Clone()
        {
            return new OneTimeclockDefinition(Timeclock == null ? null : (TimeclockDefinition)Timeclock.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.Timeclock };
        }
    }
}
