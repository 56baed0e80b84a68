/*
 * Carries the dark-threshold history of one shade group together with a link back to that group.
 * Both values are read and written through the base class's GetValue and UpdateValue under
 * PropertyType keys. XML output uses the plain properties with their Specified flags. JSON output
 * uses ForJson twins that give null when the matching flag is false, so EmitDefaultValue=false
 * leaves them out. HasData reports whether either part, or the base, holds anything, and Clone
 * makes a deep copy of the link and the entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Contains historical values for the Dark Threshold Property for a ShadeGroup.
    /// Contains a Hyperlink to the ShadeGroup resource for which the values are provided for.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ShadeGroupDarkThresholdHistoricalValues : PropertyValueObjectBase
    {
        /// <summary>
        /// Parameterless constructor for Serializer.
        /// </summary>
        public ShadeGroupDarkThresholdHistoricalValues() { }

        /// <summary>
        /// Constructor for Deserializer.
        /// </summary>
        /// <param name="values">Collection of Property Values for this representation.</param>
        public ShadeGroupDarkThresholdHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Writes a new empty list under ShadeGroupDarkThreshold once base(values) is done, but
            // only when the given values hold no list for that key.
            if (ShadeGroupDarkThresholds == null)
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
        public ShadeGroupDarkThresholdHistoricalValues(int? id, string name, string href,
            int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {

        }

        /// <summary>
        /// Constructor to initialize from resource.
        /// </summary>
        /// <param name="shadeGroup">The ShadeGroup resource for which Dark Threshold values are requested.</param>
        public ShadeGroupDarkThresholdHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Keeps the given link, even null, and does not call CreateCollections; Clone and the
            // five-value constructor both arrive here.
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
                // Returns the stored link or null.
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
                // A present link without data is reported as unspecified, so no XML ShadeGroup
                // element is produced for it.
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
                // Same rule as the XML flag: an unspecified link becomes null and is dropped from
                // JSON. The plain ShadeGroup property carries no DataMember, so this is the JSON
                // path.
                return ShadeGroupSpecified ? ShadeGroup : null;
            }
            set
            {
                // JSON input is written to the shared link store with no checks.
                ShadeGroup = value;
            }
        }
        
        /// <summary>
        /// Contains the values of Dark Threshold property histories for a ShadeGroup.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroupDarkThreshold")]
        public List<HistoricalValue> ShadeGroupDarkThresholds
        {
            get
            {
                // Stored under ShadeGroupDarkThreshold; XML writes a ShadeGroupDarkThresholds
                // wrapper holding one ShadeGroupDarkThreshold element per entry.
                return GetValue<List<HistoricalValue>>(PropertyType.ShadeGroupDarkThreshold);
            }
            set
            {
                UpdateValue(PropertyType.ShadeGroupDarkThreshold, value);
            }
        }

        /// <summary>
        /// Used by Xml Serializer.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupDarkThresholdsSpecified
        {
            // False for null and for zero entries alike, so an empty history adds nothing to the
            // XML.
            get
            {
                //Return true if property is specified, else return false
                return ShadeGroupDarkThresholds != null && ShadeGroupDarkThresholds.Count != 0;
            }
        }

        /// <summary>
        /// Used by JSON Serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupDarkThresholds", EmitDefaultValue = false)]
        public List<HistoricalValue> ShadeGroupDarkThresholdsForJsonSerialization
        {
            get
            {
                // Keeps JSON in line with XML: no entries means null, and null is omitted.
                return ShadeGroupDarkThresholdsSpecified ? ShadeGroupDarkThresholds : null;
            }
            set
            {
                // The deserialized list is stored as is, shared with ShadeGroupDarkThresholds.
                ShadeGroupDarkThresholds = value;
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
                // Example: a single dark-threshold entry with no link still gives true; no link
                // data and no entries give only what base.HasData gives.
                return base.HasData ||
                    ShadeGroupSpecified ||
                    ShadeGroupDarkThresholdsSpecified;
            }
        }

        /// <summary>
        /// Return a clone of this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The link is copied with its own Clone, and null stays null.
            ShadeGroupDarkThresholdHistoricalValues returnVal = new ShadeGroupDarkThresholdHistoricalValues(ShadeGroup == null ? null : (ShadeGroupHyperReference)ShadeGroup.Clone());

            // If the source holds no list, the copy's list is left as its constructor made it.
            if (ShadeGroupDarkThresholds != null)
            {
                returnVal.ShadeGroupDarkThresholds = new List<HistoricalValue>();
                // Each HistoricalValue is cloned into the new list in the same order, so no entry
                // instance is shared.
                ShadeGroupDarkThresholds.ForEach(historicalValue =>
                    returnVal.ShadeGroupDarkThresholds.Add((HistoricalValue)historicalValue.Clone()));
            }

            return returnVal;
        }

        /// <summary>
        /// This method overrides base class's corresponding method.It should return a list of AllowablePropertyValues.
        /// </summary>
        /// <returns>IEnumerable property values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Matches the two keys used by ShadeGroup and ShadeGroupDarkThresholds; keep it in
            // step if those keys change.
            return new[] { PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupDarkThreshold};
        }

        /// <summary>
        /// Base initialization comes first, then the empty list is created.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }

        /// <summary>
        /// Used by the dictionary constructor and Initialize; each call replaces the list with a
        /// new empty one.
        /// </summary>
        private void CreateCollections()
        {
            //Initialize Collection
            ShadeGroupDarkThresholds = new List<HistoricalValue>();
        }        
    }
}
