/*
 * Carries only a link to a switched level assignment: one href in the shared property store,
 * written as an href attribute in XML and as an href member in JSON. The Specified flag and the
 * JSON proxy treat null and empty as absent. HasData adds the href to the base result, Clone
 * rebuilds the object from the href alone, and the allowable property list holds Href only.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Name = "SwitchedLevelAssignment")]
    [XmlType]
    public class SwitchedLevelAssignmentHyperReference : PropertyValueObjectBase
    {
        #region Constructors and Destructors

        public SwitchedLevelAssignmentHyperReference()
        {
        }

        public SwitchedLevelAssignmentHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The href is stored through its setter after the base's parameterless constructor has
        /// run.
        /// </summary>
        public SwitchedLevelAssignmentHyperReference(string href)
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
        /// False for null and for empty, so XmlSerializer writes no href attribute then.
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
        /// An empty href becomes null so that JSON omits it.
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
            return new SwitchedLevelAssignmentHyperReference(Href == null ? null : (string)this.Href.Clone());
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
