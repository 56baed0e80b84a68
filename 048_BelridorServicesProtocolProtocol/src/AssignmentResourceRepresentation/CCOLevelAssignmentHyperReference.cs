/*
 * Holds a link to a CCO level assignment as a single href value, stored in the property store
 * under PropertyType.Href. It is written as an XML attribute named href and as a JSON member of
 * the same name. HrefSpecified treats null and empty alike, so HasData and the JSON proxy both
 * ignore an empty href.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "CCOLevelAssignment")]
    public class CCOLevelAssignmentHyperReference : PropertyValueObjectBase
    {
        public CCOLevelAssignmentHyperReference()
        {
        }

        public CCOLevelAssignmentHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        public CCOLevelAssignmentHyperReference(string href)
        {
            this.Href = href;
        }

        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get
            {
                return this.GetValue<string>(PropertyType.Href);
            }

            set
            {
                this.UpdateValue(PropertyType.Href, value);
            }
        }

        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(this.Href);
            }
        }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            // An empty href returns null, so EmitDefaultValue = false drops the member from JSON.
            get => this.HrefSpecified ? this.Href : null;
            set => this.Href = value;
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || this.HrefSpecified;
            }
        }
        public override object Clone()
        {
            // Copies only the href; a null href stays null in the copy.
            return new CCOLevelAssignmentHyperReference(
                    this.Href == null ? null : (string)this.Href.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns only Href, without concatenating the base's allowed keys as the assignment
            // definitions do.
            return new PropertyType[] { PropertyType.Href };
        }
    }
}
