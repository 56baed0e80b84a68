/*
 * Wraps one StartSequenceAssignmentDefinition as an ICommuniqueBody message body, stored under
 * PropertyType.StartSequenceAssignmentDefinition through GetValue and UpdateValue. The inner
 * object is written as a StartSequenceAssignment element in XML and a JSON member of that name
 * only when it holds data. HasData, Clone and GetAllowablePropertyTypes all revolve around that
 * single key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneStartSequenceAssignment")]
    [XmlType(TypeName = "OneStartSequenceAssignment")]
    public class OneStartSequenceAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneStartSequenceAssignmentDefinition()
        {
        }

        public OneStartSequenceAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Routes the argument through the StartSequenceAssignment setter so it is stored under the
        /// key the getter reads.
        /// </summary>
        public OneStartSequenceAssignmentDefinition(StartSequenceAssignmentDefinition startSequenceAssignmentDefinition)
        {
            this.StartSequenceAssignment = startSequenceAssignmentDefinition;
        }
        #region properties

        [XmlElement]
        public StartSequenceAssignmentDefinition StartSequenceAssignment
        {
            get
            {
                return GetValue<StartSequenceAssignmentDefinition>(PropertyType.StartSequenceAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.StartSequenceAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Requires a non-null inner object that reports HasData. An empty start-sequence
        /// assignment is therefore dropped from XML and JSON and does not make the wrapper report
        /// data.
        /// </summary>
        [XmlIgnore]
        public bool StartSequenceAssignmentSpecified
        {
            get
            {
                return this.StartSequenceAssignment != null && this.StartSequenceAssignment.HasData;
            }
        }

        /// <summary>
        /// Returns the inner object to JSON only when StartSequenceAssignmentSpecified holds; the
        /// null it returns otherwise is omitted by EmitDefaultValue = false.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "StartSequenceAssignment", EmitDefaultValue = false)]
        public StartSequenceAssignmentDefinition StartSequenceAssignmentForJsonSerializer
        {
            get
            {
                return this.StartSequenceAssignmentSpecified ? this.StartSequenceAssignment : null;
            }
            set
            {
                this.StartSequenceAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped start-sequence assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || StartSequenceAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Deep-copies the inner assignment with its own Clone; a null inner value stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneStartSequenceAssignmentDefinition(
                this.StartSequenceAssignment == null ? null : (StartSequenceAssignmentDefinition)this.StartSequenceAssignment.Clone());
        }

        /// <summary>
        /// Returns only the start-sequence key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.StartSequenceAssignmentDefinition
            };
        }

    }
}
