/*
 * Wraps one daylighting region definition as a message body under the DaylightingRegionDefinition
 * key. It is written to XML as a DaylightingRegion element and to JSON under the same name, in
 * both cases only when the region exists and has data. Clone gives the new body a deep copy of the
 * region.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingRegionResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents one DaylightingRegionDefinition.
    /// </summary>
    [XmlType(TypeName = "OneDaylightingRegion")]
    [DataContract(Name = "OneDaylightingRegion")]
    public class OneDaylightingRegionDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDaylightingRegionDefinition()
            : base()
        {
        }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDaylightingRegionDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from one DaylightingRegionDefinition.
        /// </summary>
        /// <param name="daylightingRegionDefinition">DaylightingRegionDefinition</param>
        public OneDaylightingRegionDefinition(DaylightingRegionDefinition daylightingRegionDefinition)
            : base()
        {
            // Stored through the property setter, so the getter and the JSON helper read the same
            // value.
            this.DaylightingRegion = daylightingRegionDefinition;
        }

        /// <summary>
        /// Gets or sets the daylighting region definition data item in this instance.
        /// </summary>
        [XmlElement]
        public DaylightingRegionDefinition DaylightingRegion
        {
            get
            {
                return this.GetValue<DaylightingRegionDefinition>(PropertyType.DaylightingRegionDefinition);
            }

            set
            {
                this.UpdateValue(PropertyType.DaylightingRegionDefinition, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the daylighting region definition data item is specified.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingRegionSpecified
        {
            get
            {
                // A region has data when its base reports data or it holds at least one gain
                // group, and a region with neither is left out of the XML.
                return this.DaylightingRegion != null && this.DaylightingRegion.HasData;
            }
        }

        /// <summary>
        /// Gets or sets the daylighting region definition data items in this instance.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="DaylightingRegion", EmitDefaultValue = false)]
        public DaylightingRegionDefinition DaylightingRegionForJsonSerializer
        {
            get
            {
                // Returns null for an unspecified region, which EmitDefaultValue false keeps out
                // of the JSON.
                return this.DaylightingRegionSpecified ? this.DaylightingRegion : null;
            }

            set
            {
                this.DaylightingRegion = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // Example: wrapping a region that holds only two gain groups gives true, while
                // wrapping an empty region gives whatever the base reports.
                return base.HasData || this.DaylightingRegionSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // A null region stays null. Otherwise the region's Clone rebuilds its gain group list,
            // so the copy shares no list with this body.
            return new OneDaylightingRegionDefinition(this.DaylightingRegion == null ? null : (DaylightingRegionDefinition)this.DaylightingRegion.Clone());
        }

        /// <inheritdoc/>
        /// Overriden to restrict Values.
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the region key is named, not the base's.
            return new PropertyType[] {
                PropertyType.DaylightingRegionDefinition };
        }
    }
}
