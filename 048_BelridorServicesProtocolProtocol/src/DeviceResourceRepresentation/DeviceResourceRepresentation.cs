/*
 * Defines device contracts that keep their values in a property dictionary held by the base class.
 * Each getter and setter goes through GetValue and UpdateValue under a PropertyType key, and
 * GetAllowablePropertyTypes lists the keys each type uses. Nullable values get a second serialized
 * form, so that unset values are left out of XML and JSON. Enums cross the wire as integration
 * strings. Container types nest the smaller contracts and treat a child as present only when its
 * HasData is true. Clone copies each child through its own Clone.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Core.Utils;
    using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
    using Belridor.Services.Protocol.ProtocolDataContract.ProgressResourceRepresentation;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// DeviceHyperReference
    /// </summary>
    [XmlType]
    [DataContract(Name = "Device")]
    public class DeviceHyperReference : IdHyperReferenceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceHyperReference"/> class.
        /// </summary>
        public DeviceHyperReference()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceHyperReference"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public DeviceHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceHyperReference"/> class.
        /// </summary>
        /// <param name="id">The Id</param>
        /// <param name="name">The Name</param>
        /// <param name="href">The Href</param>
        /// <param name="sortOrder">The SortOrder</param>
        /// <param name="controlType">The ControlType</param>
        public DeviceHyperReference(int? id, string name, string href, int? sortOrder, ControlType? controlType)
        {
            // Each value goes through its property setter and so lands in the base dictionary
            // under its PropertyType key. This overload leaves AddressOnLink unset, which keeps it
            // out of HasData and out of serialization.
            this.Id = id;
            this.Name = name;
            this.Href = href;
            this.SortOrder = sortOrder;
            this.ControlType = controlType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceHyperReference"/> class.
        /// </summary>
        /// <param name="id">The Id</param>
        /// <param name="name">The Name</param>
        /// <param name="href">The Href</param>
        /// <param name="sortOrder">The SortOrder</param>
        /// <param name="addressOnLink">The AddressOnLink</param>
        /// <param name="controlType">The ControlType</param>
        public DeviceHyperReference(int? id, string name, string href, int? sortOrder, int? addressOnLink, ControlType? controlType)
        {
            // Same as the five-argument overload but also stores AddressOnLink. Clone uses this
            // overload so that all six values are carried over.
            this.Id = id;
            this.Name = name;
            this.Href = href;
            this.SortOrder = sortOrder;
            this.AddressOnLink = addressOnLink;
            this.ControlType = controlType;
        }

        /// <summary>
        /// Gets or sets the AddressOnLink
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? AddressOnLink
        {
            // Reads the dictionary entry, which is null until it is set. The JSON contract reads
            // this member directly and omits it when null, while XML goes through the non-nullable
            // form below.
            get => this.GetValue<int?>(PropertyType.AddressOnLink);
            set => this.UpdateValue(PropertyType.AddressOnLink, value);
        }

        /// <summary>
        /// Gets or sets the AddressOnLink
        /// </summary>
        [XmlAttribute(AttributeName = "AddressOnLink")]
        public int AddressOnLinkForXmlSerializer
        {
            // XmlSerializer reads this getter only when AddressOnLinkForXmlSerializerSpecified is
            // true, so an unset value writes no attribute. Read directly while AddressOnLink is
            // null, the cast throws InvalidOperationException. On deserialization the setter
            // stores the parsed int as a non-null value.
            get => (int)this.AddressOnLink;
            set => this.AddressOnLink = value;
        }

        /// <summary>
        /// Gets a value indicating whether AddressOnLink is specified.
        /// </summary>
        [XmlIgnore]
        public bool AddressOnLinkForXmlSerializerSpecified => this.AddressOnLink.HasValue;

        /// <summary>
        /// Gets or sets the ControlType
        /// </summary>
        [XmlIgnore]
        public ControlType? ControlType
        {
            get => this.GetValue<ControlType?>(PropertyType.ControlType);
            set => this.UpdateValue(PropertyType.ControlType, value);
        }

        /// <summary>
        /// Gets or sets the ControlType
        /// </summary>
        [XmlAttribute(AttributeName = "ControlType")]
        [DataMember(Name = "ControlType", EmitDefaultValue = false)]
        public string ControlTypeForSerialization
        {
            get
            {
                // Returning null when unset makes XmlSerializer skip the attribute. With
                // EmitDefaultValue false, it also keeps the member out of JSON.
                if (!this.ControlType.HasValue)
                {
                    return null;
                }

                // The enum goes out as its integration string rather than as a number, so this one
                // member serves both XML and JSON.
                return this.ControlType.Value.ToIntegrationString();
            }

            set
            {
                // Null and empty text both clear ControlType, so an empty attribute reads back the
                // same as a missing one.
                if (string.IsNullOrEmpty(value))
                {
                    this.ControlType = null;
                }
                else
                {
                    // Any other text is parsed back to the enum. What happens with text that
                    // matches no member is decided by ParseIntegrationString.
                    this.ControlType = value.ParseIntegrationString<ControlType>();
                }
            }
        }

        /// <summary>
        /// Get Has Data
        /// </summary>
        public override bool HasData => base.HasData || this.AddressOnLink.HasValue || this.ControlType.HasValue;

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Builds a fresh instance through the six-argument constructor. The nullable ints and
            // the enum copy by value. Name and Href go through Clone only when non-null, so a null
            // stays null.
            return new DeviceHyperReference(this.Id, this.Name == null ? null : (string)this.Name.Clone(), this.Href == null ? null : (string)this.Href.Clone(), this.SortOrder, this.AddressOnLink, this.ControlType);
        }

        /// <summary>
        /// ProperyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds AddressOnLink and ControlType to the base list instead of replacing it, so the
            // keys the base type accepts stay allowed.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.AddressOnLink, PropertyType.ControlType });
        }
    }

    /// <summary>
    /// A device status.
    /// </summary>
    [XmlType]
    [DataContract]
    public class DeviceStatus : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStatus"/> class.
        /// </summary>
        public DeviceStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStatus"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public DeviceStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceStatus"/> class.
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="lockState">The LockState</param>
        /// <param name="failedTransfers">The FailedTransfers</param>
        public DeviceStatus(DeviceHyperReference device, DeviceLockState? lockState, FailedTransfers failedTransfers)
        {
            // The device and failed-transfer objects are stored as given, not copied, so later
            // changes to them show through this status. Clone gives an independent copy.
            this.Device = device;
            this.LockState = lockState;
            this.FailedTransfers = failedTransfers;
        }

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [XmlElement]
        public DeviceHyperReference Device
        {
            // Stored under the DeviceHyperReference key, which also appears in
            // GetAllowablePropertyTypes below. DeviceTransfer uses the same key in its own
            // dictionary.
            get => this.GetValue<DeviceHyperReference>(PropertyType.DeviceHyperReference);
            set => this.UpdateValue(PropertyType.DeviceHyperReference, value);
        }

        /// <summary>
        /// Gets a value indicating whether Device is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceSpecified => this.Device != null && this.Device.HasData;

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Device", EmitDefaultValue = false)]
        public DeviceHyperReference DeviceForJsonSerializer
        {
            get
            {
                // DeviceSpecified is false for a null device and for one whose HasData is false,
                // such as a new DeviceHyperReference() with nothing set. Returning null then drops
                // Device from JSON, and XmlSerializer uses the same flag to drop the element.
                if (!this.DeviceSpecified)
                {
                    return null;
                }

                return this.Device;
            }

            set => this.Device = value;
        }

        /// <summary>
        /// Gets or sets the LockState
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public DeviceLockState? LockState
        {
            // Stored under the DeviceLockState key. Only the string form below is written to XML
            // or JSON.
            get => this.GetValue<DeviceLockState?>(PropertyType.DeviceLockState);
            set => this.UpdateValue(PropertyType.DeviceLockState, value);
        }

        /// <summary>
        /// Gets or sets the LockState
        /// </summary>
        [XmlElement(ElementName = "LockState")]
        [DataMember(Name = "LockState", EmitDefaultValue = false)]
        public string LockStateForSerialization
        {
            get
            {
                // A null return leaves the LockState element out of XML and, with EmitDefaultValue
                // false, out of JSON.
                if (!this.LockState.HasValue)
                {
                    return null;
                }

                return this.LockState.Value.ToIntegrationString();
            }

            set
            {
                // An empty LockState element or JSON string clears the value rather than being
                // parsed.
                if (string.IsNullOrEmpty(value))
                {
                    this.LockState = null;
                }
                else
                {
                    this.LockState = value.ParseIntegrationString<DeviceLockState>();
                }
            }
        }

        /// <summary>
        /// Gets or sets the FailedTransfers
        /// </summary>
        [XmlElement]
        public FailedTransfers FailedTransfers
        {
            // Holds the nested FailedTransfers contract. As with Device, XmlSerializer writes the
            // element only when FailedTransfersSpecified is true, which needs the child to report
            // HasData.
            get => this.GetValue<FailedTransfers>(PropertyType.FailedTransfers);
            set => this.UpdateValue(PropertyType.FailedTransfers, value);
        }

        /// <summary>
        /// Gets a value indicating whether FailedTransfers is specified.
        /// </summary>
        [XmlIgnore]
        public bool FailedTransfersSpecified => this.FailedTransfers != null && this.FailedTransfers.HasData;

        /// <summary>
        /// Gets or sets the FailedTransfers
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "FailedTransfers", EmitDefaultValue = false)]
        public FailedTransfers FailedTransfersForJsonSerializer
        {
            get
            {
                // An attached FailedTransfers whose Count was never set counts as absent, so JSON
                // gets no FailedTransfers member rather than an empty object.
                if (!this.FailedTransfersSpecified)
                {
                    return null;
                }
                
                return this.FailedTransfers;
            }

            set => this.FailedTransfers = value;
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DeviceSpecified || this.LockState.HasValue || this.FailedTransfersSpecified;

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Deep copy: each child contract that is present is cloned through its own Clone, and
            // LockState copies by value. The copy shares no child object with this status.
            return new DeviceStatus(this.Device == null ? null : (DeviceHyperReference)this.Device.Clone(), this.LockState, this.FailedTransfers == null ? null : (FailedTransfers)this.FailedTransfers.Clone());
        }

        /// <summary>
        /// Gets all of the allowable property types.
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns just the three keys behind Device, LockState and FailedTransfers, without
            // combining them with a base list.
            return new[]
            {
                PropertyType.DeviceHyperReference,
                PropertyType.DeviceLockState,
                PropertyType.FailedTransfers,
            };
        }
    }

    /// <summary>
    /// A device transfer.
    /// </summary>
    [XmlType("DeviceTransfer")]
    [DataContract(Name = "DeviceTransfer")]
    public class DeviceTransfer : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransfer"/> class.
        /// </summary>
        public DeviceTransfer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransfer"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public DeviceTransfer(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransfer"/> class.
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="steps">The Steps</param>
        /// <param name="status">The Status</param>
        public DeviceTransfer(DeviceHyperReference device, Steps steps, ProgressResourceStatus? status)
            : this(null)
        {
            // Chains to the dictionary constructor with null first, then stores each argument
            // through its setter. Device and Steps keep the caller's references.
            this.Device = device;
            this.Steps = steps;
            this.Status = status;
        }

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [XmlElement]
        public DeviceHyperReference Device
        {
            // Same key as DeviceStatus.Device, each class holding the value in its own dictionary.
            get => this.GetValue<DeviceHyperReference>(PropertyType.DeviceHyperReference);
            set => this.UpdateValue(PropertyType.DeviceHyperReference, value);
        }

        /// <summary>
        /// Gets a value indicating whether Device is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceSpecified => this.Device != null && this.Device.HasData;

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Device", EmitDefaultValue = false)]
        public DeviceHyperReference DeviceForJsonSerializer
        {
            get
            {
                // A device that is null or has no data leaves JSON without a Device member.
                // XmlSerializer skips the element through the same DeviceSpecified flag.
                if (!this.DeviceSpecified)
                {
                    return null;
                }

                return this.Device;
            }

            set => this.Device = value;
        }

        /// <summary>
        /// Gets or sets the Steps
        /// </summary>
        [XmlElement]
        public Steps Steps
        {
            // Holds the completed and total step counts as a nested Steps contract.
            get => this.GetValue<Steps>(PropertyType.Steps);
            set => this.UpdateValue(PropertyType.Steps, value);
        }

        /// <summary>
        /// Gets a value indicating whether Steps is specified.
        /// </summary>
        [XmlIgnore]
        public bool StepsSpecified => this.Steps != null && this.Steps.HasData;

        /// <summary>
        /// Gets or sets the Steps
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Steps", EmitDefaultValue = false)]
        public Steps StepsForJsonSerialization
        {
            get
            {
                // A Steps with neither Completed nor Total set is treated as absent. For example,
                // new Steps() gives no Steps member in JSON and no element in XML.
                if (!this.StepsSpecified)
                {
                    return null;
                }

                return this.Steps;
            }

            set => this.Steps = value;
        }

        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        [XmlIgnore]
        public ProgressResourceStatus? Status
        {
            // Stored under the Status key. Only the string form below is serialized.
            get => this.GetValue<ProgressResourceStatus?>(PropertyType.Status);
            set => this.UpdateValue(PropertyType.Status, value);
        }

        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        [XmlElement(ElementName = "Status")]
        [DataMember(Name = "Status", EmitDefaultValue = false)]
        public string StatusForSerialization
        {
            get
            {
                // Same conversion as the other enum string forms, with the null case written last.
                // An unset status yields null, so both the element and the JSON member are
                // omitted.
                if (this.Status.HasValue)
                {
                    return this.Status.Value.ToIntegrationString();
                }

                return null;
            }

            set
            {
                // Null or empty input stores null, and any other text is parsed to the enum. The
                // cast on the null branch gives both arms of the conditional the nullable type.
                var valueToSet = !string.IsNullOrEmpty(value)
                                        ? value.ParseIntegrationString<ProgressResourceStatus>()
                                        : (ProgressResourceStatus?)null;

                this.Status = valueToSet;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DeviceSpecified || this.StepsSpecified || this.Status.HasValue;

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Clones Device and Steps when present and copies Status by value, passing all three
            // to the three-argument constructor.
            return new DeviceTransfer(this.Device == null ? null : (DeviceHyperReference)this.Device.Clone(), this.Steps == null ? null : (Steps)this.Steps.Clone(), this.Status);
        }

        /// <summary>
        /// Gets all of the allowable property types.
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the three keys behind Device, Steps and Status.
            return new[]
            {
                PropertyType.DeviceHyperReference,
                PropertyType.Steps,
                PropertyType.Status,
            };
        }
    }

    /// <summary>
    /// FailedTransfers
    /// </summary>
    [XmlType]
    [DataContract]
    public class FailedTransfers : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailedTransfers"/> class.
        /// </summary>
        public FailedTransfers()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailedTransfers"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public FailedTransfers(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FailedTransfers"/> class.
        /// </summary>
        /// <param name="count">The Count</param>
        public FailedTransfers(int? count)
        {
            // A null count leaves the value unset, and HasData is then false unless the base
            // reports data.
            this.Count = count;
        }

        /// <summary>
        /// Gets or sets the Count
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Count
        {
            // The JSON contract reads this nullable member directly and omits it when null.
            get => this.GetValue<int?>(PropertyType.Count);
            set => this.UpdateValue(PropertyType.Count, value);
        }

        /// <summary>
        /// Gets or sets the Count
        /// </summary>
        [XmlElement(ElementName = "Count")]
        public int CountForXmlSerializer
        {
            // Converts between the stored nullable and the int XML element. The cast throws
            // InvalidOperationException when Count is null, so Count must be set before this
            // getter is read.
            get => (int)this.Count;
            set => this.Count = value;
        }

        /// <summary>
        /// Gets a value indicating whether Count is specified.
        /// </summary>
        [XmlIgnore]
        public bool CountSpecified => this.Count.HasValue;

        /// <summary>
        /// Gets a value indicating whether CountForXmlSerializer is specified.
        /// </summary>
        [XmlIgnore]
        public bool CountForXmlSerializerSpecified => this.CountSpecified;

        /// <summary>
        /// Get Has Data
        /// </summary>
        public override bool HasData => base.HasData || this.CountSpecified;

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Count is a nullable int, so handing it to the constructor gives a fully independent
            // copy.
            return new FailedTransfers(this.Count);
        }

        /// <summary>
        /// ProperyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Count is the only key this contract holds.
            return new[] { PropertyType.Count };
        }
    }

    /// <summary>
    /// MultipleDevices
    /// </summary>
    [XmlType("MultipleDevices")]
    [DataContract(Name = "MultipleDevices")]
    public class MultipleDeviceDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleDeviceDefinitions"/> class.
        /// </summary>
        public MultipleDeviceDefinitions()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleDeviceDefinitions"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public MultipleDeviceDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor has run and sets Devices to a new empty list.
            // DevicesSpecified and Clone read Devices.Count and Devices.ForEach without checking
            // for null.
            this.CreateCollections();
        }

        /// <summary>
        /// Gets or sets the Devices
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Device")]
        public List<DeviceDefinition> Devices
        {
            // One list stored under the DeviceDefinitions key. In XML it becomes a Devices element
            // holding one Device element per entry.
            get => this.GetValue<List<DeviceDefinition>>(PropertyType.DeviceDefinitions);
            set => this.UpdateValue(PropertyType.DeviceDefinitions, value);
        }

        /// <summary>
        /// Gets a value indicating whether Devices is specified.
        /// </summary>
        [XmlIgnore]
        public bool DevicesSpecified => this.Devices.Count != 0;

        /// <summary>
        /// Gets or sets the Devices
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Devices", EmitDefaultValue = false)]
        public List<DeviceDefinition> DevicesForJsonSerialization
        {
            get
            {
                // An empty list counts as unspecified, so JSON omits Devices and XML, through
                // DevicesSpecified, omits the wrapper. With three definitions, both formats carry
                // all three in list order.
                if (!this.DevicesSpecified)
                {
                    return null;
                }

                return this.Devices;
            }

            set => this.Devices = value;
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DevicesSpecified;

        /// <summary>
        /// ProperyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the DeviceDefinitions key is listed.
            return new[] { PropertyType.DeviceDefinitions };
        }

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // The parameterless constructor gives the copy its own empty Devices list to fill.
            var deviceDefinitions = new MultipleDeviceDefinitions();
            // Each definition is cloned and appended in order, so the copy has the same count and
            // order but shares no DeviceDefinition instance.
            this.Devices.ForEach(deviceDefinition => deviceDefinitions.Devices.Add((DeviceDefinition)deviceDefinition.Clone()));
            return deviceDefinitions;
        }

        /// <summary>
        /// Initialize Object
        /// </summary>
        protected override void Initialize()
        {
            // The base step runs first, then the list is recreated.
            base.Initialize();

            // Recreating the list here means that whenever Initialize runs, Devices is left as an
            // empty list rather than null.
            this.CreateCollections();
        }

        /// <summary>
        /// Create Collections
        /// </summary>
        private void CreateCollections()
        {
            // The target type List<DeviceDefinition> makes this collection expression a new empty
            // list, which is stored through the Devices setter.
            this.Devices = [];
        }
    }

    /// <summary>
    /// MultipleDeviceStatus
    /// </summary>
    [XmlType("MultipleDeviceStatus")]
    [DataContract(Name = "MultipleDeviceStatus")]
    public class MultipleDeviceStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleDeviceStatus"/> class.
        /// </summary>
        public MultipleDeviceStatus()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleDeviceStatus"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public MultipleDeviceStatus(PropertyValueDictionary values)
            : base(values)
        {
            // As in MultipleDeviceDefinitions, the list is set after the base constructor has run,
            // so DeviceStatuses starts as an empty list.
            this.CreateCollections();
        }

        /// <summary>
        /// Gets or sets the DeviceStatuses
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DeviceStatus")]
        public List<DeviceStatus> DeviceStatuses
        {
            // In XML, a DeviceStatuses element wraps one DeviceStatus element per entry.
            get => this.GetValue<List<DeviceStatus>>(PropertyType.DeviceStatuses);
            set => this.UpdateValue(PropertyType.DeviceStatuses, value);
        }

        /// <summary>
        /// Gets a value indicating whether DeviceStatuses is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceStatusesSpecified => this.DeviceStatuses.Count != 0;

        /// <summary>
        /// Gets or sets the DeviceStatuses
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DeviceStatuses", EmitDefaultValue = false)]
        public List<DeviceStatus> DeviceStatusesForJsonSerialization
        {
            get
            {
                // An empty list is treated as absent in both formats. A list of, say, two statuses
                // serializes both of them, even one whose own HasData is false, because only the
                // count is checked.
                if (!this.DeviceStatusesSpecified)
                {
                    return null;
                }

                return this.DeviceStatuses;
            }

            set => this.DeviceStatuses = value;
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DeviceStatusesSpecified;

        /// <summary>
        /// ProperyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the DeviceStatuses key is listed.
            return new[]
            {
                PropertyType.DeviceStatuses,
            };
        }

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // The new instance brings its own empty list.
            var multipleDeviceStatuses = new MultipleDeviceStatus();
            // Clones each status, which in turn clones its device and failed-transfer children,
            // and appends them in the original order.
            this.DeviceStatuses.ForEach(deviceStatus => multipleDeviceStatuses.DeviceStatuses.Add((DeviceStatus)deviceStatus.Clone()));
            return multipleDeviceStatuses;
        }

        /// <summary>
        /// Initialize Object
        /// </summary>
        protected override void Initialize()
        {
            // The base step runs first, then the list is rebuilt, as in MultipleDeviceDefinitions.
            base.Initialize();

            this.CreateCollections();
        }

        /// <summary>
        /// Create Collections
        /// </summary>
        private void CreateCollections()
        {
            // A new empty List<DeviceStatus> from a collection expression.
            this.DeviceStatuses = [];
        }
    }

    /// <summary>
    /// OneDeviceCommand
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneDeviceCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceCommand"/> class.
        /// </summary>
        public OneDeviceCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceCommand"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public OneDeviceCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceCommand"/> class.
        /// </summary>
        /// <param name="command">The DeviceCommand</param>
        public OneDeviceCommand(DeviceCommand command)
        {
            // Stores the given command without copying it.
            this.DeviceCommand = command;
        }

        /// <summary>
        /// Gets or sets the DeviceCommand
        /// </summary>
        [XmlElement]
        public DeviceCommand DeviceCommand
        {
            // Stored under the Command key. The JSON member is also named Command, while the XML
            // element keeps the property name DeviceCommand.
            get => this.GetValue<DeviceCommand>(PropertyType.Command);
            set => this.UpdateValue(PropertyType.Command, value);
        }

        /// <summary>
        /// Gets a value indicating whether DeviceCommand is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceCommandSpecified => this.DeviceCommand != null && this.DeviceCommand.HasData;

        /// <summary>
        /// Gets or sets the DeviceCommand
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public DeviceCommand DeviceCommandForJsonSerializer
        {
            get
            {
                // A command whose HasData is false is treated as absent. It leaves no Command
                // member in JSON and, through DeviceCommandSpecified, no element in XML.
                if (!this.DeviceCommandSpecified)
                {
                    return null;
                }

                return this.DeviceCommand;
            }

            set => this.DeviceCommand = value;
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DeviceCommandSpecified;

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Clones the command when one is present. A null command gives a copy with no command
            // set.
            return new OneDeviceCommand(this.DeviceCommand == null ? null : (DeviceCommand)this.DeviceCommand.Clone());
        }

        /// <summary>
        /// PropertyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Command is the only key for this body.
            return new[] { PropertyType.Command };
        }
    }

    /// <summary>
    /// OneDevice
    /// </summary>
    [XmlType("OneDevice")]
    [DataContract(Name = "OneDevice")]
    public class OneDeviceDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceDefinition"/> class.
        /// </summary>
        public OneDeviceDefinition()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceDefinition"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public OneDeviceDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceDefinition"/> class.
        /// </summary>
        /// <param name="deviceDefinition">The DeviceDefinition</param>
        public OneDeviceDefinition(DeviceDefinition deviceDefinition)
        {
            // Stores the definition reference as given.
            this.Device = deviceDefinition;
        }

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [XmlElement]
        public DeviceDefinition Device
        {
            // Stored under the singular DeviceDefinition key, not the list key that
            // MultipleDeviceDefinitions uses.
            get => this.GetValue<DeviceDefinition>(PropertyType.DeviceDefinition);
            set => this.UpdateValue(PropertyType.DeviceDefinition, value);
        }

        /// <summary>
        /// Gets a value indicating whether Device is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceSpecified => this.Device != null && this.Device.HasData;

        /// <summary>
        /// Gets or sets the Device
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Device", EmitDefaultValue = false)]
        public DeviceDefinition DeviceForJsonSerializer
        {
            get
            {
                // A definition with no data counts as absent in both JSON and XML.
                if (!this.DeviceSpecified)
                {
                    return null;
                }

                return this.Device;
            }

            set => this.Device = value;
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DeviceSpecified;

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Clones the definition when present and otherwise passes null.
            return new OneDeviceDefinition(this.Device == null ? null : (DeviceDefinition)this.Device.Clone());
        }

        /// <summary>
        /// ProperyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // DeviceDefinition is the only key for this body.
            return new[] { PropertyType.DeviceDefinition };
        }
    }

    /// <summary>
    /// OneDeviceStatus
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneDeviceStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceStatus"/> class.
        /// </summary>
        public OneDeviceStatus()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceStatus"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public OneDeviceStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneDeviceStatus"/> class.
        /// </summary>
        /// <param name="deviceStatus">The DeviceStatus</param>
        public OneDeviceStatus(DeviceStatus deviceStatus)
        {
            // Stores the given status reference as it is.
            this.DeviceStatus = deviceStatus;
        }

        /// <summary>
        /// Gets or sets the DeviceStatus
        /// </summary>
        [XmlElement]
        public DeviceStatus DeviceStatus
        {
            // Stored under the singular DeviceStatus key, separate from the DeviceStatuses key
            // that MultipleDeviceStatus uses.
            get => this.GetValue<DeviceStatus>(PropertyType.DeviceStatus);
            set => this.UpdateValue(PropertyType.DeviceStatus, value);
        }

        /// <summary>
        /// Gets a value indicating whether DeviceStatus is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceStatusSpecified => this.DeviceStatus != null && this.DeviceStatus.HasData;

        /// <summary>
        /// Gets or sets the DeviceStatus
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DeviceStatus", EmitDefaultValue = false)]
        public DeviceStatus DeviceStatusForJsonSerializer
        {
            get
            {
                // A status with no device, lock state or failed-transfer data counts as absent. It
                // is omitted from JSON and, through DeviceStatusSpecified, from XML.
                if (!this.DeviceStatusSpecified)
                {
                    return null;
                }

                return this.DeviceStatus;
            }

            set => this.DeviceStatus = value;
        }

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.DeviceStatusSpecified;

        /// <summary>
        /// Object.Clone
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Hands off to DeviceStatus.Clone, which deep-copies the children.
            return new OneDeviceStatus(this.DeviceStatus == null ? null : (DeviceStatus)this.DeviceStatus.Clone());
        }

        /// <summary>
        /// PropertyValueObjectBase.GetAllowablePropertyTypes
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // DeviceStatus is the only key.
            return new[] { PropertyType.DeviceStatus };
        }
    }

    /// <summary>
    /// A retransfer configuration parameters.
    /// </summary>
    [XmlType]
    [DataContract]
    public class RetransferConfigurationParameters : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RetransferConfigurationParameters"/> class.
        /// </summary>
        public RetransferConfigurationParameters()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetransferConfigurationParameters"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public RetransferConfigurationParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RetransferConfigurationParameters"/> class.
        /// </summary>
        /// <param name="force">The Force</param>
        public RetransferConfigurationParameters(bool? force)
            : this((PropertyValueDictionary)null)
        {
            // Chains to the dictionary constructor with null, then stores Force. A null argument
            // leaves Force unset.
            this.Force = force;
        }

        /// <summary>
        /// Gets or sets the Force
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? Force
        {
            // The JSON contract reads this nullable member and omits it when null.
            get => this.GetValue<bool?>(PropertyType.Force);
            set => this.UpdateValue(PropertyType.Force, value);
        }

        /// <summary>
        /// Gets or sets the Force
        /// </summary>
        [XmlElement(ElementName = "Force")]
        public bool ForceForXmlSerializer
        {
            // XmlSerializer reads this only while ForceForXmlSerializerSpecified is true, so an
            // unset Force writes no element. Read directly while Force is null, the cast throws
            // InvalidOperationException. A false value still counts as specified: Force = false
            // writes a Force element containing false.
            get => (bool)this.Force;
            set => this.Force = value;
        }
            
        /// <summary>
        /// Gets a value indicating whether Force is specified.
        /// </summary>
        [XmlIgnore]
        public bool ForceForXmlSerializerSpecified => this.Force.HasValue;

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.ForceForXmlSerializerSpecified;

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Force is a nullable bool, so the copy holds its own value.
            return new RetransferConfigurationParameters(this.Force);
        }

        /// <summary>
        /// Gets all of the allowable property types.
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Force is the only key.
            return new[] { PropertyType.Force };
        }
    }

    /// <summary>
    /// A device transfer steps.
    /// </summary>
    [XmlType("Steps")]
    [DataContract(Name = "Steps")]
    public class Steps : PropertyValueObjectBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Steps"/> class.
        /// </summary>
        public Steps()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Steps"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public Steps(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Steps"/> class.
        /// </summary>
        /// <param name="completed">The Completed.</param>
        /// <param name="total">The Total.</param>
        public Steps(int? completed, int? total)
            : this(null)
        {
            // Either count may be null. Each is stored through its own setter and drives its own
            // Specified flag.
            this.Completed = completed;
            this.Total = total;
        }

        /// <summary>
        /// Gets or sets the Completed
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Completed
        {
            // Read by the JSON contract, which omits it when null.
            get => this.GetValue<int?>(PropertyType.Completed);
            set => this.UpdateValue(PropertyType.Completed, value);
        }

        /// <summary>
        /// Gets or sets the Completed
        /// </summary>
        [XmlElement(ElementName = "Completed")]
        public int CompletedForXmlSerializer
        {
            // XmlSerializer reads this only while CompletedForXmlSerializerSpecified is true. A
            // direct read while Completed is null throws InvalidOperationException.
            get => (int)this.Completed;
            set => this.Completed = value;
        }
            
        /// <summary>
        /// Gets a value indicating whether Completed is specified.
        /// </summary>
        [XmlIgnore]
        public bool CompletedForXmlSerializerSpecified => this.Completed.HasValue;

        /// <summary>
        /// Gets or sets the Total
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Total
        {
            // Read by the JSON contract, which omits it when null.
            get => this.GetValue<int?>(PropertyType.Total);
            set => this.UpdateValue(PropertyType.Total, value);
        }

        /// <summary>
        /// Gets or sets the Total
        /// </summary>
        [XmlElement(ElementName = "Total")]
        public int TotalForXmlSerializer
        {
            // Guarded the same way by TotalForXmlSerializerSpecified. For example, new Steps(3,
            // null) writes Completed as 3 and no Total element, and HasData is true because one
            // flag is set.
            get => (int)this.Total;
            set => this.Total = value;
        }
            
        /// <summary>
        /// Gets a value indicating whether Total is specified.
        /// </summary>
        [XmlIgnore]
        public bool TotalForXmlSerializerSpecified => this.Total.HasValue;

        /// <summary>
        /// Gets a value indicating whether the object has data.
        /// </summary>
        public override bool HasData => base.HasData || this.CompletedForXmlSerializerSpecified || this.TotalForXmlSerializerSpecified;

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns>Cloned Object</returns>
        public override object Clone()
        {
            // Both values are nullable ints, so the copy holds its own values.
            return new Steps(this.Completed, this.Total);
        }

        /// <summary>
        /// Gets all of the allowable property types.
        /// </summary>
        /// <returns>Enumeration of all valid allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Completed and Total are the two keys.
            return new[] { PropertyType.Completed, PropertyType.Total };
        }
    }
}
