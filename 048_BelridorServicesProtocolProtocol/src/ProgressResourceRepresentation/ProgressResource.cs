/*
 * Represents a link to a progress resource that carries only an href, which is stored and checked
 * by HyperReferenceBase. Href is overridden only to place the lowercase href attribute on it for
 * XmlSerializer. A JSON mirror returns null when the base HrefSpecified is false, so the member is
 * dropped. HasData and the key list defer entirely to the base.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProgressResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "ProgressResource")]
    public class ProgressResource : HyperReferenceBase
    {
        /// <summary>
        ///     Construction required for serializer to work.
        /// </summary>
        public ProgressResource()
        {
        }

        public ProgressResource(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets Href through the override, which hands it to the base.
        /// </summary>
        public ProgressResource(string href)
        {
            Href = href;
        }

        [XmlAttribute(AttributeName = "href")]
        public override string Href
        {
            // The override only forwards to the base; it exists to carry the XmlAttribute.
            get => base.Href;
            set => base.Href = value;
        }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            // Null when the base reports no href, so EmitDefaultValue = false leaves it out of
            // JSON.
            get => HrefSpecified ? Href : null;
            set => Href = value;
        }

        /// <summary>
        ///     Return true if any fields are not null
        /// </summary>
        public override bool HasData => base.HasData;

        public override object Clone()
        {
            // The copy carries only Href, through the one-argument constructor.
            return new ProgressResource(Href == null ? null : (string)Href.Clone());
        }

        protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
    }
}
