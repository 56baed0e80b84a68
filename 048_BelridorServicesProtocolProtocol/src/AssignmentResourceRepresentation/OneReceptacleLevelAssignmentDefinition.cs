/*
 * Wraps one ReceptacleLevelAssignmentDefinition as an ICommuniqueBody message body, stored under
 * PropertyType.ReceptacleLevelAssignmentDefinition through GetValue and UpdateValue. It appears as
 * a ReceptacleLevelAssignment element in XML and a JSON member of that name only when the inner
 * object holds data. HasData, Clone and the key list all follow that one key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneReceptacleLevelAssignment")]
    [XmlType(TypeName = "OneReceptacleLevelAssignment")]
    public class OneReceptacleLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneReceptacleLevelAssignmentDefinition()
        {
        }

        public OneReceptacleLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Passes the assignment through the ReceptacleLevelAssignment setter so it is stored under
        /// the key the getter reads.
        /// </summary>
        public OneReceptacleLevelAssignmentDefinition(ReceptacleLevelAssignmentDefinition receptacleLevelAssignmentDefinition)
        {
            this.ReceptacleLevelAssignment = receptacleLevelAssignmentDefinition;
        }
        #region properties

        [XmlElement]
        public ReceptacleLevelAssignmentDefinition ReceptacleLevelAssignment
        {
            get
            {
                return GetValue<ReceptacleLevelAssignmentDefinition>(PropertyType.ReceptacleLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.ReceptacleLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// True only for a non-null inner object that reports HasData. An empty receptacle-level
        /// assignment is omitted from both serializers and does not count as data for the wrapper.
        /// </summary>
        [XmlIgnore]
        public bool ReceptacleLevelAssignmentSpecified
        {
            get
            {
                return this.ReceptacleLevelAssignment != null && this.ReceptacleLevelAssignment.HasData;
            }
        }

        /// <summary>
        /// Returns null unless ReceptacleLevelAssignmentSpecified holds, so EmitDefaultValue =
        /// false keeps an empty assignment out of JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevelAssignment", EmitDefaultValue = false)]
        public ReceptacleLevelAssignmentDefinition ReceptacleLevelAssignmentForJsonSerializer
        {
            get
            {
                return this.ReceptacleLevelAssignmentSpecified ? this.ReceptacleLevelAssignment : null;
            }
            set
            {
                this.ReceptacleLevelAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped receptacle-level assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || ReceptacleLevelAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Deep-copies the inner assignment with its own Clone; a null inner value is passed on as
        /// null.
        /// </summary>
        public override object Clone()
        {
            return new OneReceptacleLevelAssignmentDefinition(
                this.ReceptacleLevelAssignment == null ? null : (ReceptacleLevelAssignmentDefinition)this.ReceptacleLevelAssignment.Clone());
        }

        /// <summary>
        /// Lists only the receptacle-level key, without adding anything from the base class list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.ReceptacleLevelAssignmentDefinition
            };
        }

    }
}
