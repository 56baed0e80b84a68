/*
 * Groups one shade group's Hyperion mode change events under a link to that group. Each event is a
 * ShadeGroupHyperionModeHistoricalValue, and both the link and the event list live in the base
 * class's keyed store. XmlSerializer writes ShadeGroup and ShadeGroupHyperionModes, each gated by
 * a Specified flag. DataContractSerializer writes the ForJson twins, which return null when the
 * flag is false so the value is left out. Clone copies the link and rebuilds every event through
 * that event's own Clone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    /// <summary>
    /// Contains historical values for the Hyperion Mode Property for a ShadeGroup.
    /// Contains a Hyperlink to the ShadeGroup resource for which the values are provided for.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ShadeGroupHyperionModeHistoricalValues : PropertyValueObjectBase
    {
        /// <summary>
        /// Parameterless constructor for Serializer.
        /// </summary>
        public ShadeGroupHyperionModeHistoricalValues() { }

        /// <summary>
        /// Constructor for Deserializer.
        /// </summary>
        /// <param name="values">Collection of Property Values for this representation.</param>
        public ShadeGroupHyperionModeHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Comes after base(values); an empty list is written under ShadeGroupHyperionMode only
            // when the supplied values gave no event list.
            if (ShadeGroupHyperionModes == null)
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
        public ShadeGroupHyperionModeHistoricalValues(int? id, string name, string href,
            int? sortOrder, bool? isAffectedByHyperion)
            : this(new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion))
        {

        }

        /// <summary>
        /// Constructor to initialize from resource.
        /// </summary>
        /// <param name="shadeGroup">The shadegroup resource for which Hyperion mode values are request.</param>
        public ShadeGroupHyperionModeHistoricalValues(ShadeGroupHyperReference shadeGroup)
        {
            // Sets only the link, null allowed; CreateCollections is not called here, and this is
            // the constructor Clone and the five-value constructor use.
            ShadeGroup = shadeGroup;
        }

        /// <summary>
        /// Hyperlink to the ShadeGroup resource for which the hyperion mode events are provided.
        /// </summary>
        [XmlElement]
        public ShadeGroupHyperReference ShadeGroup
        {
            get
            {
                // Null when no link has been stored.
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
                // A link that holds no data is handled as if it were missing, so XML gets no
                // ShadeGroup element.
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
                // Giving null for an unspecified link lets EmitDefaultValue=false drop it.
                // ShadeGroup has no DataMember, so JSON reaches the link only here.
                return ShadeGroupSpecified ? ShadeGroup : null;
            }
            set
            {
                // JSON input is written into the same stored link ShadeGroup reads.
                ShadeGroup = value;
            }
        }

        /// <summary>
        /// Contains the values of Hyperion mode property histories for a ShadeGroup.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeGroupHyperionMode")]
        public List<ShadeGroupHyperionModeHistoricalValue> ShadeGroupHyperionModes
        {
            // Stored under ShadeGroupHyperionMode; XML puts each event, with its time parts and
            // type as attributes, in a ShadeGroupHyperionMode element inside a
            // ShadeGroupHyperionModes wrapper.
            get { return GetValue<List<ShadeGroupHyperionModeHistoricalValue>>(PropertyType.ShadeGroupHyperionMode); }
            set { UpdateValue(PropertyType.ShadeGroupHyperionMode, value); }
        }

        /// <summary>
        /// Used by Xml Serializer.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupHyperionModesSpecified
        {
            // Null and empty both give false: zero events write no wrapper, while two events write
            // a wrapper with two children.
            get
            {
                //Return true if property is specified, else return false
                return ShadeGroupHyperionModes != null && ShadeGroupHyperionModes.Count != 0;
            }
        }

        /// <summary>
        /// Used by JSON Serializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeGroupHyperionModes", EmitDefaultValue = false)]
        public List<ShadeGroupHyperionModeHistoricalValue> ShadeGroupHyperionModesForJsonSerialization
        {
            get
            {
                // An empty event list becomes null for JSON and is therefore omitted.
                return ShadeGroupHyperionModesSpecified ? ShadeGroupHyperionModes : null;
            }
            set
            {
                // The deserialized list is stored itself, not copied.
                ShadeGroupHyperionModes = value;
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
                // One event or a link with data is enough for true; otherwise the result is
                // whatever base.HasData gives.
                return base.HasData ||
                    ShadeGroupSpecified ||
                    ShadeGroupHyperionModesSpecified;
            }
        }

        /// <summary>
        /// Return a clone of this object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The copy gets its own clone of the link, and a null link stays null.
            ShadeGroupHyperionModeHistoricalValues returnVal = new ShadeGroupHyperionModeHistoricalValues(ShadeGroup == null ? null : (ShadeGroupHyperReference)ShadeGroup.Clone());

            // When there is no source list, the copy keeps the list its constructor produced.
            if (ShadeGroupHyperionModes != null)
            {
                returnVal.ShadeGroupHyperionModes = new List<ShadeGroupHyperionModeHistoricalValue>();
                // Each event is cloned in order; an event's Clone rebuilds it from its six parts,
                // so the two lists share no event instances.
                ShadeGroupHyperionModes.ForEach(historicalValue =>
                    returnVal.ShadeGroupHyperionModes.Add((ShadeGroupHyperionModeHistoricalValue)historicalValue.Clone()));
            }

            return returnVal;
        }

        /// <summary>
        /// This method overrides base class's corresponding method.It should return a list of AllowablePropertyValues.
        /// </summary>
        /// <returns>IEnumerable property values.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The two keys behind ShadeGroup and ShadeGroupHyperionModes; keep this in step with
            // them.
            return new[] { PropertyType.ShadeGroupHyperReference,
                PropertyType.ShadeGroupHyperionMode};
        }

        /// <summary>
        /// Base setup runs before the empty event list is created.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            CreateCollections();
        }


        /// <summary>
        /// Shared by the dictionary constructor and Initialize; every call installs a brand-new
        /// empty list.
        /// </summary>
        private void CreateCollections()
        {
            //Initialize Collection
            ShadeGroupHyperionModes = new List<ShadeGroupHyperionModeHistoricalValue>();
        }
    }
}
