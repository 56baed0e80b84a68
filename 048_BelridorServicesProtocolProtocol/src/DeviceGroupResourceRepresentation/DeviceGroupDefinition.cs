/*
 * Holds one device group as an id-and-href item with two child lists: references to child device
 * groups and references to devices. Each list is kept in the base's property store under its own
 * PropertyType key, read through GetValue and written through UpdateValue. For XML, each list
 * property is paired with a Specified flag that leaves empty lists out. For JSON, a separate
 * helper property hands the serializer null instead of an empty list, so the member is dropped.
 * Clone builds a deep copy, and the lists must exist, which CreateCollections ensures, before they
 * are read.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// The device group definition data item.
    /// </summary>
    [XmlType(TypeName="DeviceGroup")]
    [DataContract(Name = "DeviceGroup")]
    public class DeviceGroupDefinition : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public DeviceGroupDefinition()
            : base()
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public DeviceGroupDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Gives each child list the pairs did not supply an empty list once the base has taken
            // the pairs, so the list getters and Specified flags find a list.
            this.CreateCollections();
        }

        /// <summary>
        /// Create from id, name and href.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="href"></param>
        public DeviceGroupDefinition(int? id, string name, string href)
        {
            this.Id = id;
            this.Name = name;
            this.Href = href;
            // The lists are created last, and Clone relies on them being present and empty so it
            // can add copied children straight into them.
            this.CreateCollections();
        }
        
        /// <summary>
        /// Gets or sets the child device groups.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName= "DeviceGroup")]
        public List<DeviceGroupHyperReference> ChildDeviceGroup
        {
            get
            {
                return this.GetValue<List<DeviceGroupHyperReference>>(PropertyType.ChildDeviceGroup);
            }

            set
            {
                this.UpdateValue(PropertyType.ChildDeviceGroup, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the child device groups are specified.
        /// </summary>
        [XmlIgnore]
        public bool ChildDeviceGroupSpecified
        {
            get
            {
                // Count is read with no null test, so this expects CreateCollections to have run.
                // XmlSerializer reads a public bool named after a member plus Specified to decide
                // whether to write that member, so an empty list is left out of the XML.
                return this.ChildDeviceGroup.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the child device groups.  Helper property for Json serialization.    
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ChildDeviceGroup", EmitDefaultValue = false)]
        public List<DeviceGroupHyperReference> ChildDeviceGroupForJsonSerialization
        {
            get
            {
                // DataContract serialization writes only DataMember members and, with
                // EmitDefaultValue false, skips null ones. Example: zero child groups gives null
                // and no ChildDeviceGroup key in the JSON, while two child groups give the list
                // itself.
                return this.ChildDeviceGroupSpecified ? this.ChildDeviceGroup : null;
            }

            set
            {
                // Assigns to the same stored value as ChildDeviceGroup, so XML and JSON share one
                // list.
                this.ChildDeviceGroup = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the child devices.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Device")]
        public List<DeviceHyperReference> ChildDevice
        {
            get
            {
                return this.GetValue<List<DeviceHyperReference>>(PropertyType.ChildDevice);
            }

            set
            {
                this.UpdateValue(PropertyType.ChildDevice, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the child devices are specified.
        /// </summary>
        [XmlIgnore]
        public bool ChildDeviceSpecified
        {
            get
            {
                // Same rule as ChildDeviceGroupSpecified: an empty device list is left out of the
                // XML.
                return this.ChildDevice.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the child devices.  Helper property for Json serialization.    
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ChildDevice", EmitDefaultValue = false)]
        public List<DeviceHyperReference> ChildDeviceForJsonSerialization
        {
            get
            {
                // Null for an empty list keeps the ChildDevice key out of the JSON.
                return this.ChildDeviceSpecified ? this.ChildDevice : null;
            }

            set
            {
                this.ChildDevice = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // Example: a group with no base data but one child device reports true, and a
                // group with no base data and two empty lists reports false.
                return base.HasData || this.ChildDeviceGroupSpecified || this.ChildDeviceSpecified;
            }
        }
        
        /// <inheritdoc/>
        public override object Clone()
        {
            // The three-argument constructor gives the copy its own empty lists. Name and href are
            // cloned only when not null, since calling Clone on a null string would throw.
            DeviceGroupDefinition clone = new DeviceGroupDefinition(
                this.Id,
                this.Name == null ? null : (string)this.Name.Clone(),
                this.Href == null ? null : (string)this.Href.Clone());
            // Each child reference is cloned and added in the same order, so the copy holds its
            // own reference objects rather than this group's.
            this.ChildDeviceGroup.ForEach(deviceGroupHyperReference => clone.ChildDeviceGroup.Add((DeviceGroupHyperReference)deviceGroupHyperReference.Clone()));
            this.ChildDevice.ForEach(deviceHyperReference => clone.ChildDevice.Add((DeviceHyperReference)deviceHyperReference.Clone()));
            return clone;
        }

        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds the two child list keys to whatever keys the base names.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { 
                PropertyType.ChildDeviceGroup, 
                PropertyType.ChildDevice});
        }
        
        /// <inheritdoc/>
        protected override void Initialize()
        {
            // Base initialization comes first and the lists are made after it, so a reinitialized
            // group ends with two empty lists.
            base.Initialize();
            this.CreateCollections();
        }

        /// <summary>
        /// Create empty collections if not already done.
        /// </summary>
        private void CreateCollections()
        {
            if (this.ChildDeviceGroup == null)
            {
                this.ChildDeviceGroup = new List<DeviceGroupHyperReference>();
            }

            if (this.ChildDevice == null)
            {
                this.ChildDevice = new List<DeviceHyperReference>();
            }
        }
    }
}
