/*
 * Wraps a list of device group definitions as one message body, stored in the base's property
 * store under the DeviceGroupDefinitions key. For XML the list is written as DeviceGroup elements
 * and is left out when empty through DeviceGroupsSpecified. For JSON a helper property returns
 * null for an empty list, so the member is omitted. Both constructors end by giving the body an
 * empty list when it has none, and Clone rebuilds that list from a copy of every definition.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents multiple DeviceGroupDefinitions.
    /// </summary>
    [XmlType(TypeName = "MultipleDeviceGroups")]
    [DataContract(Name = "MultipleDeviceGroups")]
    public class MultipleDeviceGroupDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public MultipleDeviceGroupDefinitions()
            : this((PropertyValueDictionary)null)
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public MultipleDeviceGroupDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // The parameterless constructor also passes through here with a null dictionary, so
            // every instance starts with an empty list.
            this.CreateCollections();
        }

        /// <summary>
        /// Gets or sets the device group definition data items in this instance.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName= "DeviceGroup")]
        public List<DeviceGroupDefinition> DeviceGroups
        {
            get
            {
                return this.GetValue<List<DeviceGroupDefinition>>(PropertyType.DeviceGroupDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.DeviceGroupDefinitions, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the device groups are specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceGroupsSpecified
        {
            get
            {
                // Count is read with no null test. Empty lists are left out of the XML because
                // XmlSerializer honours this Specified flag.
                return this.DeviceGroups.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the device groups to export/import for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DeviceGroups", EmitDefaultValue = false)]
        public List<DeviceGroupDefinition> DeviceGroupsForJsonSerialization
        {
            get
            {
                // Null for an empty list, together with EmitDefaultValue false, keeps the
                // DeviceGroups key out of the JSON.
                return this.DeviceGroupsSpecified ? this.DeviceGroups : null;
            }

            set
            {
                this.DeviceGroups = value ?? new List<DeviceGroupDefinition>();
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // True as soon as one definition is in the list, even if that definition holds no
                // data itself.
                return base.HasData || this.DeviceGroupsSpecified;
            }
        }

        /// <inheritdoc/>
        /// Overriden to restrict Values.
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Unlike the definitions, this does not concatenate the base's keys, so the list key
            // is the only one named.
            return new PropertyType[] {
                PropertyType.DeviceGroupDefinitions };
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // The new body already holds an empty list, and each definition's deep copy is added
            // to it in order. Example: three groups in gives three fresh groups out, each with its
            // own child lists.
            MultipleDeviceGroupDefinitions clone = new MultipleDeviceGroupDefinitions();
            this.DeviceGroups.ForEach(deviceGroupDefinition => clone.DeviceGroups.Add((DeviceGroupDefinition)deviceGroupDefinition.Clone()));
            return clone;
        }
        
        /// <inheritdoc/>
        protected override void Initialize()
        {
            // Base first, then the list, so reinitialization leaves an empty list.
            base.Initialize();
            this.CreateCollections();
        }

        /// <summary>
        /// Create empty collections if not already done.
        /// </summary>
        private void CreateCollections()
        {
            if (this.DeviceGroups == null)
            {
                this.DeviceGroups = new List<DeviceGroupDefinition>();
            }
        }
    }
}
