/*
 * Wraps a single AssignableResourceDefinition as a message body, stored in the inherited property
 * store under PropertyType.AssignableResourceDefinition. The definition is written to XML and JSON
 * only when it is non-null and reports data; otherwise it is skipped and does not count toward
 * HasData. Clone passes a deep copy of the definition to the single-item constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    [XmlType(TypeName = "OneAssignableResource")]
    [DataContract(Name = "OneAssignableResource")]
    public class OneAssignableResourceDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneAssignableResourceDefinition()
        {
        }

        public OneAssignableResourceDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the definition through the property setter; a null argument is kept as null.
        /// </summary>
        public OneAssignableResourceDefinition(AssignableResourceDefinition assignableResourceDefinition)
        {
            AssignableResource = assignableResourceDefinition;
        }

        #endregion

        #region Public properties

        [XmlElement]
        public AssignableResourceDefinition AssignableResource
        {
            get
            {
                return GetValue<AssignableResourceDefinition>(PropertyType.AssignableResourceDefinition);
            }
            set
            {
                UpdateValue(PropertyType.AssignableResourceDefinition, value);
            }
        }

        /// <summary>
        /// A definition that exists but holds no data is treated like a missing one and is left out
        /// of the XML.
        /// </summary>
        [XmlIgnore]
        public bool AssignableResourceSpecified
        {
            get
            {
                return AssignableResource != null && AssignableResource.HasData;
            }
        }

        /// <summary>
        /// The JSON member is named AssignableResource and receives null, and so is omitted, under
        /// the same condition as the XML Specified flag.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AssignableResource", EmitDefaultValue = false)]
        public AssignableResourceDefinition AssignableResourceForJsonSerializer
        {
            get
            {
                return AssignableResourceSpecified ? AssignableResource : null;
            }
            set
            {
                AssignableResource = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The only addition to the base result is whether the wrapped definition counts as
        /// specified.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                        AssignableResourceSpecified;
            }
        }

        /// <summary>
        /// Clones the definition when present and hands it to the single-item constructor; a null
        /// definition gives a wrapper holding null.
        /// </summary>
        public override object Clone()
        {
            return new OneAssignableResourceDefinition(AssignableResource != null ? (AssignableResourceDefinition)AssignableResource.Clone() : null);
        }

        #endregion

        #region Protected methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.AssignableResourceDefinition };
        }

        #endregion
    }
}
