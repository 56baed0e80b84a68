/*
 * Carries a fixture type, stored as a LampType, and optional identify parameters for an area
 * command. Both live in the base property dictionary. The fixture type is written as its
 * integration string in both XML and JSON. IdentifyParameters is an XML element and reaches JSON
 * through a separate property that yields null unless the nested object has data, so empty objects
 * are left out of both outputs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class FixtureTypeParameters : PropertyValueObjectBase
    {
        public FixtureTypeParameters()
        {
        }

        public FixtureTypeParameters(PropertyValueDictionary values)
            : base(values)
        {
        }
        
        public FixtureTypeParameters(IdentifyParameters identifyParameters, LampType? fixtureType) : this(null)
        {
            IdentifyParameters = identifyParameters;
            FixtureType = fixtureType;
        }

        [XmlElement]
        public IdentifyParameters IdentifyParameters
        {
            get { return GetValue<IdentifyParameters>(PropertyType.IdentifyParameters); }
            set { UpdateValue(PropertyType.IdentifyParameters, value); }
        }

        [XmlIgnore]
        public bool IdentifyParametersSpecified
        {
            get
            {
                // A present but empty IdentifyParameters counts as unspecified, so XmlSerializer
                // omits the element and HasData ignores it.
                return IdentifyParameters != null && IdentifyParameters.HasData;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "IdentifyParameters", EmitDefaultValue = false)]
        public IdentifyParameters IdentifyParametersForJsonSerializer
        {
            get
            {
                // Returning null lets EmitDefaultValue = false drop the member from JSON.
                return IdentifyParametersSpecified ? IdentifyParameters : null;
            }
            set
            {
                IdentifyParameters = value;
            }
        }

        [XmlIgnore]
        public LampType? FixtureType
        {
            get { return GetValue<LampType?>(PropertyType.LampType); }
            set { UpdateValue(PropertyType.LampType, value); }
        }

        [XmlIgnore]
        public bool FixtureTypeSpecified
        {
            get { return FixtureType != null; }
        }

        [XmlAttribute(AttributeName = "FixtureType")]
        [DataMember(Name = "FixtureType", EmitDefaultValue = false)]
        public string FixtureTypeForSerialization
        {
            get { return FixtureType.HasValue ? FixtureType.Value.ToIntegrationString() : null; }
            // Null or empty text clears the fixture type. Other text is parsed as a LampType
            // integration string.
            set { if (string.IsNullOrEmpty(value)) FixtureType = null; else FixtureType = EnumExtensions.ParseIntegrationString<LampType>(value); }
        }

        public override bool HasData
        {
            get { return base.HasData || IdentifyParametersSpecified || FixtureTypeSpecified; }
        }

        public override object Clone()
        {
            // Unlike the Specified test, the copy clones any non-null IdentifyParameters, even one
            // without data. The enum is copied by value.
            return new FixtureTypeParameters(IdentifyParameters != null ? (IdentifyParameters) IdentifyParameters.Clone() : null, FixtureType);
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.IdentifyParameters, PropertyType.LampType
                };
        }
    }
}
