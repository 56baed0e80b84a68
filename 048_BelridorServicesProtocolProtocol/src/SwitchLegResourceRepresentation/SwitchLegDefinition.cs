/*
 * Extends a switch leg hyper reference with the leg's settings: gain group, high-end trim limits,
 * lamp life expectancy, fixture, fixture group, colour tuning and parent area, each kept in the
 * base dictionary under its own key. Reference-typed settings are written to XML and JSON only
 * when present and holding data; the nullable ints use a separate plain int with a Specified flag
 * for XML and a nullable member for JSON. HasData, Clone and GetAllowablePropertyTypes each extend
 * the base reference's version with these settings. Clone runs through the full constructor, so
 * the copy is built the same way as a new definition.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.FixtureResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    /// Value Object for use with ICommuniqueBody
    /// </summary>
    [XmlType(TypeName = "SwitchLeg"), DataContract(Name = "SwitchLeg")]
    public class SwitchLegDefinition : SwitchLegHyperReference
    {
        public SwitchLegDefinition() : base() { }
        public SwitchLegDefinition(PropertyValueDictionary values) : base(values) { }
        /// <summary>
        /// Copies the base reference's values through the base constructor, then sets each setting
        /// through its property setter.
        /// </summary>
        public SwitchLegDefinition(SwitchLegHyperReference switchLegHyperReference,
            GainGroupHyperReference gainGroup,
            int? maxAllowableHighEndTrim,
            int? minAllowableHighEndTrim,
            int? lampLifeExpectancy,
            FixtureHyperReference fixture,
            FixtureGroupHyperReference fixtureGroup,
            ColorTuningProperties colorTuningProperties,
            AreaHyperReference parentArea)
            : base(switchLegHyperReference)
        {
            GainGroup = gainGroup;
            MaxAllowableHighEndTrim = maxAllowableHighEndTrim;
            MinAllowableHighEndTrim = minAllowableHighEndTrim;
            LampLifeExpectancy = lampLifeExpectancy;
            Fixture = fixture;
            FixtureGroup = fixtureGroup;
            ColorTuningProperties = colorTuningProperties;
            // The area is always wrapped in a new ParentAreaHyperReference, even when null, so
            // ParentArea is never left null here; ParentAreaSpecified then decides from HasData
            // whether it is written.
            ParentArea = new ParentAreaHyperReference(parentArea);
        }

        [XmlElement]
        public ParentAreaHyperReference ParentArea
        {
            get { return GetValue<ParentAreaHyperReference>(PropertyType.ParentArea); }
            set { UpdateValue(PropertyType.ParentArea, value); }
        }

        [XmlIgnore]
        public bool ParentAreaSpecified
        {
            // An area reference without data counts as unspecified, so no empty ParentArea element
            // is written.
            get { return ParentArea != null && ParentArea.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "ParentArea", EmitDefaultValue = false)]
        public ParentAreaHyperReference ParentAreaForJsonSerialization
        {
            // Returns null when the area is missing or empty, so JSON with EmitDefaultValue=false
            // omits ParentArea.
            get { return ParentAreaSpecified ? ParentArea : null; }
            set { ParentArea = value; }
        }

        [XmlElement]
        public FixtureHyperReference Fixture
        {
            get { return GetValue<FixtureHyperReference>(PropertyType.Fixture); }
            set { UpdateValue(PropertyType.Fixture, value); }
        }

        [XmlIgnore]
        public bool FixtureSpecified
        {
            // Requires a fixture with data, so an empty fixture reference is not written to XML.
            get { return Fixture != null && Fixture.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Fixture", EmitDefaultValue = false)]
        public FixtureHyperReference FixtureForJsonSerializer
        {
            // Null for a missing or empty fixture, which keeps Fixture out of JSON.
            get { return FixtureSpecified ? Fixture : null; }
            set { Fixture = value; }
        }

        [XmlElement]
        public FixtureGroupHyperReference FixtureGroup
        {
            get { return GetValue<FixtureGroupHyperReference>(PropertyType.FixtureGroup); }
            set { UpdateValue(PropertyType.FixtureGroup, value); }
        }

        [XmlIgnore]
        public bool FixtureGroupSpecified
        {
            // Skips a fixture group that is missing or has no data when writing XML.
            get { return FixtureGroup != null && FixtureGroup.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "FixtureGroup", EmitDefaultValue=false)]
        public FixtureGroupHyperReference FixtureGroupForJsonSerializer
        {
            // Gives null to JSON under the same rule, so EmitDefaultValue=false drops the member.
            get { return FixtureGroupSpecified ? FixtureGroup : null; }
            set { FixtureGroup = value; }
        }

        [XmlElement]
        public GainGroupHyperReference GainGroup
        {
            get { return GetValue<GainGroupHyperReference>(PropertyType.GainGroupHyperReference); }
            set { UpdateValue(PropertyType.GainGroupHyperReference, value); }
        }

        [XmlIgnore]
        public bool GainGroupSpecified
        {
            // A gain group reference without data is treated like a missing one.
            get { return GainGroup != null && GainGroup.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "GainGroup", EmitDefaultValue = false)]
        public GainGroupHyperReference GainGroupForJsonSerializer
        {
            // Null whenever GainGroupSpecified is false, so the JSON output has no GainGroup
            // member.
            get { return GainGroupSpecified ? GainGroup : null; }
            set { GainGroup = value; }
        }
      
        /// <summary>
        /// JSON reads and writes this nullable value; XML ignores it in favour of
        /// LampLifeExpectancyForXmlSerializer.
        /// </summary>
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? LampLifeExpectancy
        {
            get { return GetValue<int?>(PropertyType.LampLifeExpectancy); }
            set { UpdateValue(PropertyType.LampLifeExpectancy, value); }
        }

        [XmlElement(ElementName = "LampLifeExpectancy")]
        public int LampLifeExpectancyForXmlSerializer
        {
            // Value would throw on a null LampLifeExpectancy, but XML skips this getter when the
            // Specified flag below is false. Example: 10000 writes a LampLifeExpectancy element,
            // while null writes none.
            get { return LampLifeExpectancy.Value; }
            set { LampLifeExpectancy = value; }
        }

        [XmlIgnore]
        public bool LampLifeExpectancyForXmlSerializerSpecified
        {
            // Has no setter; after reading XML it becomes true because the int setter assigned the
            // value.
            get { return LampLifeExpectancy.HasValue; }
        }
      
        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableHighEndTrim
        {
            get { return GetValue<int?>(PropertyType.MaxAllowableHighEndTrim); }
            set { UpdateValue(PropertyType.MaxAllowableHighEndTrim, value); }
        }

        [XmlElement(ElementName = "MaxAllowableHighEndTrim")]
        public int MaxAllowableHighEndTrimForXmlSerializer
        {
            // Read only when MaxAllowableHighEndTrimForXmlSerializerSpecified is true, so Value is
            // not taken from a null trim.
            get { return MaxAllowableHighEndTrim.Value; }
            set { MaxAllowableHighEndTrim = value; }
        }

        [XmlIgnore]
        public bool MaxAllowableHighEndTrimForXmlSerializerSpecified
        {
            get { return MaxAllowableHighEndTrim.HasValue; }
        }

        [XmlIgnore, DataMember(EmitDefaultValue = false)]
        public int? MinAllowableHighEndTrim
        {
            get { return GetValue<int?>(PropertyType.MinAllowableHighEndTrim); }
            set { UpdateValue(PropertyType.MinAllowableHighEndTrim, value); }
        }

        [XmlElement(ElementName = "MinAllowableHighEndTrim")]
        public int MinAllowableHighEndTrimForXmlSerializer
        {
            // Same guard as the maximum trim: XML reads this only when MinAllowableHighEndTrim has
            // a value.
            get { return MinAllowableHighEndTrim.Value; }
            set { MinAllowableHighEndTrim = value; }
        }

        [XmlIgnore]
        public bool MinAllowableHighEndTrimForXmlSerializerSpecified
        {
            get { return MinAllowableHighEndTrim.HasValue; }
        }

        [XmlElement]
        public ColorTuningProperties ColorTuningProperties
        {
            get { return GetValue<ColorTuningProperties>(PropertyType.ColorTuningProperties); }
            set { UpdateValue(PropertyType.ColorTuningProperties, value); }
        }

        [XmlIgnore]
        public bool ColorTuningProperitesSpecified
        {
            // Requires colour tuning properties with data; an empty instance is not written to
            // XML.
            get { return ColorTuningProperties != null && ColorTuningProperties.HasData; }
        }

        [XmlIgnore]
        public bool ColorTuningPropertiesSpecified
        {
            // Name the XML serializer matches to ColorTuningProperties; same rule as above.
            get { return ColorTuningProperitesSpecified; }
        }

        [XmlIgnore]
        [DataMember(Name = "ColorTuningProperties", EmitDefaultValue = false)]
        public ColorTuningProperties ColorTuningPropertiesForJsonSerialization
        {
            // Yields null unless colour tuning is present with data, so JSON omits
            // ColorTuningProperties.
            get { return ColorTuningProperitesSpecified ? ColorTuningProperties : null; }
            set { ColorTuningProperties = value; }
        }

        public override bool HasData
        {
            get 
            {
                // True if the base reference has data or any setting is present; nullable ints
                // count once set, even to 0, while references count only when they report data.
                return 
                    base.HasData || 
                    GainGroupSpecified || 
                    MaxAllowableHighEndTrim.HasValue || 
                    MinAllowableHighEndTrim.HasValue ||
                    LampLifeExpectancy.HasValue ||
                    FixtureSpecified ||
                    FixtureGroupSpecified ||
                    ColorTuningProperitesSpecified || 
                    ParentAreaSpecified;
            }
        }

        public override object Clone()
        {
            // Gain group, fixture and fixture group are cloned whenever they are non-null. Colour
            // tuning and parent area are cloned only when they report data, so empty ones become
            // null in the copy. The cloned area is passed as an AreaHyperReference, and the
            // constructor wraps it in a new ParentAreaHyperReference.
            return new SwitchLegDefinition(
                (SwitchLegHyperReference)base.Clone(),
                GainGroup == null ? null : (GainGroupHyperReference)GainGroup.Clone(),
                MaxAllowableHighEndTrim,
                MinAllowableHighEndTrim,
                LampLifeExpectancy,
                Fixture == null ? null : (FixtureHyperReference)Fixture.Clone(),
                FixtureGroup == null ? null : (FixtureGroupHyperReference)FixtureGroup.Clone(),
                ColorTuningProperitesSpecified ? (ColorTuningProperties)ColorTuningProperties.Clone() : null,
                ParentAreaSpecified ? (AreaHyperReference)ParentArea.Clone() : null);
        }
        
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this class's eight keys to the base reference's keys, so every key the
            // properties above use is included along with the inherited ones.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] 
            { 
                PropertyType.GainGroupHyperReference,
                PropertyType.LampLifeExpectancy, 
                PropertyType.MaxAllowableHighEndTrim,
                PropertyType.MinAllowableHighEndTrim, 
                PropertyType.Fixture,
                PropertyType.FixtureGroup,
                PropertyType.ColorTuningProperties,
                PropertyType.ParentArea
            });
        }
    }
}
