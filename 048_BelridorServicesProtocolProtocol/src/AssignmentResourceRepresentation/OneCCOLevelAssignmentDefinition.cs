/*
 * Wraps one CCOLevelAssignmentDefinition as an ICommuniqueBody message body, stored under
 * PropertyType.CCOLevelAssignmentDefinition through GetValue and UpdateValue. The inner object is
 * written as a CCOLevelAssignment element in XML and a JSON member of the same name, but only when
 * it holds data. HasData, Clone and GetAllowablePropertyTypes all revolve around that single key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneCCOLevelAssignment")]
    [XmlType(TypeName ="OneCCOLevelAssignment")]
    public class OneCCOLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneCCOLevelAssignmentDefinition()
        {
        }

        public OneCCOLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the given assignment through the property setter, so it lands under the same key
        /// the getter reads.
        /// </summary>
        public OneCCOLevelAssignmentDefinition(CCOLevelAssignmentDefinition ccoLevelAssignmentDefinition)
        {
            this.CCOLevelAssignment = ccoLevelAssignmentDefinition;
        }
        #region properties

        [XmlElement]
        public CCOLevelAssignmentDefinition CCOLevelAssignment
        {
            get
            {
               return GetValue<CCOLevelAssignmentDefinition>(PropertyType.CCOLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.CCOLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Presence needs both a non-null inner object and inner HasData. An assignment object with
        /// no data is therefore omitted from XML and JSON and does not make the wrapper report
        /// data.
        /// </summary>
        [XmlIgnore]
        public bool CCOLevelAssignmentSpecified
        {
            get
            {
                return this.CCOLevelAssignment != null && this.CCOLevelAssignment.HasData;
            }
        }

        /// <summary>
        /// Returns null unless CCOLevelAssignmentSpecified holds, so with EmitDefaultValue = false
        /// an inner object without data is left out of JSON; the setter stores whatever is read.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "CCOLevelAssignment", EmitDefaultValue = false)]
        public CCOLevelAssignmentDefinition CCOLevelAssignmentForJsonSerializer
        {
            get
            {
                return this.CCOLevelAssignmentSpecified ? this.CCOLevelAssignment : null;
            }
            set
            {
                this.CCOLevelAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped assignment itself has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || CCOLevelAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Deep-copies the inner assignment with its own Clone; a null inner value stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneCCOLevelAssignmentDefinition(
                this.CCOLevelAssignment == null ? null : (CCOLevelAssignmentDefinition)this.CCOLevelAssignment.Clone());
        }

        
        /// <summary>
        /// Only the one key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.CCOLevelAssignmentDefinition
            };
        }
        
    }
}
