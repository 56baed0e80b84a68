/*
 * Carries only a link to a receptacle level assignment: a single href kept in the shared property
 * store. XML writes it as an href attribute and JSON as an href member. The Specified flag and the
 * JSON proxy both treat null and empty as absent. HasData adds the href to whatever the base
 * reports, Clone rebuilds the object from the href alone, and the allowable property list holds
 * Href only.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract(Name = "ReceptacleLevelAssignment")]
    [XmlType]
    public class ReceptacleLevelAssignmentHyperReference : PropertyValueObjectBase
    {
        #region Constructors and Destructors

        public ReceptacleLevelAssignmentHyperReference()
        {
        }

        public ReceptacleLevelAssignmentHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The base's parameterless constructor runs first; the href is then stored through its
        /// setter.
        /// </summary>
        public ReceptacleLevelAssignmentHyperReference(string href)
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
        /// XmlSerializer omits the href attribute when this is false, which covers both null and
        /// empty.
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
        /// An empty href becomes null here, so EmitDefaultValue = false leaves it out of JSON.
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
                // With an empty href, data is reported only if the base reports it.
                return base.HasData || HrefSpecified;
            }
        }

        public override object Clone()
        {
            return new ReceptacleLevelAssignmentHyperReference(Href == null ? null : (string)this.Href.Clone());
        }

        /// <summary>
        /// Returns Href alone and does not add to the base list.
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
