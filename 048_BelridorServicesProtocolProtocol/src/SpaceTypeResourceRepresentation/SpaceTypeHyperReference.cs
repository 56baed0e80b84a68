/*
 * A reference to a space type that carries only a name and an Href, with cloning and no keys
 * beyond those of IdHyperReferenceBase.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType]
    [DataContract(Name = "SpaceType")]
    public class SpaceTypeHyperReference : IdHyperReferenceBase
    {
        public SpaceTypeHyperReference()
        {
        }

        public SpaceTypeHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        public SpaceTypeHyperReference(string name, string href)
        {
            Name = name;
            Href = href;
        }

        public override object Clone()
        {
            // Each string is cloned when present and left null otherwise.
            return new SpaceTypeHyperReference(Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Declares no extra keys; the base set is returned unchanged.
            return base.GetAllowablePropertyTypes();
        }
    }
}
