/*
 * Wraps one OccupancySensorSettingsAssignmentDefinition as an ICommuniqueBody message body. Unlike
 * the sibling wrappers, its key is PropertyType.OccupancySensorSettingsAssignment, without the
 * Definition suffix. The inner object reaches XML as an OccupancySensorSettingsAssignment element
 * and JSON as a same-named member only when it holds data. HasData and Clone both depend on the
 * inner object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    [DataContract(Name = "OneOccupancySensorSettingsAssignment")]
    [XmlType(TypeName = "OneOccupancySensorSettingsAssignment")]
    public class OneOccupancySensorSettingsAssignmentDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneOccupancySensorSettingsAssignmentDefinition()
        {
        }

        public OneOccupancySensorSettingsAssignmentDefinition(PropertyValueDictionary values) : base(values)
        {
        }
        /// <summary>
        /// Stores the given sensor-settings assignment through the property setter, under the same
        /// key the getter reads.
        /// </summary>
        public OneOccupancySensorSettingsAssignmentDefinition(OccupancySensorSettingsAssignmentDefinition occupancySensorSettingsAssignmentDefinition)
        {
            this.OccupancySensorSettingsAssignment = occupancySensorSettingsAssignmentDefinition;
        }

        #region properties

        [XmlElement]
        public OccupancySensorSettingsAssignmentDefinition OccupancySensorSettingsAssignment
        {
            get
            {
                return GetValue<OccupancySensorSettingsAssignmentDefinition>(PropertyType.OccupancySensorSettingsAssignment);
            }
            set
            {
                UpdateValue(PropertyType.OccupancySensorSettingsAssignment, value);
            }
        }

        /// <summary>
        /// True only for a non-null inner object that reports HasData. An empty sensor-settings
        /// object is thus neither written to XML nor to JSON, and it does not count as data here.
        /// </summary>
        [XmlIgnore]
        public bool OccupancySensorSettingsAssignmentSpecified
        {
            get
            {
                return this.OccupancySensorSettingsAssignment != null && this.OccupancySensorSettingsAssignment.HasData;
            }
        }

        /// <summary>
        /// Gives JSON the inner object only when OccupancySensorSettingsAssignmentSpecified holds;
        /// otherwise null, which EmitDefaultValue = false omits.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "OccupancySensorSettingsAssignment", EmitDefaultValue = false)]
        public OccupancySensorSettingsAssignmentDefinition OccupancySensorSettingsAssignmentForJsonSerializer
        {
            get
            {
                return this.OccupancySensorSettingsAssignmentSpecified ? this.OccupancySensorSettingsAssignment : null;
            }
            set
            {
                this.OccupancySensorSettingsAssignment = value;
            }
        }
        #endregion properties

        /// <summary>
        /// True when the base reports data or the wrapped sensor-settings assignment has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData
                    || OccupancySensorSettingsAssignmentSpecified
                    ;
            }
        }

        /// <summary>
        /// Deep-copies the inner object with its own Clone; null stays null.
        /// </summary>
        public override object Clone()
        {
            return new OneOccupancySensorSettingsAssignmentDefinition(
                this.OccupancySensorSettingsAssignment == null ? null : (OccupancySensorSettingsAssignmentDefinition)this.OccupancySensorSettingsAssignment.Clone());
        }
        /// <summary>
        /// Only the sensor-settings key, which must match the one GetValue and UpdateValue use
        /// above; no keys from the base are added.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.OccupancySensorSettingsAssignment
            };
        }
        
    }
}
