/*
 * Hyper reference identified by an integer Number, which is the base NumericValue under another
 * name. It maps Number, Name and href to XML attributes and gives JSON twins that return null for
 * empty values. The sort order stays protected and is not serialized here, though it still counts
 * in HasData.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    /// <summary>
    ///  An object to store a numbered hyper reference type 
    /// 
    /// Members: Name, Number, Href
    /// </summary>
    [XmlTypeAttribute]
    [DataContractAttribute]
    public abstract class NumberHyperReferenceBase : HyperReferenceBase
    {
        protected NumberHyperReferenceBase()
        {
        }

        protected NumberHyperReferenceBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Number
        {
            get
            {
                // Shares the NumericValue slot, so an instance cannot hold a number and a separate
                // numeric value.
                return this.NumericValue;
            }

            set
            {
                this.NumericValue = value;
            }
        }

        [XmlAttribute(AttributeName = "Number")]
        public int NumberForXmlSerializer
        {
            get
            {
                // XmlSerializer reads this only when NumberForXmlSerializerSpecified is true,
                // since .Value on a null number throws.
                return this.Number.Value;
            }

            set
            {
                this.Number = value;
            }
        }

        [XmlIgnore]
        public bool NumberForXmlSerializerSpecified
        {
            get
            {
                return this.Number.HasValue;
            }
        }

        [XmlAttribute(AttributeName="Name")]
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "Name", EmitDefaultValue = false)]
        public string NameForJsonSerializer
        {
            get
            {
                // Empty names become null, so the JSON member is left out.
                return this.NameSpecified ? this.Name : null;
            }
            set
            {
                this.Name = value;
            }
        }

        [XmlAttribute(AttributeName="href")]
        public override string Href
        {
            get
            {
                return base.Href;
            }

            set
            {
                base.Href = value;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get
            {
                // An empty href is omitted from JSON the same way.
                return this.HrefSpecified ? this.Href : null;
            }

            set
            {
                this.Href = value;
            }
        }

        public override bool HasData
        {
            get
            {
                // The number alone is enough for data, on top of name, href and sort order from
                // the base.
                return base.HasData
                    || NumberForXmlSerializerSpecified;
            }
        }
    }
}
