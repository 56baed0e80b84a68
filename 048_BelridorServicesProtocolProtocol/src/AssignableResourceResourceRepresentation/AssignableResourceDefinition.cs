/*
 * Describes an assignable resource with an id, a name, an href and a control type, building on
 * HyperReferenceBase, which holds the name, the href and a numeric value. Id is an alias for that
 * numeric value. The control type is kept as a nullable enum in the shared property store, but it
 * crosses both XML and JSON as an integration string through one proxy. Nullable values reach XML
 * through non-nullable proxies guarded by Specified flags, while JSON reads either the nullable
 * property or a proxy that returns null. HasData, Clone and GetAllowablePropertyTypes add Id and
 * ControlType to what the base provides.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    using Belridor.Core.Utils;

    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Name = "AssignableResource")]
    [XmlType(TypeName = "AssignableResource")]
    public class AssignableResourceDefinition : HyperReferenceBase
    {
        public AssignableResourceDefinition()
        {
        }

        public AssignableResourceDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// No values dictionary is passed to the base; each argument is set through its property,
        /// and a null argument leaves that value absent.
        /// </summary>
        public AssignableResourceDefinition(
            int? id, 
            string name, 
            string href, 
            ControlType? controlType)
        {
            this.Id = id;
            this.Name = name;
            this.Href = href;
            this.ControlType = controlType;
        }

        /// <summary>
        /// JSON form of the id; XmlIgnore keeps it out of XML, where IdForXmlSerializer writes it
        /// as an attribute. It reads and writes the base's NumericValue, so setting either one
        /// changes both.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Id
        {
            get
            {
                return this.NumericValue;
            }

            set
            {
                this.NumericValue = value;
            }
        }

        [XmlAttribute(AttributeName = "Id")]
        public int IdForXmlSerializer
        {
            get
            {
                // Id.Value throws when Id is null, so XmlSerializer has to skip this attribute
                // through IdForXmlSerializerSpecified.
                return this.Id.Value;
            }

            set
            {
                this.Id = value;
            }
        }

        /// <summary>
        /// XmlSerializer writes the Id attribute only while this is true, which keeps it from
        /// reading a missing id.
        /// </summary>
        [XmlIgnore]
        public bool IdForXmlSerializerSpecified
        {
            get
            {
                return this.Id != null;
            }
        }

        /// <summary>
        /// Only adds the XML attribute mapping; the value is still read and written through the
        /// base.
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
            // NameSpecified comes from the base; when it is false the proxy returns null and JSON
            // omits the member.
            get { return this.NameSpecified ? this.Name : null; }
            set { this.Name = value; }
        }

        /// <summary>
        /// Only adds the href attribute mapping on top of the base property.
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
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
            // HrefSpecified comes from the base; a false value turns into null so that JSON omits
            // href.
            get { return this.HrefSpecified ? this.Href : null; }
            set { this.Href = value; }
        }

        /// <summary>
        /// Kept out of XML, which carries the control type as a string through
        /// AssignableResourceTypeForSerialization.
        /// </summary>
        [XmlIgnore]
        public ControlType? ControlType
        {
            get
            {
                return this.GetValue<ControlType?>(PropertyType.ControlType);
            }

            set
            {
                this.UpdateValue(PropertyType.ControlType, value);
            }
        }
                
        /// <summary>
        /// Serves both serializers: XML writes it as the ControlType attribute and JSON as the
        /// ControlType member, and each leaves it out when the getter returns null.
        /// </summary>
        [XmlAttribute(AttributeName = "ControlType")]
        [DataMember(Name = "ControlType", EmitDefaultValue = false)]
        public string AssignableResourceTypeForSerialization
        {
            get
            {
                if (this.ControlType == null)
                {
                    return null;
                }

                // The cast unwraps the nullable after the null check so the enum extension can
                // run.
                return ((ControlType)this.ControlType).ToIntegrationString();
            }

            set
            {
                // Null and empty both clear the control type instead of being parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.ControlType = null;
                }
                else
                {
                    this.ControlType = value.ParseIntegrationString<ControlType>();
                }
            }
        }

        public override bool HasData
        {
            get
            {
                // Any of Id, ControlType or the base's values counts as data; an Id of 0 still
                // counts, since only null is tested.
                return base.HasData || this.Id != null
                       || this.ControlType != null;
            }
        }

        public override object Clone()
        {
            // Id and ControlType are nullable value types and copy by value; Name and Href are
            // cloned when not null.
            return new AssignableResourceDefinition(
                this.Id, 
                this.Name == null ? null : (string)this.Name.Clone(), 
                this.Href == null ? null : (string)this.Href.Clone(), 
                this.ControlType);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends Id and ControlType to the base list, so both keys are accepted alongside
            // those the base allows.
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                    {
                        PropertyType.Id, 
                        PropertyType.ControlType
                    });
        }
    }
}
