/*
 * Reference-only form of a preset: an Id and Href with no assignment lists. It is cloned by
 * copying those two values and adds no property keys of its own beyond the base set.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "Preset")]
    public class PresetHyperReference : IdHyperReferenceBase
    {
        public PresetHyperReference() {}

        public PresetHyperReference( PropertyValueDictionary values ) : base( values ) {}

        public PresetHyperReference(int? id, string href) { Id = id; Href = href; }

        public override object Clone()
        {
            return new PresetHyperReference(Id, Href != null ? (string)Href.Clone() : null);
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
    }
}
