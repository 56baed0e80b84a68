/*
 * Describes load-shedding settings for one area: its own and parent area references plus four
 * optional numeric or boolean limits, all kept in the base property-value store. Each nullable
 * value has two faces. The nullable property carries the JSON member and is hidden from XML. A
 * non-nullable twin carries the XML element, and a matching Specified flag tells XmlSerializer to
 * skip that element when the value is null. String references are emitted only when non-empty.
 * HasData, Clone and the allowed-type list all cover the same properties, so a new property
 * belongs in each of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.LoadSheddingResourceRepresentation
{
    [XmlType(TypeName = "AreaLoadShedding")]
    [DataContract(Name = ("AreaLoadShedding"))]
    public class AreaLoadSheddingDefinition : IdHyperReferenceBase
    {
        public AreaLoadSheddingDefinition()
        {
        }

        public AreaLoadSheddingDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Does not chain to the dictionary constructor. Each value is set one by one through its
        /// property setter, so every one goes through UpdateValue.
        /// </summary>
        public AreaLoadSheddingDefinition(string name,
            string href,
            string areaHref,
            string parentAreaHref,
            bool? loadSheddingAllowed,
            int? loadSheddingGoal,
            int? instantaneousMaxPower,
            int? maxDimmableLoad)
        {
            Name = name;
            Href = href;
            AreaHref = areaHref;
            ParentAreaHref = parentAreaHref;
            LoadSheddingAllowed = loadSheddingAllowed;
            LoadSheddingGoal = loadSheddingGoal;
            InstantaneousMaxPower = instantaneousMaxPower;
            MaxDimmableLoad = maxDimmableLoad;
        }

        [XmlElement]
        public string AreaHref
        {
            get
            {
                return GetValue<string>(PropertyType.AreaHref);
            }
            set
            {
                UpdateValue(PropertyType.AreaHref, value);
            }
        }

        /// <summary>
        /// Null and empty both count as absent, so an empty reference is left out of XML and,
        /// through the JSON property below, out of JSON too.
        /// </summary>
        [XmlIgnore]
        public bool AreaHrefSpecified
        {
            get
            {
                return
                string.IsNullOrEmpty(AreaHref) == false;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "AreaHref", EmitDefaultValue = false)]
        public string AreaHrefForJsonSerializer
        {
            get
            {
                return AreaHrefSpecified ? AreaHref : null;
            }
            set
            {
                AreaHref = value;
            }
        }

        /// <summary>
        /// This is the JSON face of the value: EmitDefaultValue = false drops it when null, and
        /// XmlIgnore leaves XML to the non-nullable twin below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? InstantaneousMaxPower
        {
            get
            {
                return GetValue<int?>(PropertyType.InstantaneousMaxPower);
            }
            set
            {
                UpdateValue(PropertyType.InstantaneousMaxPower, value);
            }
        }

        /// <summary>
        /// Reading Value throws when the nullable is null. XmlSerializer checks the Specified flag
        /// below before reading, which avoids that. Setting this from XML always stores a value.
        /// </summary>
        [XmlElement(ElementName = "InstantaneousMaxPower")]
        public int InstantaneousMaxPowerForXmlSerializer
        {
            get
            {
                return InstantaneousMaxPower.Value;
            }
            set
            {
                InstantaneousMaxPower = value;
            }
        }

        /// <summary>
        /// Its name is the twin's name plus Specified, which is how XmlSerializer links the two.
        /// </summary>
        [XmlIgnore]
        public bool InstantaneousMaxPowerForXmlSerializerSpecified
        {
            get
            {
                return
                InstantaneousMaxPower.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? LoadSheddingAllowed
        {
            get
            {
                return GetValue<bool?>(PropertyType.LoadSheddingAllowed);
            }
            set
            {
                UpdateValue(PropertyType.LoadSheddingAllowed, value);
            }
        }

        /// <summary>
        /// Follows the same pattern as InstantaneousMaxPower. A stored false is still written,
        /// since only null suppresses the element.
        /// </summary>
        [XmlElement(ElementName = "LoadSheddingAllowed")]
        public bool LoadSheddingAllowedForXmlSerializer
        {
            get
            {
                return LoadSheddingAllowed.Value;
            }
            set
            {
                LoadSheddingAllowed = value;
            }
        }

        [XmlIgnore]
        public bool LoadSheddingAllowedForXmlSerializerSpecified
        {
            get
            {
                return
                LoadSheddingAllowed.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LoadSheddingGoal
        {
            get
            {
                return GetValue<int?>(PropertyType.LoadSheddingGoal);
            }
            set
            {
                UpdateValue(PropertyType.LoadSheddingGoal, value);
            }
        }

        /// <summary>
        /// Follows the same pattern. A goal of 0 is written, because only a missing value
        /// suppresses the element.
        /// </summary>
        [XmlElement(ElementName = "LoadSheddingGoal")]
        public int LoadSheddingGoalForXmlSerializer
        {
            get
            {
                return LoadSheddingGoal.Value;
            }
            set
            {
                LoadSheddingGoal = value;
            }
        }

        [XmlIgnore]
        public bool LoadSheddingGoalForXmlSerializerSpecified
        {
            get
            {
                return
                LoadSheddingGoal.HasValue;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? MaxDimmableLoad
        {
            get
            {
                return GetValue<int?>(PropertyType.MaxDimmableLoad);
            }
            set
            {
                UpdateValue(PropertyType.MaxDimmableLoad, value);
            }
        }

        /// <summary>
        /// The same twin pattern applies to the maximum dimmable load, with
        /// MaxDimmableLoadForXmlSerializerSpecified guarding the read of Value.
        /// </summary>
        [XmlElement(ElementName = "MaxDimmableLoad")]
        public int MaxDimmableLoadForXmlSerializer
        {
            get
            {
                return MaxDimmableLoad.Value;
            }
            set
            {
                MaxDimmableLoad = value;
            }
        }

        [XmlIgnore]
        public bool MaxDimmableLoadForXmlSerializerSpecified
        {
            get
            {
                return
                MaxDimmableLoad.HasValue;
            }
        }

        [XmlElement]
        public string ParentAreaHref
        {
            get
            {
                return GetValue<string>(PropertyType.ParentAreaHref);
            }
            set
            {
                UpdateValue(PropertyType.ParentAreaHref, value);
            }
        }

        /// <summary>
        /// Applies the same empty-means-absent rule as AreaHref.
        /// </summary>
        [XmlIgnore]
        public bool ParentAreaHrefSpecified
        {
            get
            {
                return
                string.IsNullOrEmpty(ParentAreaHref) == false;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ParentAreaHref", EmitDefaultValue = false)]
        public string ParentAreaHrefForJsonSerializer
        {
            get
            {
                return ParentAreaHrefSpecified ? ParentAreaHref : null;
            }
            set
            {
                ParentAreaHref = value;
            }
        }

        /// <summary>
        /// Tests HasValue directly for the nullable values, so zero and false still count as data.
        /// The string references count only when non-empty.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return
                base.HasData ||
                AreaHrefSpecified ||
                InstantaneousMaxPower.HasValue ||
                LoadSheddingAllowed.HasValue ||
                LoadSheddingGoal.HasValue ||
                MaxDimmableLoad.HasValue ||
                ParentAreaHrefSpecified;
            }
        }

        /// <summary>
        /// Nullable value types are copied by value, and Name is passed without a Clone call. The
        /// three references are cloned only when non-null.
        /// </summary>
        public override object Clone()
        {
            return new AreaLoadSheddingDefinition(Name, 
                Href == null ? null : (string)Href.Clone(),
                AreaHref == null ? null : (string) AreaHref.Clone(),
                ParentAreaHref == null ? null : (string)ParentAreaHref.Clone(),
                LoadSheddingAllowed,
                LoadSheddingGoal,
                InstantaneousMaxPower,
                MaxDimmableLoad);
        }

        /// <summary>
        /// Names Href and Name directly instead of appending to the base list. The set matches the
        /// eight properties the full constructor assigns.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.AreaHref,
                    PropertyType.Href,
                    PropertyType.InstantaneousMaxPower,
                    PropertyType.LoadSheddingAllowed,
                    PropertyType.LoadSheddingGoal,
                    PropertyType.MaxDimmableLoad,
                    PropertyType.ParentAreaHref,
                    PropertyType.Name
                };
        }
    }
}
