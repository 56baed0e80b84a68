/*
 * Carries a bare reference to a daylighting region: id, name, href and sort order on the shared
 * base, without the gain group list that the full region definition holds. Clone builds a new
 * reference from the same four values.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingRegionResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// The daylighting region hyper reference definition data item.
    /// </summary>
    [XmlType]
    [DataContract(Name="DaylightingRegion")]
    public class DaylightingRegionHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public DaylightingRegionHyperReference()
            : base()
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public DaylightingRegionHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from id, name, href and sort order.
        /// </summary>
        public DaylightingRegionHyperReference(int? id, string name, string href, int? sortOrder)
        {
            this.Id = id;
            this.Name = name;
            this.Href = href;
            this.SortOrder = sortOrder;
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // The nullable id and sort order are copied by value, and name and href are cloned
            // only when not null.
            return new DaylightingRegionHyperReference(
                this.Id,
                this.Name == null ? null : (string)this.Name.Clone(),
                this.Href == null ? null : (string)this.Href.Clone(),
                this.SortOrder);
        }

        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds no keys of its own, so the set is exactly the base's.
            return base.GetAllowablePropertyTypes();
        }
    }
}
