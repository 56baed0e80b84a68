/*
 * Wraps one device group definition as a message body under the DeviceGroupDefinition key. XML
 * writes it as a DeviceGroup element and JSON under the name DeviceGroup, each only when the
 * definition exists and has data. For a definition, having data means base data or at least one
 * child group or device. Clone passes a deep copy of the definition to a new body.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents one DeviceGroupDefinition.
    /// </summary>
    [XmlType(TypeName = "OneDeviceGroup")]
    [DataContract(Name = "OneDeviceGroup")]
    public class OneDeviceGroupDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDeviceGroupDefinition()
            : base()
        {
        }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDeviceGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from one DeviceGroupDefinition.
        /// </summary>
        /// <param name="deviceGroupDefinition">DeviceGroupDefinition</param>
        public OneDeviceGroupDefinition(DeviceGroupDefinition deviceGroupDefinition)
            : base()
        {
            // Goes through the property setter, so the definition is stored under the key the
            // getter reads.
            this.DeviceGroup = deviceGroupDefinition;
        }

        /// <summary>
        /// Gets or sets the device group definition data item in this instance.
        /// </summary>
        [XmlElement]
        public DeviceGroupDefinition DeviceGroup
        {
            get
            {
                return this.GetValue<DeviceGroupDefinition>(PropertyType.DeviceGroupDefinition);
            }

            set
            {
                this.UpdateValue(PropertyType.DeviceGroupDefinition, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the device group definition data item is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceGroupSpecified
        {
            get
            {
                // A definition with no base data and empty child lists is treated as absent, so it
                // is not written to XML.
                return this.DeviceGroup != null && this.DeviceGroup.HasData;
            }
        }

        /// <summary>
        /// Gets or sets the device group definition data items in this instance.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="DeviceGroup", EmitDefaultValue = false)]
        public DeviceGroupDefinition DeviceGroupForJsonSerializer
        {
            get
            {
                // Example: a definition whose only content is one child device is specified and
                // appears in the JSON. An empty definition gives null, which EmitDefaultValue
                // false skips.
                return this.DeviceGroupSpecified ? this.DeviceGroup : null;
            }

            set
            {
                this.DeviceGroup = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                return base.HasData || this.DeviceGroupSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // The definition's Clone also copies both child lists, so the new body holds its own
            // child reference objects.
            return new OneDeviceGroupDefinition(this.DeviceGroup == null ? null : (DeviceGroupDefinition)this.DeviceGroup.Clone());
        }

        /// <inheritdoc/>
        /// Overriden to restrict Values.
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the definition key is named, not the base's.
            return new PropertyType[] {
                PropertyType.DeviceGroupDefinition };
        }
    }
}
