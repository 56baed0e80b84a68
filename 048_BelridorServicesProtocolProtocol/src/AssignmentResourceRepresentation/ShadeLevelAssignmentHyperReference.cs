/*
 * Carries only a link to a shade level assignment: one href in the shared property store, written
 * as an href attribute in XML and as an href member in JSON. The Specified flag and the JSON proxy
 * treat null and empty as absent. HasData adds the href to the base result, Clone rebuilds the
 * object from the href alone, and only Href is allowed as a property type.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Name = "ShadeLevelAssignment")]
    [XmlType]
    public class ShadeLevelAssignmentHyperReference : PropertyValueObjectBase
    {
        #region Constructors and Destructors

        public ShadeLevelAssignmentHyperReference()
        {
        }

        public ShadeLevelAssignmentHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The href is stored through its setter after the base's parameterless constructor has
        /// run.
        /// </summary>
        public ShadeLevelAssignmentHyperReference(string href)
        {
            Href = href;
        }
        #endregion
        #region XmlAttributes
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get
            {
                return GetValue<string>(PropertyType.Href);
            }

            set
            {
                UpdateValue(PropertyType.Href, value);
            }
        }

        /// <summary>
        /// False for both null and empty, so XmlSerializer writes no href attribute in either case.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get
            {
                return !string.IsNullOrEmpty(Href);
            }
        }

        /// <summary>
        /// Returns null for an empty href so that JSON omits the member.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get { return HrefSpecified ? Href : null; }
            set { Href = value; }
        }
        #endregion

        public override bool HasData
        {
            get
            {
                return base.HasData || HrefSpecified;
            }
        }

        public override object Clone()
        {
            return new ShadeLevelAssignmentHyperReference(Href == null ? null : (string)this.Href.Clone());
        }

        /// <summary>
        /// Returns Href alone, without the base list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>
                {
                    PropertyType.Href
                };
        }
    }
}
