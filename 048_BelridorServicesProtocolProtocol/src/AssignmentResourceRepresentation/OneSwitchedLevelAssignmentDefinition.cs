/*
 * Wraps one SwitchedLevelAssignmentDefinition as an ICommuniqueBody message body, kept under
 * PropertyType.SwitchedLevelAssignmentDefinition through GetValue and UpdateValue. It is written
 * as a SwitchedLevelAssignment element in XML and a JSON member of the same name only when the
 * inner object holds data. The data check, the copy and the key list follow that one key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneSwitchedLevelAssignment")]
    [XmlType(TypeName = "OneSwitchedLevelAssignment")]
    public class OneSwitchedLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSwitchedLevelAssignmentDefinition()
        {
        }

        public OneSwitchedLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the switched-level assignment through the property setter, under the key the
        /// getter reads.
        /// </summary>
        public OneSwitchedLevelAssignmentDefinition(SwitchedLevelAssignmentDefinition switchedLevelAssignmentDefinition)
        {
            this.SwitchedLevelAssignment = switchedLevelAssignmentDefinition;
        }

        #region properties

        [XmlElement]
        public SwitchedLevelAssignmentDefinition SwitchedLevelAssignment
        {
            get
            {
                return GetValue<SwitchedLevelAssignmentDefinition>(PropertyType.SwitchedLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.SwitchedLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// True only for a non-null inner object whose HasData is true. An empty switched-level
        /// assignment is omitted from XML and JSON and does not count as data here.
        /// </summary>
        [XmlIgnore]
        public bool SwitchedLevelAssignmentSpecified
        {
            get
            {
                return this.SwitchedLevelAssignment != null && this.SwitchedLevelAssignment.HasData;
            }
        }

        /// <summary>
        /// Gives JSON null whenever SwitchedLevelAssignmentSpecified is false, so EmitDefaultValue
        /// = false leaves the member out.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchedLevelAssignment", EmitDefaultValue = false)]
        public SwitchedLevelAssignmentDefinition SwitchedLevelAssignmentForJsonSerializer
        {
            get
            {
                return this.SwitchedLevelAssignmentSpecified ? this.SwitchedLevelAssignment : null;
            }
            set
            {
                this.SwitchedLevelAssignment = value;
            }
        }
        #endregion properties
        /// <summary>
        /// True when the base reports data or the wrapped switched-level assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || SwitchedLevelAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies the inner assignment with its own Clone; null is passed on unchanged.
        /// </summary>
        public override object Clone()
        {

            return new OneSwitchedLevelAssignmentDefinition(
                this.SwitchedLevelAssignment == null ? null : (SwitchedLevelAssignmentDefinition)this.SwitchedLevelAssignment.Clone());
        }
        /// <summary>
        /// Lists only the switched-level key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.SwitchedLevelAssignmentDefinition
            };
        }

    }
}
