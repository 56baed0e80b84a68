/*
 * Pairs a link to one shade group with that group's list of bright-threshold history entries. Both
 * are held through the base class's keyed GetValue and UpdateValue calls under PropertyType keys.
 * Each piece has two faces. The plain property is what XmlSerializer writes, guarded by a matching
 * Specified flag. The ForJson twin is what DataContractSerializer writes; it returns null whenever
 * the flag is false, so EmitDefaultValue=false drops it. HasData joins both flags with the base
 * check, and Clone rebuilds the object as a deep copy of the link and of each entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Contains historical values for the Bright Threshold Property for a ShadeGroup.
    /// Contains a Hyperlink to the ShadeGroup resource for which the values are provided for.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ShadeGroupBrightThresholdHistoricalValues : PropertyValueObjectBase
    {
        /// <summary>
        /// Parameterless constructor for Serializer.
        /// </summary>
        public ShadeGroupBrightThresholdHistoricalValues() { }

        /// <summary>
        /// Constructor for Deserializer.
        /// </summary>
        /// <param name="values">Collection of Property Values for this representation.</param>
        public ShadeGroupBrightThresholdHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after base(values) has taken in the dictionary and writes a new empty list
            // under the history key. Because it comes last, this write follows anything
            // base(values) stored under that key.
            CreateCollections();
        }

        /// <summary>
        /// Constructor to initialize from primitive properties.
        /// </summary>
        /// <param name="id">Value for property Id.</param>
        /// <param name="name">Value for property Name.</param>
        /// <param name="href">Value for property Href.</param>
        /// <param name="sortOrder">Value for property SortOrder.</param>
        /// <param name="isAffectedByHyperion">Value for property IsAffectedByHyperion.</param>
        public ShadeGroupBrightThresholdHistoricalValues(int? id, string name, string href,
            int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {

        }

        /// <summary>
        /// Constructor to initialize from resource.
        /// </summary>
        /// <param name="shadeGroup">The shadegroup resource for which bright threshold values are requested.</param>
        public ShadeGroupBrightThresholdHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Stores the link as given, null included. Unlike the dictionary constructor, this
            // path doesn't call CreateCollections, and it is the constructor Clone uses.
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
                // Returns whatever is stored under ShadeGroupHyperReference, which may be null.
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
                // A link that exists but reports no data counts as absent, so XmlSerializer writes
                // no ShadeGroup element for it.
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
                // Returning null here lets EmitDefaultValue=false leave ShadeGroup out of JSON in
                // the same cases the XML side leaves it out. ShadeGroup itself has no DataMember,
                // so this is its only JSON route.
                return ShadeGroupSpecified ? ShadeGroup : null;
            }
            set
            {
                // JSON input goes straight into the same stored link that ShadeGroup reads, with
                // no Specified check on the way in.
                ShadeGroup = value;
            }
        }
        
        /// <summary>
        /// Contains the values of Bright Threshold property histories for a ShadeGroup.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroupBrightThreshold")]
        public List<HistoricalValue> ShadeGroupBrightThresholds
        {
            get
            {
                // Stored under ShadeGroupBrightThreshold; XmlArray wraps the entries in a
                // ShadeGroupBrightThresholds element, and XmlArrayItem names each child
                // ShadeGroupBrightThreshold.
                return GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupBrightThreshold);
            }
            set
            {
                UpdateValue(PropertyType.ShadeGroupBrightThreshold, value);
            }
        }

        /// <summary>
        /// Used by Xml Serializer.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupBrightThresholdsSpecified
        {
            // Null and empty are treated alike. A list of zero entries writes no wrapper element
            // at all, while a list of one entry writes the wrapper with one child.
            get
            {
                //Return true if property is specified, else return false
                return ShadeGroupBrightThresholds != null && ShadeGroupBrightThresholds.Count != 0;
            }
        }

        /// <summary>
        /// Used by JSON Serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupBrightThresholds", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupBrightThresholdsForJsonSerialization
        {
            get
            {
                // Mirrors the XML flag, so an empty list reaches the JSON serializer as null and
                // is omitted.
                return ShadeGroupBrightThresholdsSpecified ? ShadeGroupBrightThresholds : null;
            }
            set
            {
                // Deserialized JSON lands in the same stored list the XML property uses.
                ShadeGroupBrightThresholds = value;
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
                // Example: a link with no data plus an empty list gives false unless base.HasData
                // is true, while a single history entry is enough to make it true.
                return base.HasData ||
                    ShadeGroupSpecified ||
                    ShadeGroupBrightThresholdsSpecified;
            }
        }

        /// <summary>
        /// Return a clone of this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The link is cloned rather than shared, and a null link stays null.
            ShadeGroupBrightThresholdHistoricalValues returnVal = new ShadeGroupBrightThresholdHistoricalValues(ShadeGroup == null ? null : (ShadeGroupHyperReference)ShadeGroup.Clone());

            // When the source list is null, nothing is assigned here, so the copy keeps whatever
            // list its constructor left.
            if (ShadeGroupBrightThresholds != null)
            {
                returnVal.ShadeGroupBrightThresholds = new List<HistoricalValue>();
                // The copy's list receives each entry's own Clone result in the original order,
                // not the original instances.
                ShadeGroupBrightThresholds.ForEach(historicalValue =>
                    returnVal.ShadeGroupBrightThresholds.Add((HistoricalValue)historicalValue.Clone()));
            }

            return returnVal;
        }

        /// <summary>
        /// This method overrides base class's corresponding method.It should return a list of AllowablePropertyValues.
        /// </summary>
        /// <returns>IEnumerable property values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Keep this in step with the keys the properties above read and write: the link key
            // and the history key.
            return new[] { PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupBrightThreshold};
        }

        /// <summary>
        /// Base setup runs first, and the empty history list is created after it, so the list is
        /// set after anything base.Initialize stores.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        /// <summary>
        /// Shared by the dictionary constructor and Initialize. It always assigns a brand-new list,
        /// so any entries held before are no longer reachable through the property.
        /// </summary>
        private void CreateCollections()
        {
            //Initialize Collection
            ShadeGroupBrightThresholds = new List<HistoricalValue>();
        }        
    }
}
