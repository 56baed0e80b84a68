/*
 * Defines a hyperlink-style reference to a gain group. It carries an id, name, href and sort order
 * through IdHyperReferenceBase and serializes as GainGroup in data-contract output. It adds no
 * properties of its own, only a constructor that sets all four values and a Clone that copies
 * them.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Gain group reference representing simple 'name', 'href' style URLs. Used to point clients to related objects.
    /// </summary>
    [XmlType]
    [DataContract(Name="GainGroup")]
    public class GainGroupHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public GainGroupHyperReference()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public GainGroupHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified values.
        /// </summary>
        public GainGroupHyperReference(int? id, string name, string href, int? sortOrder)
        {
            // Any argument may be null; the nullable id and sort order allow a reference that has
            // only a name and href.
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // Strings pass through string.Clone, which returns the same immutable instance; the id
            // and sort order are value copies.
            return new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupHyperReference(Id, (Name == null) ? null : ((string)(Name.Clone())), (Href == null) ? null : ((string)(Href.Clone())), SortOrder);
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // No extra keys: the permitted set is exactly the base's.
            return base.GetAllowablePropertyTypes();
        }
    }
}
