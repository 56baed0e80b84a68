/*
 * A named space type with an Href, describing a group of areas, the allowed minimum and maximum
 * high-end and low-end trims, and a colour. Every value sits in the base property store under its
 * own PropertyType key. JSON reads the public nullable trims and Color, while XmlSerializer reads
 * separate mirror properties. Each trim mirror has a Specified companion that XmlSerializer checks
 * before reading it, so a trim without a value never reaches the non-nullable getter. The
 * full-argument constructor creates the empty Areas list, and the values constructor creates it
 * only when the values hold no Areas list.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
    using System.Xml.Serialization;

    [XmlType(TypeName = "SpaceType")]
    [DataContract(Name = "SpaceType")]
    public class SpaceTypeDefinition : IdHyperReferenceBase
    {
        public SpaceTypeDefinition()
        {
        }

        public SpaceTypeDefinition(PropertyValueDictionary values)
            : base(values)
        {
            if (Areas == null)
            {
                CreateCollections();
            }
        }

        public SpaceTypeDefinition(string name, string href, int? minAllowableHighEndTrim, int? maxAllowableHighEndTrim, int? minAllowableLowEndTrim, int? maxAllowableLowEndTrim, Color color)
        {
            Name = name;
            Href = href;
            Color = color;
            MinAllowableHighEndTrim = minAllowableHighEndTrim;
            MaxAllowableHighEndTrim = maxAllowableHighEndTrim;
            MinAllowableLowEndTrim = minAllowableLowEndTrim;
            MaxAllowableLowEndTrim = maxAllowableLowEndTrim;

            // Ends by creating the empty Areas list, so a definition built here can have areas
            // added straight away, as Clone does.
            CreateCollections();
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> Areas
        {
            get { return GetValue<List<AreaHyperReference>>(PropertyType.AreaHyperReferences); }
            set { UpdateValue(PropertyType.AreaHyperReferences, value); }
        }

        [XmlIgnore]
        public bool AreasSpecified
        {
            // Reads Count without a null test, so it relies on Areas having been set by
            // CreateCollections or a setter. A false result also stops XmlSerializer from writing
            // the Areas array.
            get { return Areas.Count != 0; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Areas", EmitDefaultValue = false)]
        public List<AreaHyperReference> AreasForJsonSerialization
        {
            // An empty list becomes null here, which with EmitDefaultValue=false leaves Areas out
            // of the JSON.
            get { return AreasSpecified ? Areas : null; }
            set { Areas = value; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public Color Color
        {
            // This is the colour as JSON sees it; XML writes it as the Color element through
            // ColorForJsonSerializer below.
            get { return GetValue<Color>(PropertyType.Color); }
            set { UpdateValue(PropertyType.Color, value); }
        }

        [XmlIgnore]
        public bool ColorSpecified
        {
            // A Color object with no data counts the same as no colour at all.
            get { return this.Color != null && Color.HasData; }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlElement(ElementName = "Color")]
        public Color ColorForJsonSerializer
        {
            // Returning null for an unspecified colour means XmlSerializer writes no Color
            // element.
            get { return ColorSpecified ? this.Color : null; }
            set { this.Color = value; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableHighEndTrim
        {
            get { return GetValue<int?>(PropertyType.MaxAllowableHighEndTrim); }
            set { UpdateValue(PropertyType.MaxAllowableHighEndTrim, value); }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlElement(ElementName = "MaxAllowableHighEndTrim")]
        public int MaxAllowableHighEndTrimForXmlSerializer
        {
            // .Value throws InvalidOperationException when the trim is null. XmlSerializer avoids
            // that by reading MaxAllowableHighEndTrimForXmlSerializerSpecified first and skipping
            // the element when it is false.
            get { return MaxAllowableHighEndTrim.Value; }
            // Deserialising the element stores the int as a non-null value of the nullable
            // property.
            set { MaxAllowableHighEndTrim = value; }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlIgnore]
        public bool MaxAllowableHighEndTrimForXmlSerializerSpecified
        {
            // XmlSerializer links this property to its mirror through the Specified suffix on the
            // mirror's exact name, so renaming either one breaks the link.
            get { return MaxAllowableHighEndTrim.HasValue; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MinAllowableHighEndTrim
        {
            get { return GetValue<int?>(PropertyType.MinAllowableHighEndTrim); }
            set { UpdateValue(PropertyType.MinAllowableHighEndTrim, value); }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlElement(ElementName = "MinAllowableHighEndTrim")]
        public int MinAllowableHighEndTrimForXmlSerializer
        {
            // Same pattern as the high-end maximum: XmlSerializer reads this only when
            // MinAllowableHighEndTrimForXmlSerializerSpecified is true.
            get { return MinAllowableHighEndTrim.Value; }
            set { MinAllowableHighEndTrim = value; }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlIgnore]
        public bool MinAllowableHighEndTrimForXmlSerializerSpecified
        {
            get { return MinAllowableHighEndTrim.HasValue; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxAllowableLowEndTrim
        {
            get { return GetValue<int?>(PropertyType.MaxAllowableLowEndTrim); }
            set { UpdateValue(PropertyType.MaxAllowableLowEndTrim, value); }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlElement(ElementName = "MaxAllowableLowEndTrim")]
        public int MaxAllowableLowEndTrimForXmlSerializer 
        {
            // Read only after MaxAllowableLowEndTrimForXmlSerializerSpecified reports a value.
            get { return MaxAllowableLowEndTrim.Value; }
            set { MaxAllowableLowEndTrim = value; }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlIgnore]
        public bool MaxAllowableLowEndTrimForXmlSerializerSpecified
        {
            get { return MaxAllowableLowEndTrim.HasValue; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MinAllowableLowEndTrim
        {
            get { return GetValue<int?>(PropertyType.MinAllowableLowEndTrim); }
            set { UpdateValue(PropertyType.MinAllowableLowEndTrim, value); }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlElement(ElementName = "MinAllowableLowEndTrim")]
        public int MinAllowableLowEndTrimForXmlSerializer
        {
            // Read only after MinAllowableLowEndTrimForXmlSerializerSpecified reports a value.
            get { return MinAllowableLowEndTrim.Value; }
            set { MinAllowableLowEndTrim = value; }
        }

        /// <summary>
        /// Used when serializing to XML
        /// </summary>
        [XmlIgnore]
        public bool MinAllowableLowEndTrimForXmlSerializerSpecified
        {
            get { return MinAllowableLowEndTrim.HasValue; }
        }

        public override bool HasData
        {
            get
            {
                // Any trim that has a value counts, zero included: MinAllowableLowEndTrim = 0 on
                // its own makes this true. An empty Areas list and a Color without data add
                // nothing.
                return base.HasData ||
                       AreasSpecified ||
                       MinAllowableHighEndTrim.HasValue ||
                       MaxAllowableHighEndTrim.HasValue ||
                       MinAllowableLowEndTrim.HasValue ||
                       MaxAllowableLowEndTrim.HasValue ||
                       ColorSpecified;
            }
        }

        public override object Clone()
        {
            // Name and Href are copied through string Clone, with null kept as null. The trims are
            // int? values and are copied by value, and Color is passed on as it is.
            var spacetypeDefinition = new SpaceTypeDefinition(
                Name == null ? null : (string)Name.Clone(),
                Href == null ? null : (string)Href.Clone(),
                MinAllowableHighEndTrim,
                MaxAllowableHighEndTrim,
                MinAllowableLowEndTrim,
                MaxAllowableLowEndTrim,
                Color);

            // The constructor has already created an empty Areas list, so each area is added to it
            // as its own clone, in the original order.
            Areas.ForEach(areaHyperReference => spacetypeDefinition.Areas.Add((AreaHyperReference)areaHyperReference.Clone()));

            return spacetypeDefinition;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base keys with the area key, the four trim keys and the colour key used
            // by the properties above.
            return base.GetAllowablePropertyTypes()
                       .Concat(new[]
                                   {
                                       PropertyType.AreaHyperReferences,
                                       PropertyType.MinAllowableHighEndTrim,
                                       PropertyType.MaxAllowableHighEndTrim,
                                       PropertyType.MinAllowableLowEndTrim,
                                       PropertyType.MaxAllowableLowEndTrim,
                                       PropertyType.Color
                                   });
        }

        protected override void Initialize()
        {
            base.Initialize();

            // After base initialisation, Areas is set to an empty list so that AreasSpecified and
            // Clone can read it.
            CreateCollections();
        }

        private void CreateCollections()
        {
            Areas = new List<AreaHyperReference>();
        }
    }
}
