/*
 * Carries a bare reference to a device group, made of id, name and href on the shared id-and-href
 * base, with no child lists of its own. Clone makes a new reference with the same id and copies of
 * name and href.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// The device group hyper reference data item.
    /// </summary>
    [XmlType]
    [DataContract(Name = "DeviceGroup")]
    public class DeviceGroupHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public DeviceGroupHyperReference()
            : base()
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public DeviceGroupHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from id, name and href.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="href"></param>
        public DeviceGroupHyperReference(int? id, string name, string href)
        {
            this.Id = id;
            this.Name = name;
            this.Href = href;
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // Name and href are cloned only when not null, and the id is a nullable int copied by
            // value. The result is a separate reference object that can be changed without
            // touching this one.
            return new DeviceGroupHyperReference(this.Id, this.Name == null ? null : (string)this.Name.Clone(), this.Href == null ? null : (string)this.Href.Clone());
        }
    }
}
