/*
 * Hyper reference identified by an integer Id, which is the base NumericValue under another name.
 * It maps Id, Name, href and SortOrder to XML attributes. JSON twins return null for empty or
 * missing values, so the DataContract serializer omits them. The plain int versions for
 * XmlSerializer are guarded by Specified flags, since reading .Value on a missing value would
 * throw.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract
{
    [XmlTypeAttribute]
    [DataContractAttribute]
    public abstract class IdHyperReferenceBase : HyperReferenceBase
    {
        protected IdHyperReferenceBase()
        {
        }

        protected IdHyperReferenceBase(PropertyValueDictionary values)
            : base(values)
        {
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Id
        {
            get
            {
                // Shares the NumericValue slot: setting NumericValue changes Id, and setting Id
                // changes NumericValue.
                return this.NumericValue;
            }

            set
            {
                this.NumericValue = value;
            }
        }

        [XmlAttribute(AttributeName="Id")]
        public int IdForXmlSerializer
        {
            get
            {
                return this.Id.Value;
            }

            set
            {
                this.Id = value;
            }
        }

        [XmlIgnore]
        public bool IdForXmlSerializerSpecified
        {
            get
            {
                return this.Id.HasValue;
            }
        }

        /// <summary>
        /// Overridden only to attach the XML attribute; storage stays in the base, and the
        /// inherited NameSpecified keeps an empty name out of the XML.
        /// </summary>
        [XmlAttribute(AttributeName = "Name")]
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
                // An empty name becomes null, so JSON leaves it out instead of writing an empty
                // string.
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
                // Same rule as the name: an empty href is omitted.
                return this.HrefSpecified ? this.Href : null;
            }

            set
            {
                this.Href = value;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? SortOrder
        {
            get
            {
                return this.BaseSortOrder;
            }

            set
            {
                // Writes through the protected base property, so SortOrder and
                // BaseSortOrderSpecified share one value.
                base.BaseSortOrder = value;
            }
        }

        [XmlAttribute(AttributeName="SortOrder")]
        public int SortOrderForXmlSerializer
        {
            get
            {
                return this.SortOrder.Value;
            }

            set
            {
                this.SortOrder = value;
            }
        }

        [XmlIgnore]
        public bool SortOrderForXmlSerializerSpecified
        {
            get
            {
                return base.BaseSortOrderSpecified;
            }
        }

        public override bool HasData
        {
            get
            {
                // Adds the Id to the base checks, so an Id alone is enough for data.
                return base.HasData
                    || this.IdForXmlSerializerSpecified;
            }
        }
    }
}
