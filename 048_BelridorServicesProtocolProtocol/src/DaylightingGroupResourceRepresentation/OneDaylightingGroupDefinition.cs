/*
 * Wraps one daylighting group definition as a message body under the DaylightingGroupDefinition
 * key. It goes to XML as a DaylightingGroup element and to JSON under the same name, in both cases
 * only when the group exists and has data. Clone gives the new body a copy of the group.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents one DaylightingGroupDefinition.
    /// </summary>
    [XmlType(TypeName = "OneDaylightingGroup")]
    [DataContract(Name = "OneDaylightingGroup")]
    public class OneDaylightingGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDaylightingGroupDefinition()
            : base()
        {
        }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDaylightingGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from one DaylightingGroupDefinition.
        /// </summary>
        /// <param name="sequenceDefinition">DaylightingGroupDefinition</param>
        public OneDaylightingGroupDefinition(DaylightingGroupDefinition sequenceDefinition)
            : base()
        {
            // Stored through the property setter, so the getter and the JSON helper see the same
            // value.
            this.DaylightingGroup = sequenceDefinition;
        }

        /// <summary>
        /// Gets or sets the daylighting group definition data item in this instance.
        /// </summary>
        [XmlElement]
        public DaylightingGroupDefinition DaylightingGroup
        {
            get
            {
                return this.GetValue<DaylightingGroupDefinition>(PropertyType.DaylightingGroupDefinition);
            }

            set
            {
                this.UpdateValue(PropertyType.DaylightingGroupDefinition, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the DaylightingGroupDefinition is specified.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingGroupSpecified
        {
            get
            {
                // A group has data when its base reports data or an area is set, so a group with
                // neither is treated as absent and is not written to XML.
                return this.DaylightingGroup != null && this.DaylightingGroup.HasData;
            }
        }

        /// <summary>
        /// Gets or sets the daylighting group definition data items in this instance.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="DaylightingGroup", EmitDefaultValue = false)]
        public DaylightingGroupDefinition DaylightingGroupForJsonSerializer
        {
            get
            {
                // Null for an unspecified group, which EmitDefaultValue false keeps out of the
                // JSON.
                return this.DaylightingGroupSpecified ? this.DaylightingGroup : null;
            }

            set
            {
                this.DaylightingGroup = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // Example: wrapping a group that holds only an area gives true.
                return base.HasData || this.DaylightingGroupSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // A null group stays null; otherwise the group's Clone copies its id, href and area
            // into a new group.
            return new OneDaylightingGroupDefinition(this.DaylightingGroup == null ? null : (DaylightingGroupDefinition)this.DaylightingGroup.Clone());
        }

        /// <inheritdoc/>
        /// Overriden to restrict Values.
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the group key is named, not the base's.
            return new PropertyType[] {
                PropertyType.DaylightingGroupDefinition };
        }
    }
}
