/*
 * Holds one daylighting group as an id-and-href item tied to a single area reference, stored under
 * the AreaHyperReference key. XML writes the area as an Area element and JSON under the name Area,
 * both only when an area is set. Clone builds a new group from the id, the href and a copy of the
 * area.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingGroupResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// The DaylightingGroup definition data item.
    /// </summary>
    [XmlType(TypeName="DaylightingGroup")]
    [DataContract(Name="DaylightingGroup")]
    public class DaylightingGroupDefinition : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public DaylightingGroupDefinition()
            : base()
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public DaylightingGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from id, href and area.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="href"></param>
        /// <param name="area"></param>
        public DaylightingGroupDefinition(int? id, string href, AreaHyperReference area)
        {
            this.Id = id;
            this.Href = href;
            // Set through the property, so the area is stored under the same key the getter reads.
            // This constructor takes no name.
            this.Area = area;
        }

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        [XmlElement]
        public AreaHyperReference Area
        {
            get
            {
                return this.GetValue<AreaHyperReference>(PropertyType.AreaHyperReference);
            }

            set
            {
                this.UpdateValue(PropertyType.AreaHyperReference, value);
            }
        }
        
        /// <summary>
        /// Gets a flag indicating whether the area is specified.
        /// </summary>
        [XmlIgnore]
        public bool AreaSpecified
        {
            get
            {
                // Only null counts as absent here; the area's own content is not tested.
                return this.Area != null;
            }
        }
        
        /// <summary>
        /// Gets or sets the area.  Helper for Json serialization.    
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="Area", EmitDefaultValue = false)]
        public AreaHyperReference AreaForJsonSerialization
        {
            get
            {
                // Null with EmitDefaultValue false keeps Area out of the JSON when no area is set.
                return this.AreaSpecified ? this.Area : null;
            }

            set
            {
                this.Area = value;
            }
        }

        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds the area key to the keys the base names.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { 
                PropertyType.AreaHyperReference });
        }

        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // Example: a group with no base data but an area set reports true.
                return base.HasData || this.AreaSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // Href is cloned only when not null. The area is copied through its own Clone, so the
            // new group holds what that call returns.
            return new DaylightingGroupDefinition(
                this.Id,
                this.Href == null ? null : (string)this.Href.Clone(),
                this.Area == null ? null : (AreaHyperReference)this.Area.Clone());
        }
    }
}
