/*
 * Represents a link to a settings resource, holding an id, an href and a sort order. It can be
 * built from a property dictionary or from those three values, and Clone copies it.
 */
using System.Xml.Serialization;

using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.HyperionSettingsResourceRepresentation
{
     [XmlType]
[DataContract(Name = "HyperionSettings")]
      public class HyperionSettingsHyperReference : IdHyperReferenceBase
    {
        public HyperionSettingsHyperReference()
        {
        }
        
        public HyperionSettingsHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        public HyperionSettingsHyperReference(int? id, string href, int? sortOrder)
        {
            this.Id = id;
            this.Href = href;
            this.SortOrder = sortOrder;
        }

        public override object Clone()
        {
            // The copy keeps the same id and sort order, and a null href stays null.
            return new HyperionSettingsHyperReference(this.Id, this.Href == null ? null : (string)this.Href.Clone(), this.SortOrder);
        }
    }
}
