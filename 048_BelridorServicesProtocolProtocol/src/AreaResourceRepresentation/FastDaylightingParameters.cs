/*
 * Carries one optional on/off flag for fast daylighting. The flag is a nullable bool in the base
 * property dictionary. JSON writes it as a data member that leaves out null. XML uses a plain bool
 * attribute twin guarded by a Specified flag, so an unset flag produces no attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class FastDaylightingParameters : PropertyValueObjectBase
    {
        public FastDaylightingParameters()
        {
        }

        public FastDaylightingParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        public FastDaylightingParameters(bool? enabled)
            : this((PropertyValueDictionary) null)
        {
            Enabled = enabled;
        }


        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? Enabled
        {
            get { return GetValue<bool?>(PropertyType.Enabled); }
            set { UpdateValue(PropertyType.Enabled, value); }
        }

        [XmlAttribute(AttributeName = "Enabled")]
        public bool EnabledForXmlSerializer
        {
            // Throws on an unset flag, so it may only be read when
            // EnabledForXmlSerializerSpecified is true.
            get { return Enabled.Value; }
            set { Enabled = value; }
        }

        [XmlIgnore]
        public bool EnabledForXmlSerializerSpecified
        {
            get { return Enabled.HasValue; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || Enabled.HasValue;
            }
        }

        public override object Clone()
        {
            return new FastDaylightingParameters(Enabled);
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.Enabled
                       };
        }
    }
}
