/*
 * Wraps one ShadeLevelAssignmentDefinition as an ICommuniqueBody message body, kept under
 * PropertyType.ShadeLevelAssignmentDefinition through GetValue and UpdateValue. XML receives a
 * ShadeLevelAssignment element and JSON a same-named member, both only when the inner object holds
 * data. Copying and the data check both go through the inner object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneShadeLevelAssignment")]
    [XmlType(TypeName = "OneShadeLevelAssignment")]
    public class OneShadeLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneShadeLevelAssignmentDefinition()
        {
        }

        public OneShadeLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the given shade-level assignment through the property setter, under the same key
        /// the getter reads.
        /// </summary>
        public OneShadeLevelAssignmentDefinition(ShadeLevelAssignmentDefinition shadeLevelAssignmentDefinition)
        {
            this.ShadeLevelAssignment = shadeLevelAssignmentDefinition;
        }
        #region properties

        [XmlElement]
        public ShadeLevelAssignmentDefinition ShadeLevelAssignment
        {
            get
            {
                return GetValue<ShadeLevelAssignmentDefinition>(PropertyType.ShadeLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.ShadeLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Presence requires a non-null inner object whose HasData is true. An empty shade-level
        /// assignment is left out of XML and JSON and adds nothing to the wrapper's HasData.
        /// </summary>
        [XmlIgnore]
        public bool ShadeLevelAssignmentSpecified
        {
            get
            {
                return this.ShadeLevelAssignment != null && this.ShadeLevelAssignment.HasData;
            }
        }

        /// <summary>
        /// JSON face of ShadeLevelAssignment: null whenever the Specified rule fails, which
        /// EmitDefaultValue = false omits; the setter stores whatever is read.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShadeLevelAssignment", EmitDefaultValue = false)]
        public ShadeLevelAssignmentDefinition ShadeLevelAssignmentForJsonSerializer
        {
            get
            {
                return this.ShadeLevelAssignmentSpecified ? this.ShadeLevelAssignment : null;
            }
            set
            {
                this.ShadeLevelAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped shade-level assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || ShadeLevelAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies the inner assignment with its own Clone, keeping null as null.
        /// </summary>
        public override object Clone()
        {

            return new OneShadeLevelAssignmentDefinition(
                this.ShadeLevelAssignment == null ? null : (ShadeLevelAssignmentDefinition)this.ShadeLevelAssignment.Clone());
        }

        /// <summary>
        /// Only the shade-level key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.ShadeLevelAssignmentDefinition
            };
        }

    }
}
