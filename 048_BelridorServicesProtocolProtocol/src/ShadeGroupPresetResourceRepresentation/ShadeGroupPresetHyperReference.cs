/*
 * A reference to a shade group preset that carries only the number, name and link inherited from
 * NumberHyperReferenceBase, with no fields of its own, plus a copy operation.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [XmlType(TypeName = "ShadeGroupPresetHyperReference")]
    [DataContract(Name = "Preset")]
    public class ShadeGroupPresetHyperReference : NumberHyperReferenceBase
    {
        #region constructors

        public ShadeGroupPresetHyperReference()
            : base()
        {
        }

        public ShadeGroupPresetHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets the inherited fields directly; the parameterless base constructor runs implicitly
        /// first.
        /// </summary>
        public ShadeGroupPresetHyperReference(int? number,
                                            string name,
                                            string href)

        {
            Number = number;
            Name = name;
            Href = href;
        }
        #endregion
        #region structured clone
        /// <summary>
        /// Builds a new reference from the same number and copies of the two strings, giving it its
        /// own property store.
        /// </summary>
        public override object Clone()
        {
            return new ShadeGroupPresetHyperReference(Number,
                                                    Name != null ? (String)Name.Clone() : null,
                                                    Href != null ? (String)Href.Clone() : null);
        }
        #endregion
    }
}
