/*
 * Carries only a link to a start sequence assignment: one href in the shared property store,
 * written as an href attribute in XML and as an href member in JSON.
 * StartSequenceAssignmentDefinition derives from this class, so its href handling, HasData and
 * allowable property list are the starting point for the full definition.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <remarks/>
    [DataContract(Name = "StartSequenceAssignment")]
    [XmlType]
    public class StartSequenceAssignmentHyperReference : PropertyValueObjectBase
    {
        #region Constructors and Destructors

        public StartSequenceAssignmentHyperReference()
        {
        }

        public StartSequenceAssignmentHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The href is stored through its setter after the base's parameterless constructor has
        /// run.
        /// </summary>
        public StartSequenceAssignmentHyperReference(string href)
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
        /// Null and empty both make this false, and XmlSerializer then writes no href attribute.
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
        /// Returns null for an empty href so that JSON omits it.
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
                // StartSequenceAssignmentDefinition calls this and then adds its parent and
                // sequence checks.
                return base.HasData || HrefSpecified;
            }
        }

        public override object Clone()
        {
            return new StartSequenceAssignmentHyperReference(Href == null ? null : (string)this.Href.Clone());
        }

        /// <summary>
        /// Returns Href only; StartSequenceAssignmentDefinition appends its own types to this list,
        /// so changing it also changes the derived set.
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
