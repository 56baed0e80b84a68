/*
 * Wraps a list of daylighting region definitions as one message body, kept under the
 * DaylightingRegionDefinitions key. XML writes the list as DaylightingRegion elements and JSON
 * writes it under DaylightingRegions, each only when the list is neither null nor empty. Both
 * constructors leave the body with an empty list when none is given. Clone rebuilds the list from a copy of each
 * region, gain groups included.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingRegionResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents multiple DaylightingRegionDefinitions.
    /// </summary>
    [XmlType(TypeName = "MultipleDaylightingRegions")]
    [DataContract(Name = "MultipleDaylightingRegions")]
    public class MultipleDaylightingRegionDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public MultipleDaylightingRegionDefinitions()
            : this((PropertyValueDictionary)null)
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public MultipleDaylightingRegionDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // The parameterless constructor chains here with a null dictionary, so the empty list
            // is made for every instance that is given no list.
            if (this.DaylightingRegions == null)
            {
                this.CreateCollections();
            }
        }

        /// <summary>
        /// Gets or sets the daylighting region definition data items in this instance.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName= "DaylightingRegion")]
        public List<DaylightingRegionDefinition> DaylightingRegions
        {
            get
            {
                return this.GetValue<List<DaylightingRegionDefinition>>(PropertyType.DaylightingRegionDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.DaylightingRegionDefinitions, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the daylighting regions are specified.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingRegionsSpecified
        {
            get
            {
                // Null and empty lists are both treated as absent, so neither is written to XML.
                return this.DaylightingRegions != null && this.DaylightingRegions.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the daylighting regions to export/import for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaylightingRegions", EmitDefaultValue = false)]
        public List<DaylightingRegionDefinition> DaylightingRegionsForJsonSerialization
        {
            get
            {
                // Example: an empty list gives null and no DaylightingRegions key in the JSON,
                // while two regions give the list itself.
                return this.DaylightingRegionsSpecified ? this.DaylightingRegions : null;
            }

            set
            {
                this.DaylightingRegions = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // True as soon as one region is present, whatever that region holds.
                return base.HasData || this.DaylightingRegionsSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            MultipleDaylightingRegionDefinitions clone = new MultipleDaylightingRegionDefinitions();
            // The new body starts with an empty list. Each region's Clone builds its own list of
            // gain group copies, so the copies hold their own region objects and gain group lists.
            if (this.DaylightingRegions != null)
            {
                this.DaylightingRegions.ForEach(mode => clone.DaylightingRegions.Add((DaylightingRegionDefinition)mode.Clone()));
            }
            return clone;
        }
        
        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Names only the list key, not the base's.
            return new PropertyType[] {
                PropertyType.DaylightingRegionDefinitions };
        }
        
        /// <inheritdoc/>
        protected override void Initialize()
        {
            base.Initialize();
            // Base first, then a new empty list.
            this.CreateCollections();
        }

        /// <summary>
        /// Create empty collections if not already done.
        /// </summary>
        private void CreateCollections()
        {
            this.DaylightingRegions = new List<DaylightingRegionDefinition>();
        }
    }
}
