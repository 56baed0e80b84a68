/*
 * Wraps one OccupancySettingsAssignmentDefinition as an ICommuniqueBody message body, stored under
 * PropertyType.OccupancySettingsAssignmentDefinition through GetValue and UpdateValue. XML gets an
 * OccupancySettingsAssignment element and JSON a member of that name, both only when the inner
 * object holds data. The data check and the copy both go through that inner object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneOccupancySettingsAssignment")]
    [XmlType(TypeName = "OneOccupancySettingsAssignment")]
    public class OneOccupancySettingsAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneOccupancySettingsAssignmentDefinition()
        {
        }

        public OneOccupancySettingsAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Routes the argument through the OccupancySettingsAssignment setter so it is stored under
        /// the key the getter reads.
        /// </summary>
        public OneOccupancySettingsAssignmentDefinition(OccupancySettingsAssignmentDefinition occupancySettingsAssignmentDefinition)
        {
            this.OccupancySettingsAssignment = occupancySettingsAssignmentDefinition;
        }
        #region properties

        [XmlElement]
        public OccupancySettingsAssignmentDefinition OccupancySettingsAssignment
        {
            get
            {
                return GetValue<OccupancySettingsAssignmentDefinition>(PropertyType.OccupancySettingsAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.OccupancySettingsAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Presence needs a non-null inner object with HasData true. An empty occupancy-settings
        /// assignment is therefore omitted from XML and JSON and does not make the wrapper report
        /// data.
        /// </summary>
        [XmlIgnore]
        public bool OccupancySettingsAssignmentSpecified
        {
            get
            {
                return this.OccupancySettingsAssignment != null && this.OccupancySettingsAssignment.HasData;
            }
        }

        /// <summary>
        /// Returns null whenever OccupancySettingsAssignmentSpecified is false, letting
        /// EmitDefaultValue = false leave the member out of JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "OccupancySettingsAssignment", EmitDefaultValue = false)]
        public OccupancySettingsAssignmentDefinition OccupancySettingsAssignmentForJsonSerializer
        {
            get
            {
                return this.OccupancySettingsAssignmentSpecified ? this.OccupancySettingsAssignment : null;
            }
            set
            {
                this.OccupancySettingsAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped occupancy-settings assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || OccupancySettingsAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Copies the inner assignment with its own Clone; a missing inner value stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneOccupancySettingsAssignmentDefinition(
                this.OccupancySettingsAssignment == null ? null : (OccupancySettingsAssignmentDefinition)this.OccupancySettingsAssignment.Clone());
        }


        /// <summary>
        /// Returns just this wrapper's single key; nothing from the base class list is added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.OccupancySettingsAssignmentDefinition
            };
        }
        
    }
}
