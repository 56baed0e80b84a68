/*
 * Carries a bare reference to a daylighting group, made of id and href on the shared base, with no
 * area. Clone returns a new reference with the same id and a copy of the href.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// The DaylightingGroup hyper reference definition data item.
    /// </summary>
    [XmlType]
    [DataContract(Name="DaylightingGroup")]
    public class DaylightingGroupHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public DaylightingGroupHyperReference()
            : base()
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public DaylightingGroupHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from id and href.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="href"></param>
        public DaylightingGroupHyperReference(int? id, string href)
        {
            this.Id = id;
            // Only id and href are set, and no name is taken here.
            this.Href = href;
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // The href is cloned only when not null, since Clone on a null string would throw.
            return new DaylightingGroupHyperReference(
                this.Id,
                this.Href == null ? null : (string)this.Href.Clone());
        }

        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds no keys of its own.
            return base.GetAllowablePropertyTypes();
        }
    }
}
