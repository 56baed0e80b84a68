/*
 * Wraps one DimmedLevelAssignmentDefinition as an ICommuniqueBody message body, kept under
 * PropertyType.DimmedLevelAssignmentDefinition through GetValue and UpdateValue. It appears as a
 * DimmedLevelAssignment element in XML and a JSON member of that name only when the inner object
 * holds data. Copying, the data check and the key list all revolve around that one key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneDimmedLevelAssignment")]
    [XmlType(TypeName = "OneDimmedLevelAssignment")]
    public class OneDimmedLevelAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneDimmedLevelAssignmentDefinition()
        {
        }

        public OneDimmedLevelAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Assigns through the DimmedLevelAssignment setter, so the value is stored under the key
        /// the getter reads.
        /// </summary>
        public OneDimmedLevelAssignmentDefinition(DimmedLevelAssignmentDefinition dimmedLevelAssignmentDefinition)
        {
            this.DimmedLevelAssignment = dimmedLevelAssignmentDefinition;
        }
        #region properties

        [XmlElement]
        public DimmedLevelAssignmentDefinition DimmedLevelAssignment
        {
            get
            {
                return GetValue<DimmedLevelAssignmentDefinition>(PropertyType.DimmedLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.DimmedLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Requires a non-null inner object whose own HasData is true. An empty dimmed-level
        /// assignment is dropped from both XML and JSON and adds nothing to this wrapper's HasData.
        /// </summary>
        [XmlIgnore]
        public bool DimmedLevelAssignmentSpecified
        {
            get
            {
                return this.DimmedLevelAssignment != null && this.DimmedLevelAssignment.HasData;
            }
        }

        /// <summary>
        /// JSON face of DimmedLevelAssignment: returns null whenever the Specified rule fails,
        /// which EmitDefaultValue = false then omits.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DimmedLevelAssignment", EmitDefaultValue = false)]
        public DimmedLevelAssignmentDefinition DimmedLevelAssignmentForJsonSerializer
        {
            get
            {
                return this.DimmedLevelAssignmentSpecified ? this.DimmedLevelAssignment : null;
            }
            set
            {
                this.DimmedLevelAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped dimmed-level assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || DimmedLevelAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies the inner assignment with its own Clone, or passes null through when there is
        /// none.
        /// </summary>
        public override object Clone()
        {
            return new OneDimmedLevelAssignmentDefinition(
                this.DimmedLevelAssignment == null ? null : (DimmedLevelAssignmentDefinition)this.DimmedLevelAssignment.Clone());
        }
        
        /// <summary>
        /// Returns only this wrapper's key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.DimmedLevelAssignmentDefinition
            };
        }
        
    }
}
