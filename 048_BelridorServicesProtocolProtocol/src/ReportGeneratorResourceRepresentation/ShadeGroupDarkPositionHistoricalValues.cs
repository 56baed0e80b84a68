/*
 * Holds one shade group's dark-position history next to a link to that group, both kept in the
 * base class's keyed store. XmlSerializer writes the ShadeGroup and ShadeGroupDarkPositions
 * properties, skipping each one whose Specified flag is false. DataContractSerializer writes only
 * the ForJson twins, which turn an unspecified value into null so it is left out. Null and empty
 * are handled alike for both the link and the list. Clone copies the link and every entry instead
 * of sharing them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Contains historical values for the Dark Position Property for a ShadeGroup.
    /// Contains a Hyperlink to the ShadeGroup resource for which the values are provided for.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ShadeGroupDarkPositionHistoricalValues : PropertyValueObjectBase
    {
        /// <summary>
        /// Parameterless constructor for Serializer.
        /// </summary>
        public ShadeGroupDarkPositionHistoricalValues() { }

        /// <summary>
        /// Constructor for Deserializer.
        /// </summary>
        /// <param name="values">Collection of Property Values for this representation.</param>
        public ShadeGroupDarkPositionHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Follows base(values); a new empty list is written under ShadeGroupDarkPosition only
            // when no list was loaded.
            if (ShadeGroupDarkPositions == null)
            {
                CreateCollections();
            }
        }

        /// <summary>
        /// Constructor to initialize from primitive properties.
        /// </summary>
        /// <param name="id">Value for property Id.</param>
        /// <param name="name">Value for property Name.</param>
        /// <param name="href">Value for property Href.</param>
        /// <param name="sortOrder">Value for property SortOrder.</param>
        /// <param name="isAffectedByHyperion">Value for property IsAffectedByHyperion.</param>
        public ShadeGroupDarkPositionHistoricalValues(int? id, string name, string href,
            int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {

        }

        /// <summary>
        /// Constructor to initialize from resource.
        /// </summary>
        /// <param name="shadeGroup">The shadegroup resource for which dark position values are requested.</param>
        public ShadeGroupDarkPositionHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Only the link is set here; CreateCollections is not called on this path, which both
            // the five-value constructor and Clone go through.
            ShadeGroup = shadeGroup;
        }

        /// <summary>
        /// Hyperlink to the ShadeGroup resource for which the values are provided.
        /// </summary>
        [XmlElement]
        public ShadeGroupHyperReference ShadeGroup
        {
            get
            {
                // May return null when no link was stored.
                return GetValue<ShadeGroupHyperReference>(PropertyType.ShadeGroupHyperReference);
            }
            set
            {
                UpdateValue(PropertyType.ShadeGroupHyperReference, value);
            }
        }
    
        /// <summary>
        /// Used by Xml Serializer.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupSpecified
        {
            get
            {
                // A non-null link with no data of its own is still treated as missing for XML
                // output.
                return ShadeGroup != null && ShadeGroup.HasData;
            }
        }

        /// <summary>
        /// Used by JSON Serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroup", EmitDefaultValue=false)]
        public ShadeGroupHyperReference ShadeGroupForJsonSerializer
        {
            get
            {
                // Nulling an unspecified link is what makes EmitDefaultValue=false omit it.
                // ShadeGroup has no DataMember, so JSON sees the link only through this property.
                return ShadeGroupSpecified ? ShadeGroup : null;
            }
            set
            {
                // Writes into the same stored link ShadeGroup uses, so both properties always
                // agree.
                ShadeGroup = value;
            }
        }
        
        /// <summary>
        /// Contains the values of Dark Position property histories for a ShadeGroup.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroupDarkPosition")]
        public List<HistoricalValue> ShadeGroupDarkPositions
        {
            get
            {
                // Stored under ShadeGroupDarkPosition; in XML the entries sit inside a
                // ShadeGroupDarkPositions wrapper, one ShadeGroupDarkPosition element each.
                return GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupDarkPosition);
            }
            set
            {
                UpdateValue(PropertyType.ShadeGroupDarkPosition, value);
            }
        }

        /// <summary>
        /// Used by Xml Serializer.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupDarkPositionsSpecified
        {
            // Example: three entries give true and an XML wrapper with three children, while zero
            // entries or a null list give false and no wrapper.
            get
            {
                //Return true if property is specified, else return false
                return ShadeGroupDarkPositions != null && ShadeGroupDarkPositions.Count != 0;
            }
        }

        /// <summary>
        /// Used by JSON Serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupDarkPositions", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupDarkPositionsForJsonSerialization
        {
            get
            {
                // An empty list is handed to JSON as null so it disappears rather than showing as
                // an empty array.
                return ShadeGroupDarkPositionsSpecified ? ShadeGroupDarkPositions : null;
            }
            set
            {
                // No copy is made; the deserialized list itself becomes the stored list.
                ShadeGroupDarkPositions = value;
            }
        }

        /// <summary>
        /// Returns a boolean value, whether this object contains any data.
        /// This is used by Serializer to decide whether to generate any output or not
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Any one of the three checks is enough; an object whose link has no data and
                // whose list is empty only reports data if base.HasData does.
                return base.HasData ||
                    ShadeGroupSpecified ||
                    ShadeGroupDarkPositionsSpecified;
            }
        }

        /// <summary>
        /// Return a clone of this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // A null link passes through as null; otherwise the copy gets its own clone of the
            // link.
            ShadeGroupDarkPositionHistoricalValues returnVal = new ShadeGroupDarkPositionHistoricalValues(ShadeGroup == null ? null : (ShadeGroupHyperReference)ShadeGroup.Clone());

            // A null source list leaves the copy's list as its constructor set it.
            if (ShadeGroupDarkPositions != null)
            {
                returnVal.ShadeGroupDarkPositions = new List<HistoricalValue>();
                // Entries are cloned one by one in order, so the two lists share no
                // HistoricalValue instances.
                ShadeGroupDarkPositions.ForEach(historicalValue =>
                    returnVal.ShadeGroupDarkPositions.Add((HistoricalValue)historicalValue.Clone()));
            }

            return returnVal;
        }

        /// <summary>
        /// This method overrides base class's corresponding method.It should return a list of AllowablePropertyValues.
        /// </summary>
        /// <returns>IEnumerable property values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The two keys used by the properties above; a property stored under a different key
            // would not be among them.
            return new[] { PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupDarkPosition};
        }

        /// <summary>
        /// The base setup runs before the history list is created, so this list is written after
        /// base.Initialize.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        /// <summary>
        /// Called from both the dictionary constructor and Initialize, and always replaces the list
        /// with a fresh one.
        /// </summary>
        private void CreateCollections()
        {
            //Initialize Collection
            ShadeGroupDarkPositions = new List<HistoricalValue>();
        }        
    }
}
