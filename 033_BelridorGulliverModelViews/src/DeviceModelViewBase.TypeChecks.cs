/*
 * Wraps one device domain object for the WPF layer. It turns the device's type, family and class
 * into yes/no checks, and exposes its connections, colours, power figures and firmware state as
 * bindable values. Most properties read straight through to Device, ModelInfo, the control-station
 * or enclosure info objects, or the runtime domain object, and related domain objects come back
 * wrapped in model views. Child collections and engraving dictionaries are built on first read and
 * then kept, so later source changes reach them only through their own collections or by resetting
 * the cached field. Collection-changed handlers keep the IR keypad button list current and pass
 * sensor connection changes on to subscribed delegates.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;

    using InfoObjects;

    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;

    using Belridor.Gulliver.CoreInfrastructure;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// This class contains the MV specific properties and methods for any device
    /// and provides the interface for performing activities on any device. Activities
    /// in this case means, operations concerning Read/Write and sending commands to a device.
    /// </summary>
    public partial class DeviceModelViewBase : AssignableObjectModelViewBase, IDeviceProperties, IDeviceModel, IProgrammableGroup, IActivatableObjectModelView, IPegasusFirmwareUpgradableObject, IFirmwareUpgradableObject, IContextAware, INotifyPropertyChanged, ILinkAssignableModelView, IDomainObjectModelView, IControllable
    {
        #region Public Properties
        /// <summary>
        /// Gets or sets the engravings of the keypad buttons, keyed by button number.
        /// </summary>
        /// <value>
        /// The keypad button engravings.
        /// </value>
        public IDictionary<uint, EngravingData> KeypadButtonEngravings
        {
            // Reading calls InitializeKeypadButtonEngravingData first, so the dictionary is filled
            // on first access and the same instance is returned on later reads.
            get
            {
                this.InitializeKeypadButtonEngravingData();

                return this.keypadButtonEngravings;
            }

            protected set
            {
                // Assigning null makes the next read rebuild the dictionary through
                // InitializeKeypadButtonEngravingData. Any assignment raises the notification,
                // even when the value is unchanged.
                this.keypadButtonEngravings = value;
                this.OnPropertyChanged("KeypadButtonEngravings");
            }
        }

        /// <summary>
        /// Gets a new list of keypad button engravings based only on user text labels.
        /// </summary>
        /// <value> The list of user button engravings. </value>
        public IDictionary<uint, EngravingData> KeypadButtonUserEngravings
        {
            get
            {
                // A new dictionary is built on every read and nothing is cached. Each access walks
                // all keypad buttons, and edits to the returned dictionary are not kept anywhere.
                var userEngravings = new Dictionary<uint, EngravingData>();
                foreach (var keypadButtonModelView in this.KeypadButtonModelViewCollection)
                {
                    // Entries use the two-argument EngravingData constructor with true, unlike the
                    // cached KeypadButtonEngravings. The indexer is used rather than Add, so a
                    // later button with the same ComponentNumber replaces an earlier one instead
                    // of throwing.
                    var engravingData = new EngravingData(keypadButtonModelView, true);
                    userEngravings[(uint)keypadButtonModelView.ComponentNumber] = engravingData;
                }

                return userEngravings;
            }
        }

        /// <summary>
        /// Initializes the keypad engravings data, if not initialized yet.
        /// </summary>
        public void InitializeKeypadButtonEngravingData()
        {
            // Should be initialized only once,
            if (this.keypadButtonEngravings == null)
            {
                // The null test is the only guard. To refresh a dictionary that already exists,
                // call UpdateKeypadButtonEngravingData directly or set KeypadButtonEngravings to
                // null.
                this.UpdateKeypadButtonEngravingData();
            }
        }

        /// <summary>
        /// Gets or sets the engravings of the non-security contact closure inputs, keyed by input index.
        /// </summary>
        /// <value> The contact closure engravings. </value>
        public IDictionary<uint, EngravingData> ContactClosureButtonEngravings
        {
            get
            {
                // Built once on first read from the current sensor connections and then cached.
                // Sensor connections added or removed later are not reflected until the property
                // is set, for example to null.
                if (this.contactClosureButtonEngravings == null)
                {
                    this.contactClosureButtonEngravings = new Dictionary<uint, EngravingData>();
                    // The typed foreach casts every element to
                    // ContactClosureInputSensorConnectionModelView, so the sensor collection is
                    // expected to hold only that type. Null entries survive the cast and are
                    // dropped by the check below.
                    foreach (ContactClosureInputSensorConnectionModelView contactClosureSensorConnectionModelView in this.SensorConnectionModelViewCollection)
                    {
                        // Security contact closure inputs get no engraving entry. Keys come from
                        // Index, and when two inputs share an index the later one wins.
                        if (contactClosureSensorConnectionModelView != null && !contactClosureSensorConnectionModelView.IsSecurityCCI)
                        {
                            var engravingData = new EngravingData(contactClosureSensorConnectionModelView);
                            this.contactClosureButtonEngravings[(uint)contactClosureSensorConnectionModelView.Index] = engravingData;
                        }
                    }
                }

                return this.contactClosureButtonEngravings;
            }

            protected set
            {
                // As with the keypad dictionary, setting null forces a rebuild on the next read,
                // and every assignment raises the notification.
                this.contactClosureButtonEngravings = value;
                this.OnPropertyChanged("ContactClosureButtonEngravings");
            }
        }

        /// <summary>
        /// Device Class of the device represented by this ModelView. This method is
        /// created to avoid cast ModelView to DeviceModelView everytime.
        /// </summary>
        /// <value>DeviceClass Type</value>
        public DeviceClass DeviceClassType
        {
            // Reads Device on every call with no caching, and Device is dereferenced without a
            // null check. The same holds for the other pass-through properties in this class.
            get { return this.Device.DeviceClassType; }
        }

        /// <summary>
        /// Gets the device family.
        /// </summary>
        public DeviceFamily DeviceFamilyType
        {
            get
            {
                return this.Device.DeviceFamilyType;
            }
        }

        /// <summary>
        /// Gets the device product.
        /// </summary>
        public DeviceProduct DeviceProductType
        {
            get
            {
                return this.Device.DeviceProductType;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [one zone compatible device in hwqs].
        /// </summary>
        public bool OneZoneCompatibleDeviceInHWQS
        {
            get
            {
                // The answer depends only on the device class, through the
                // IsOneZoneCompatibleDeviceInHWQS extension.
                return this.DeviceClassType.IsOneZoneCompatibleDeviceInHWQS();
            }
        }

        /// <summary>
        /// Gets a value indicating whether device is a phantom keypad.
        /// </summary>
        public bool IsDevicePhantomKeypad
        {
            get
            {
                // DeviceType is cast to ControlStationDeviceType before the extension call. The
                // sensor and pico checks further down use the same cast pattern.
                return ((ControlStationDeviceType)this.DeviceType).IsPhantomKeypad();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is devices locking options are enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is devices locking options are enabled; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsDeviceLockable
        {
            get
            {
                // Check to see if the device contains any Controls of locking type system:true or PieceParts:'COMCTOR'
                // All keypads will have locking options.
                return this.ControlType.DoesSupportLockingOptions();
            }
        }

        /// <summary>
        /// Device type of the device represented by this ModelView. This method is
        /// created to avoid type casting of Device Type everytime. This Device Type will eventually
        /// get mapped to InfoObject.
        /// </summary>
        /// <value>DeviceType.</value>
        public Enum DeviceType
        {
            get
            {
                // Control-station info takes priority when present. Otherwise EnclosureDeviceInfo
                // is read without a null check, so one of the two infos must be set.
                if (this.ControlStationDeviceInfo != null)
                {
                    return this.ControlStationDeviceInfo.ControlStationDeviceType;
                }

                return this.EnclosureDeviceInfo.EnclosureDeviceType;
            }
        }

        /// <summary>
        /// The device type to use when filtering available links
        /// </summary>
        /// <value>The link device type used when loading available links to assign for this device</value>
        public Enum LinkDeviceType
        {
            get
            {
                // When we have a true device in the slot, then use it's device type.
                // When no true device device is in the slot, then use the device class for that slot

                // NOTE:
                // If the device class of a PICO is too new for the version of caseta installed, it may not map through the gulliver mappings correctly.
                // PICO without a device type will return 0 because SCDT_UNDEFINED = 0
                if (this.DeviceClassType == DeviceClass.Undefined)
                {
                    // The device type is used only when the slot's device class is UNDEFINED. Any
                    // defined class is returned as is, which also covers a pico whose type could
                    // not be mapped.
                    return this.DeviceType;
                }
                else
                {
                    return this.DeviceClassType;
                }
            }
        }

        /// <summary>
        /// Gets a value that indicates if the device is a line-powered pico device.
        /// </summary>
        public bool IsLinePoweredPico
        {
            // The Pico battery does not use the Link so it is omitted from this list.
            get
            {
                // Exactly three device classes count as line-powered picos. Any other class,
                // UNDEFINED included, gives false.
                return this.DeviceClassType == DeviceClass.CLASS_C_PICO_ENABLED
                    || this.DeviceClassType == DeviceClass.CLASS_C_PLUG_IN_PICO_ENABLED
                    || this.DeviceClassType == DeviceClass.PROPRIETARY_PICO_ENABLED;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device is one way transmitter(one way device)
        /// </summary>
        public bool IsOneWayDevice
        {
            get
            {
                // The one-way test is decided by the device class alone. IsOneWayTransmitter below
                // decides instead from ModelInfo.
                return this.DeviceClassType.IsOneWayDevice();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device can be identified.
        /// </summary>
        public bool IsDeviceEnabledForIdentify
        {
            get
            {
                // Shade and keypad families can always be identified. Any other family qualifies
                // only through IsHybridKeypad.
                return this.DeviceFamilyType == DeviceFamily.Shade ||
                       this.DeviceFamilyType == DeviceFamily.Keypad ||
                       this.IsHybridKeypad;
            }
        }

        /// <summary>
        /// For DEVCLASS usage in link power calculations
        /// </summary>
        /// <value>The link device type that can be used when calulating link power</value>
        public Enum LinkPowerDeviceType
        {
            get
            {
                // When we have a true device in the slot, then use it's device type.
                // When no true device device is in the slot, then use the device class for that slot

                if (this.ControlStationDeviceInfo != null && this.ControlStationDeviceInfo.ControlStationDeviceType != ControlStationDeviceType.Nobody)
                {
                    // Priority order: a control-station device type other than Nobody, then an
                    // enclosure device type other than UNDEFINED, then the device class. For
                    // example, an enclosure device whose type is UNDEFINED falls through to
                    // DeviceClassType.
                    return this.ControlStationDeviceInfo.ControlStationDeviceType;
                }

                if (this.EnclosureDeviceInfo != null && this.EnclosureDeviceInfo.EnclosureDeviceType != EnclosureDeviceType.Undefined)
                {
                    return this.EnclosureDeviceInfo.EnclosureDeviceType;
                }

                return this.DeviceClassType;
            }
        }

        /// <summary>
        /// Provides a quick way to get the Link to which a device is connected
        /// </summary>
        public LinkModelView LinkToCommunicationsMasterDevice
        {
            get
            {
                // Gives null when the device has no link to a communications master. Otherwise the
                // link's model view is fetched from ModelViewCache.
                return this.Device.LinkToCommunicationsMasterDevice != null ? ModelViewCache.GetModelView<LinkModelView>(this.Device.LinkToCommunicationsMasterDevice) : null;
            }
        }

        /// <summary>
        /// Provides a quick way to get the Processor to which a device is connected
        /// </summary>
        public ProcessorModelView ControllingProcessor
        {
            get
            {
                // Follows the same pattern: null when the domain device reports no controlling
                // processor, otherwise its model view from ModelViewCache.
                return this.Device.ControllingProcessor != null ? ModelViewCache.GetModelView<ProcessorModelView>(this.Device.ControllingProcessor) : null;
            }
        }

        /// <summary>
        /// Provides a quick way to get the LinkNode to which a device is connected
        /// </summary>
        public LinkNode LinkNodeOnCommunicationsMasterDevice
        {
            // The raw LinkNode domain object is returned here, with no model view wrapping, unlike
            // LinkNodeOnControllingProcessor.
            get { return this.Device.LinkNodeOnCommunicationsMasterDevice; }
        }

        /// <summary>
        /// Link Node to the Communication Master Device
        /// </summary>
        public LinkNode LinkNodeToCommunicationsMasterDevice
        {
            get { return this.Device.LinkNodeToCommunicationsMasterDevice; }
        }

        /// <summary>
        /// Link Node on the Controlling Processor
        /// </summary>
        public LinkNodeModelView LinkNodeOnControllingProcessor
        {
            // LinkNodeModelView.GetModelView is used here instead of ModelViewCache, and a missing
            // node gives null.
            get { return this.Device.LinkNodeOnControllingProcessor != null ? LinkNodeModelView.GetModelView(this.Device.LinkNodeOnControllingProcessor) : null; }
        }

        /// <summary>
        /// Provides a quick way to get the Communication Master Device (IDevice) to which a device is connected.
        /// the communication master device.
        /// </summary>
        public DeviceModelViewBase CommunicationMasterDevice
        {
            get
            {
                DeviceModelViewBase deviceModelView = null;
                if (this.Device.CommunicationsMasterDevice != null)
                {
                    // Only control-station and enclosure masters are wrapped. A master of any
                    // other object type, or no master at all, gives null.
                    switch (this.Device.CommunicationsMasterDevice.ObjectType)
                    {
                        case ObjectType.ControlStationDevice:
                            deviceModelView = ModelViewCache.GetModelView<ControlStationDeviceModelView>(this.Device.CommunicationsMasterDevice);
                            break;
                        case ObjectType.EnclosureDevice:
                            deviceModelView = ModelViewCache.GetModelView<EnclosureDeviceModelView>(this.Device.CommunicationsMasterDevice);
                            break;
                    }
                }

                return deviceModelView;
            }
        }

        /// <summary>
        /// Returns true if this device is a processor.
        /// </summary>
        public bool IsProcessor
        {
            get
            {
                return this.Device.IsProcessor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device is in a shade power supply.
        /// </summary>
        public bool IsShadePowerSupply
        {
            get
            {
                // The property pattern is true only when the parent is an Enclosure whose
                // IsShadePowerSupply is true. A null parent or a parent of another type gives
                // false.
                return (this.Device.BelridorParent as Belridor.Gulliver.DomainObjects.Enclosure) is { IsShadePowerSupply: true };
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device is assignable but comes in the place of a processor (for ex: IPEX)
        /// </summary>
        public bool IsAssignableProcessor
        {
            get
            {
                EnclosureInfo info = this.ModelInfo.EnclosureInfo;
                // Three conditions must all hold: the domain device is an assignable processor,
                // the model has enclosure info, and that enclosure type passes IsAthenaProcessor.
                // The null check on info comes before the extension call so that call is never
                // made on null.
                return this.Device.IsAssignableProcessor && info != null && info.EnclosureType.IsAthenaProcessor();
            }
        }

        /// <summary>
        /// Gets the first telnet port info.
        /// </summary>
        /// <value>The first telnet port info.</value>
        public TelnetPortInfo DefaultTelnetPortInfo
        {
            get
            {
                // The first telnet port in the model's list is treated as the default. A model
                // with an empty list gives null, so callers must allow for devices without telnet
                // ports.
                if (this.Device.ModelInfo.TelnetPortInfoList.Count > 0)
                {
                    return this.Device.ModelInfo.TelnetPortInfoList[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Button color of the control station device
        /// </summary>
        public ColorInfo ButtonColor
        {
            get
            {
                // Button, stripe, thermostat sensor and engraving text colours exist only on
                // ControlStationDevice. For every other device these getters return null.
                if (this.Device is ControlStationDevice)
                {
                    return ((ControlStationDevice)this.Device).ButtonColor;
                }

                return null;
            }
        }

        /// <summary>
        /// Stripe color of the control station device
        /// </summary>
        public ColorInfo StripeColor
        {
            get
            {
                if (this.Device is ControlStationDevice)
                {
                    return ((ControlStationDevice)this.Device).StripeColor;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the thermostat sensor color.
        /// </summary>
        /// <value>The color of the thermostat sensor.</value>
        public ColorInfo ThermostatSensorColor
        {
            get
            {
                if (this.Device is ControlStationDevice)
                {
                    return ((ControlStationDevice)this.Device).ThermostatSensorColor;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the device color.
        /// </summary>
        public ColorInfo DeviceColor
        {
            // Unlike the control-station colours above, this colour is read for any device type.
            get { return this.Device.DeviceColorInfo; }
        }

        /// <summary>
        /// Button engraving text color of the control station device
        /// </summary>
        public ColorInfo ButtonEngravingTextColor
        {
            get
            {
                if (this.Device is ControlStationDevice)
                {
                    return ((ControlStationDevice)this.Device).ButtonEngravingTextColor;
                }

                return null;
            }
        }

        /// <summary>
        /// Finish of the Color
        /// </summary>
        public ColorFinish ColorFinish
        {
            get
            {
                if (this.Device is ControlStationDevice)
                {
                    // ColorFinish is an enum and cannot be null. Non-control-station devices
                    // therefore get the value cast from -1, which callers can detect by comparing
                    // against (ColorFinish)(-1).
                    return ((ControlStationDevice)this.Device).ColorFinish;
                }

                return (ColorFinish)(-1);
            }
        }

        /// <summary>
        /// Gets the Button Kit Info
        /// </summary>
        public ButtonKitInfo ButtonKitInfo
        {
            get
            {
                // The kit info and the kit model number below both come straight from the domain
                // device. Any null result is decided there.
                return this.Device.ButtonKitInfo;
            }
        }

        /// <summary>
        /// Gets the model number of the Button Kit if available.
        /// If no kits available, then return null.
        /// </summary>
        public string ButtonKitModelNumber
        {
            get
            {
                return this.Device.ButtonKitModelNumber;
            }
        }

        /// <summary>
        /// Gets the available QSDevice Firmware Info
        /// </summary>
        public List<DeviceFirmwareInfo> AvailableQSDeviceFirmwareInfo
        {
            // The runtime object is checked for the control-station type first, then the enclosure
            // type. A processor runtime object, any other type, or null gives null.
            get { return this.RuntimeDomainObject is ControlStationDeviceRuntimeDomainObject ? ((ControlStationDeviceRuntimeDomainObject)this.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo : (this.RuntimeDomainObject is EnclosureDeviceRuntimeDomainObject ? ((EnclosureDeviceRuntimeDomainObject)this.RuntimeDomainObject).AvailableQSDeviceFirmwareInfo : null); }
        }

        /// <summary>
        /// Gets the Firmware Rev Status
        /// </summary>
        public virtual FirmwareRevStatus FirmwareRevStatus
        {
            // Unlike AvailableQSDeviceFirmwareInfo, processors are covered here: control station
            // first, then processor, then enclosure, otherwise null. The property is virtual so
            // subclasses can supply their own status.
            get { return this.RuntimeDomainObject is ControlStationDeviceRuntimeDomainObject ? ((ControlStationDeviceRuntimeDomainObject)this.RuntimeDomainObject).FirmwareRevStatus : (this.RuntimeDomainObject is ProcessorRuntimeDomainObject ? ((ProcessorRuntimeDomainObject)this.RuntimeDomainObject).FirmwareRevStatus : (this.RuntimeDomainObject is EnclosureDeviceRuntimeDomainObject ? ((EnclosureDeviceRuntimeDomainObject)this.RuntimeDomainObject).FirmwareRevStatus : null)); }
        }

        /// <summary>
        /// Gets a value indicating whether [is firmware update required].
        /// </summary>
        public bool IsFirmwareUpdateRequired
        {
            // The null test means devices without a matching runtime object report false instead
            // of dereferencing null.
            get { return this.FirmwareRevStatus != null && this.FirmwareRevStatus.IsFirmwareUpdateRequired; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is one way transmitter.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is one way transmitter; otherwise, <c>false</c>.
        /// </value>
        public bool IsOneWayTransmitter
        {
            // Any model with OneWayTransmitterInfo counts, independent of the class-based
            // IsOneWayDevice.
            get { return this.ModelInfo.OneWayTransmitterInfo != null; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a low cost ceiling mount motion sensor.
        /// </summary>
        /// <returns>true if this instance is a low cost ceiling motion sensor.</returns>
        public bool IsLowCostCeilingMotionSensor
        {
            // Because of short-circuiting, ModelAppearance is cast to the ceiling-mount kit enum
            // only when the device is an occupancy or vacancy sensor. That cast picks out the
            // LowCostCeilingMount appearance.
            get { return this.IsMotionSensor && (ModelAppearanceType.CeilingMountOccSensorKits)this.ModelAppearance == ModelAppearanceType.CeilingMountOccSensorKits.LowCostCeilingMount; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a motion sensor.
        /// </summary>
        public bool IsMotionSensor
        {
            get
            {
                // True for either sensor kind. Both checks compare DeviceType after casting it to
                // ControlStationDeviceType.
                return this.IsOccupancySensor || this.IsVacancySensor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a occupancy sensor.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is a occupancy sensor; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOccupancySensor
        {
            get
            {
                // A sensor with vacancy behaviour reports its own type, so exactly one of
                // IsOccupancySensor and IsVacancySensor can be true.
                if ((ControlStationDeviceType)this.DeviceType == ControlStationDeviceType.OccupancySensor)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a Vacancy sensor.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is a Vacancy sensor; otherwise, <c>false</c>.
        /// </returns>
        public bool IsVacancySensor
        {
            get
            {
                if ((ControlStationDeviceType)this.DeviceType == ControlStationDeviceType.VacancySensor)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a daylighting sensor.
        /// This is true only for a DaylightingSensor and not for OccupancySensor that has the daylighting enabled.
        /// For an OccupancySensor daylighting enabled, this will still be false.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is a daylighting sensor; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDaylightingSensor
        {
            get
            {
                bool isDaylightingSensor = false;
                // The answer comes from the domain object, not from DeviceType. Any domain object
                // that is not a DomainDeviceBase gives false.
                DomainDeviceBase domainDevice = this.DomainObject as DomainDeviceBase;
                if (domainDevice != null)
                {
                    isDaylightingSensor = domainDevice.IsDaylightingSensor;
                }

                return isDaylightingSensor;
            }
        }

        /// <summary>
        /// Gets the child button group model view collection.
        /// </summary>
        /// <value>
        /// The child button group model view collection.
        /// </value>
        public ButtonGroupModelViewCollection ChildButtonGroupModelViewCollection
        {
            get
            {
                if (this.childButtonGroupModelViewCollection == null)
                {
                    // Built once from the device's observable button groups, with this view passed
                    // as parent, and reused afterwards. Integration ports, power supply outputs,
                    // link associations and short-form maps below follow the same lazy pattern.
                    this.childButtonGroupModelViewCollection = new ButtonGroupModelViewCollection(this.Device.ObservableButtonGroups, this);
                }

                return this.childButtonGroupModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the Integration portsof a device.
        /// </summary>
        /// <value>
        /// The integration port model view collection.
        /// </value>
        public IntegrationPortModelViewCollection IntegrationPortModelViewCollection
        {
            get
            {
                if (this.integrationPortModelViewCollection == null)
                {
                    this.integrationPortModelViewCollection = new IntegrationPortModelViewCollection(this.Device.ObservableIntegrationPortCollection, this);
                }

                return this.integrationPortModelViewCollection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Hvac controller.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is Hvac controller; otherwise, <c>false</c>.
        /// </value>
        public bool IsHvacController
        {
            get
            {
                // Only the HVAC_CONTROLLER_1 class matches. Thermostats are detected separately
                // through the domain device.
                return this.DeviceClassType == DeviceClass.HVAC_CONTROLLER_1;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is thermostat.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is thermostat; otherwise, <c>false</c>.
        /// </value>
        public bool IsThermostat
        {
            get
            {
                return this.Device.IsThermostat;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is PICO.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is PICO; otherwise, <c>false</c>.
        /// </value>
        public bool IsPICO
        {
            // Uses IsPicoOrShade4Button, so this test is broader than IsStandardPico. Devices with
            // only enclosure info give false without reading a control-station type.
            get { return this.ControlStationDeviceInfo != null && this.ControlStationDeviceInfo.ControlStationDeviceType.IsPicoOrShade4Button(); }
        }

        /// <summary>
        /// Gets standard pico value.
        /// </summary>
        public bool IsStandardPico
        {
            get
            {
                // The null test on the info keeps enclosure devices at false, where a direct
                // DeviceType cast would not be used.
                return this.ControlStationDeviceInfo != null
                    && this.ControlStationDeviceInfo.ControlStationDeviceType.IsStandardPico();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is SeeTouch.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is SeeTouch; otherwise, <c>false</c>.
        /// </value>
        public bool IsSeeTouch
        {
            // Only the SeetouchKeypad type matches, and enclosure devices give false through the
            // null test.
            get { return this.ControlStationDeviceInfo != null && this.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.SeeTouchKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is LightPICO.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is LightPICO; otherwise, <c>false</c>.
        /// </value>
        public bool IsLightPICO
        {
            get
            {
                // The check works from a cast of DeviceType rather than ControlStationDeviceInfo,
                // so it relies on DeviceType resolving for this device.
                if ((ControlStationDeviceType)this.DeviceType == ControlStationDeviceType.LEFB3_LightPico)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is RF PICO.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is RF PICO; otherwise, <c>false</c>.
        /// </value>
        public bool IsRFPico
        {
            // Needs both a pico type and a model whose SystemTypes is exactly Radio.
            get { return this.IsPICO && this.ModelInfo.SystemTypes == SystemTypes.Radio; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Dimmer.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is Dimmer; otherwise, <c>false</c>.
        /// </value>
        public bool IsDimmer
        {
            get
            {
                // Depends on the global product configuration as well as the model. Outside the
                // product types accepted by IsQuantumOrHWQSOrRadioRa3, this is false for every
                // model.
                return GulliverConfiguration.Instance.ProductType.IsQuantumOrHWQSOrRadioRa3() && this.ModelInfo.IsDimmer();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is QResiDimmer3-1.1 or ZeroToTenPowerPak.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is QResiDimmer3-1.1 or ZeroToTenPowerPak; otherwise, <c>false</c>.
        /// </value>
        public bool IsQResiDimmerOrZeroToTenPowerPak
        {
            get
            {
                // True for any dimmer that IsDimmer accepts, or for the ZeroTo10VoltControl
                // control-station type regardless of product configuration.
                return this.IsDimmer || (this.ControlStationDeviceInfo != null && this.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.ZeroTo10VoltControl);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Shade.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is Shade; otherwise, <c>false</c>.
        /// </value>
        public bool IsShade
        {
            get
            {
                // A Shade-family device counts unless its class is MECH_MTRZD_SHADE_CTRL, which is
                // excluded even when its family is Shade.
                return this.DeviceClassType != DeviceClass.MECH_MTRZD_SHADE_CTRL &&
                    this.DeviceFamilyType == DeviceFamily.Shade;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is an IHA supported shade.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is IHA supported shade; otherwise, <c>false</c>.
        /// </value>
        public bool IsIHASupportedShade
        {
            get
            {
                bool isIhaSupportedShade = false;
                // ShadeTypeInfo.Fetch runs for every device, before IsShade is tested. The flag is
                // set only when both IsShade and the fetched IsIHASupported are true.
                var shadeTypeInfo = ShadeTypeInfo.Fetch((uint)this.ShadeType);
                if (this.IsShade && shadeTypeInfo.IsIHASupported)
                {
                    isIhaSupportedShade = true;
                }

                return isIhaSupportedShade;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Ballast.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is Ballast; otherwise, <c>false</c>.
        /// </value>
        public bool IsBallast
        {
            // Presence of BallastInfo on the model is the whole test, with no class or family
            // check.
            get { return this.ModelInfo.BallastInfo != null; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is a DALI device type.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a DALI device; otherwise, <c>false</c>.
        /// </value>
        public bool IsESNDALIDevice
        {
            // Only enclosure devices can qualify. The DALI test is delegated to the IsDALIDevice
            // extension on the enclosure device type.
            get { return this.EnclosureDeviceInfo != null && this.EnclosureDeviceInfo.EnclosureDeviceType.IsDALIDevice(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Shade pico.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is Shade pico; otherwise, <c>false</c>.
        /// </value>
        public bool IsShadePICO
        {
            get
            {
                // This matches the SRSE_ShadePico type only. The combined LightShadePico type is
                // checked separately below.
                if ((ControlStationDeviceType)this.DeviceType == ControlStationDeviceType.SRSE_ShadePico)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is LightShadePico.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is LightShadePico; otherwise, <c>false</c>.
        /// </value>
        public bool IsLightShadePico
        {
            get
            {
                if ((ControlStationDeviceType)this.DeviceType == ControlStationDeviceType.LightShadePico)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is Remote.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is Remote; otherwise, <c>false</c>.
        /// </value>
        public bool IsRemote
        {
            get
            {
                // A model with RemoteSwitchLegControllerInfo counts as a remote, whatever its
                // device type.
                if (this.ModelInfo.RemoteSwitchLegControllerInfo != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets power draw from link - record for each device.
        /// </summary>
        public double PowerDrawFromLink
        {
            get
            {
                // This figure and the power supply totals below are all computed by the domain
                // device. This view only exposes them for binding.
                return this.Device.PowerDrawFromLink;
            }
        }

        /// <summary>
        /// Gets the PowerSupplyOutput ModelView without operations.
        /// </summary>
        public PowerSupplyOutputModelViewCollection PowerSupplyOutputModelViewCollection
        {
            get
            {
                if (this.powerSupplyOutputModelViewCollection == null)
                {
                    // Created on first read from the device's observable power supply outputs,
                    // with this view as parent.
                    this.powerSupplyOutputModelViewCollection = new PowerSupplyOutputModelViewCollection(this.Device.ObservablePowerSupplyOutputs, this);
                }

                return this.powerSupplyOutputModelViewCollection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to check power limits for load interface.
        /// </summary>
        public bool CheckPowerLimitsForLoadInterface
        {
            get
            {
                return this.Device.CheckPowerLimitsForLoadInterface;
            }
        }

        /// <summary>
        /// Gets remaining power supply value for the device.
        /// </summary>
        public double RemainingPowerSupply
        {
            get
            {
                return this.Device.RemainingPowerSupply;
            }
        }

        /// <summary>
        /// Gets total power supply.
        /// </summary>
        public int TotalPowerSupply
        {
            get
            {
                return this.Device.TotalPowerSupply;
            }
        }

        /// <summary>
        /// Gets the total used power supply which includes the power draw from link and the consumption by child devices.
        /// </summary>
        public double TotalUsedPowerSupply
        {
            get
            {
                // The ...WithoutShade variants come from separate domain properties, so the two
                // totals can be compared to isolate shade consumption.
                return this.Device.TotalUsedPowerSupply;
            }
        }

        /// <summary>
        /// Gets the total used power supply which includes the power draw from link and the consumption by child devices.
        /// </summary>
        public double TotalUsedPowerSupplyWithoutShade
        {
            get
            {
                return this.Device.TotalUsedPowerSupplyWithoutShade;
            }
        }

        /// <summary>
        /// Gets total power supply not including the shade consumption.
        /// </summary>
        public int TotalPowerSupplyWithoutShade
        {
            get
            {
                return this.Device.TotalPowerSupplyWithoutShade;
            }
        }

        /// <summary>
        /// Gets the PowerSupply load interface to which the device is assigned
        /// </summary>
        public PowerSupplyOutputModelView PowerSupplyOutputAssignedTo
        {
            // Gives null when the device is not assigned to a power supply output. Otherwise the
            // output's model view comes from ModelViewCache.
            get { return this.Device.PowerSupplyOutputAssignedTo != null ? ModelViewCache.GetModelView<PowerSupplyOutputModelView>(this.Device.PowerSupplyOutputAssignedTo) : null; }
        }

        /// <summary>
        /// Gets a value indicating whether this Device is integrable device.
        /// </summary>
        public bool IsIntegrableDevice
        {
            get
            {
                return this.Device.IsIntegrableDevice;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Device is Controllable Third Party device i.e. A DALI third party device that is integrated to the QWI driver.
        /// </summary>
        public bool IsControllableThirdPartyDevice
        {
            get
            {
                // Only enclosure devices of type DaliThirdPartyFixture count. A device without
                // enclosure info gives false.
                return this.EnclosureDeviceInfo != null && this.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DaliThirdPartyFixture;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device can change backlight at button level.
        /// </summary>
        public bool CanChangeBacklightAtButtonLevel
        {
            get
            {
                return this.Device.CanChangeBacklightAtButtonLevel;
            }
        }

        /// <summary>
        /// Gets the communication success rate (personal network)
        /// </summary>
        public int CommunicationSuccessRate
        {
            // We needn't this check, but put for safety.
            get
            {
                if (this.TotalNumberOfCommunicationAttempts > 0)
                {
                    // Multiplying by 100.0 keeps the division in floating point, and the int cast
                    // then truncates. For example, 7 successes out of 9 attempts gives 700.0 / 9 =
                    // 77.7…, reported as 77.
                    return (int)((this.NumberOfSuccessfulCommunicationAttempts * 100.0) / this.TotalNumberOfCommunicationAttempts);
                }
                else
                {
                    // -1 means no data: no attempts recorded, or a negative total. This branch
                    // also keeps the division from ever running with a zero divisor.
                    return -1;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of successful communication attempts (personal network)
        /// </summary>
        public int NumberOfSuccessfulCommunicationAttempts
        {
            get
            {
                return this.numberOfSuccessfulCommunicationAttempts;
            }

            set
            {
                // Notifies only on a real change, so writing the same count again causes no
                // binding refresh.
                if (this.numberOfSuccessfulCommunicationAttempts != value)
                {
                    this.numberOfSuccessfulCommunicationAttempts = value;
                    this.OnPropertyChanged("NumberOfSuccessfulCommunicationAttempts");
                }
            }
        }

        /// <summary>
        /// Gets or sets the total number of communication attempts (personal network)
        /// </summary>
        public int TotalNumberOfCommunicationAttempts
        {
            get
            {
                return this.totalNumberOfCommunicationAttempts;
            }

            set
            {
                // Same rule as the success counter. The two counters are set independently, so a
                // reader may briefly see one updated and not the other.
                if (this.totalNumberOfCommunicationAttempts != value)
                {
                    this.totalNumberOfCommunicationAttempts = value;
                    this.OnPropertyChanged("TotalNumberOfCommunicationAttempts");
                }
            }
        }

        /// <summary>
        /// Device’s signal strength
        /// </summary>
        public double SignalStrength
        {
            get
            {
                return this.signalStrength;
            }

            set
            {
                // Unlike the attempt counters, this setter does not compare values. It stores the
                // reading and notifies both dependent properties.
                this.signalStrength = value;
                this.OnPropertyChanged("SignalStrength");
                this.OnPropertyChanged("IsSignalStrengthLow");
            }
        }

        /// <summary>
        /// Gets a value indicating whether device signal is low.
        /// </summary>
        public bool IsSignalStrengthLow
        {
            get
            {
                // Low means strictly below 30, so a reading of exactly 30 is not low.
                return this.SignalStrength < 30;
            }
        }

        /// <summary>
        /// A value indicating whether the current device is a personal network repeater.
        /// </summary>
        public bool IsMainRepeater
        {
            get
            {
                // The type pattern gives false for any control-station device type. Only an
                // enclosure device of type HostedIPV2 counts.
                return this.DeviceType is EnclosureDeviceType deviceType &&
                deviceType == EnclosureDeviceType.HostedIPV2;
            }
        }

        /// <summary>
        /// Gets or sets Device Group its related to.
        /// </summary>
        public DeviceGroupModelViewBase DeviceGroupModelView
        {
            // The parent model view doubles as the device group. The direct cast throws
            // InvalidCastException when the parent is another kind of model view, and a null
            // parent gives null.
            get { return (DeviceGroupModelViewBase)this.ParentModelView; }
            // Setting the group replaces ParentModelView itself. The setter is internal, so only
            // code in this assembly can move a device between groups.
            internal set { this.ParentModelView = value; }
        }
        #region IContextAware Members

        /// <summary>
        /// Gets a value indicating whether this instance is user assignable.
        /// If the device contains atleast one zone which is user assignable, then this property will return true.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is user assignable; otherwise, <c>false</c>.
        /// </value>
        public bool IsUserAssignableObject
        {
            get
            {
                // Stops at the first switch-leg controller whose associated zone is user
                // assignable. Controllers without a zone are skipped, and a device with no
                // controllers gives false.
                foreach (SwitchLegControllerModelView slcModelView in this.SwitchLegControllerModelViewCollection)
                {
                    if (slcModelView.AssociatedZone != null && slcModelView.AssociatedZone.IsUserAssignable())
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance is addressable device.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is addressable device; otherwise, <c>false</c>.
        /// </value>
        public bool IsAddressableDevice
        {
            get
            {
                // Undefined slots, homeowner keypads and processors are never addressable. Every
                // other device with a defined class is.
                return this.DeviceClassType != DeviceClass.Undefined && !this.IsHomeownerKeypad && !this.IsProcessor;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device has any configurable property.
        /// </summary>
        public bool HasConfigurableProperties
        {
            // Only the first keypad button's HasToolboxProperties is consulted, with the Count
            // test guarding that index, so all buttons are treated alike. In the same way, only
            // the first zone control UI item decides the HVAC case.
            get
            {
                // We are looking into switchleg controller, remote switch leg controller, button configuration and device properites.
                if (this.IsDeviceConfigurable() || this.SwitchLegControllerModelViewCollection.Count > 0 || this.RemoteSwitchLegControllerModelView != null || (this.KeypadButtonModelViewCollection.Count > 0 && this.KeypadButtonModelViewCollection[0].HasToolboxProperties))
                {
                    return true;
                }
                else if (this.ZoneControlUIModelViewCollection.Count > 0 && this.ZoneControlUIModelViewCollection[0] is HVACZoneControlUIModelView)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the friendly display name of the DeviceObject.
        /// </summary>
        public override string DisplayName
        {
            // Passes false so the colour suffix is left out. DisplayNameWithDeviceColor passes
            // true to append it.
            get { return this.GetDisplayName(false); }
        }

        /// <summary>
        /// Gets the friendly display name of the DeviceObject with the
        /// device color (if the device is a control station and it has colors) appended at the end.
        /// </summary>
        public string DisplayNameWithDeviceColor
        {
            get { return this.GetDisplayName(true); }
        }

        /// <summary>
        /// Gets the name of the assignable object.
        /// </summary>
        public override string AssignableObjectName
        {
            get
            {
                // Uses the string form of DeviceType, so the name follows the control-station or
                // enclosure type that DeviceType chose.
                return this.DeviceType.GetValueString();
            }
        }

        /// <summary>
        /// Gets the load types supported by the device.
        /// </summary>
        public ObservableCollection<LoadType> DeviceLoadTypeCollection
        {
            get
            {
                if (this.deviceLoadTypeCollection == null)
                {
                    // Created empty on first read. This getter never fills the collection, so it
                    // holds only what other code adds to it.
                    this.deviceLoadTypeCollection = new ObservableCollection<LoadType>();
                }

                return this.deviceLoadTypeCollection;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Sets the default engravings based on the locale for all buttons on device.
        /// </summary>
        public void SetDefaultEngraving()
        {
            // The null-conditional calls turn a missing button collection, or a button without
            // engraving positions, into a no-op. Every engraving position of every button is reset
            // according to its button's engraving option.
            this.KeypadButtonModelViewCollection?.ForEach(buttonMV =>
            {
                buttonMV.EngravingPositionModelViewCollection?.ForEach(engravingPosition =>
                    engravingPosition.SetDefaultEngravingAccordingToButtonEngravingOption());
            });
        }
        #endregion Public Methods

        #region Internal/Private Properties

        /// <summary>
        /// Gets the irKeypadButtonModelViewCollection
        /// </summary>
        public ICollection<KeypadButtonModelView> IRKeypadButtonModelViewCollection
        {
            get
            {
                if (this.irKeypadButtonModelViewCollection == null)
                {
                    // Loaded on first read by LoadIRKeypadButtonModelViewCollection. The keypad
                    // button collection-changed handler also calls it to reload the list when an
                    // IR button is added or removed.
                    this.LoadIRKeypadButtonModelViewCollection();
                }

                return this.irKeypadButtonModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the PowerSupplyLinkAssociationModelViewCollection
        /// </summary>
        public PowerSupplyLinkAssociationModelViewCollection PowerSupplyLinkAssociationModelViewCollection
        {
            get
            {
                if (this.powerSupplyLinkAssociationModelViewCollection == null)
                {
                    // Built once from the device's observable power supply link associations, with
                    // this view as parent.
                    this.powerSupplyLinkAssociationModelViewCollection = new PowerSupplyLinkAssociationModelViewCollection(this.Device.ObservablePowerSupplyLinkAssociations, this);
                }

                return this.powerSupplyLinkAssociationModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the LinkNodeModelViewCollection
        /// </summary>
        public LinkNodeModelViewCollection LinkNodeModelViewCollection
        {
            // The setter is private, so the collection is assigned only inside this class. Until
            // then it reads null.
            get;
            private set;
        }

        /// <summary>
        /// Gets the contact closure input sensor connection model view collection.
        /// </summary>
        public ObservableCollection<ContactClosureInputSensorConnectionModelView> CCISensorConnectionModelViewCollection
        {
            // A new collection is made on every read from the current sensor connections, keeping
            // only contact-closure inputs; OfType also drops nulls. Changing the result does not
            // affect the device, and the result raises no events when the source changes.
            get { return new ObservableCollection<ContactClosureInputSensorConnectionModelView>(this.SensorConnectionModelViewCollection.OfType<ContactClosureInputSensorConnectionModelView>()); }
        }

        /// <summary>
        /// Subscribes for sensor connection collection change event.
        /// </summary>
        /// <param name="actionDelegate">The action to be performed.</param>
        internal void SubscribeForSensorConnectionCollectionChangeEvent(System.Action<object, NotifyCollectionChangedEventArgs> actionDelegate)
        {
            // Delegates are stored in observersForSensorConnectionCollectionChange and called by
            // sensorConnectionModelViewCollection_CollectionChanged. The same delegate instance
            // must be passed to the unsubscribe method to remove it.
            this.observersForSensorConnectionCollectionChange.Add(actionDelegate);
        }

        /// <summary>
        /// Unsubscribes from the sensor connection collection change event.
        /// </summary>
        /// <param name="actionDelegate">The action to be performed.</param>
        internal void UnsubscribeForSensorConnectionCollectionChangeEvent(Action<object, NotifyCollectionChangedEventArgs> actionDelegate)
        {
            this.observersForSensorConnectionCollectionChange.Remove(actionDelegate);
        }

        /// <summary>
        /// Signals the subscribed modelviews for the change in the sensor connection collection.
        /// </summary>
        private void sensorConnectionModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Passes the original sender and event args unchanged to every subscribed delegate.
            // With no subscribers the change is simply ignored.
            foreach (var observer in this.observersForSensorConnectionCollectionChange)
            {
                observer.Invoke(sender, e);
            }
        }

        /// <summary>
        /// Gets called whenever the keypad button model view collection has a change.
        /// </summary>
        private void KeypadButtonModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            KeypadButtonModelView keypadButtonModelView = null;

            // Only the first item of NewItems or OldItems is examined, so a multi-item change is
            // judged by its first item. Replace, Move and Reset leave keypadButtonModelView null,
            // and no reload happens for them.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    keypadButtonModelView = e.NewItems[0] as KeypadButtonModelView;
                    break;
                case NotifyCollectionChangedAction.Remove:
                    keypadButtonModelView = e.OldItems[0] as KeypadButtonModelView;
                    break;
                default: break;
            }

            // The whole IR list is rebuilt rather than patched, and only when the added or removed
            // button is an IR button.
            if (keypadButtonModelView != null && IsIRKeypadButton(keypadButtonModelView))
            {
                this.LoadIRKeypadButtonModelViewCollection();
            }
        }

        private static bool IsIRKeypadButton(KeypadButtonModelView keypadButtonModelView)
        {
            // IsIRButton is nullable, and an unset value counts as not IR.
            if (keypadButtonModelView.IsIRButton.HasValue)
            {
                return keypadButtonModelView.IsIRButton.Value;
            }

            return false;
        }

        /// <summary>
        /// Gets the ShortFormPropertyAddressMap ModelView
        /// </summary>
        public ShortFormPropertyAddressMapModelViewCollection ShortFormPropertyAddressMapModelViewCollection
        {
            get
            {
                if (this.shortFormPropertyAddressMapModelViewCollection == null)
                {
                    // Built once from the device's observable short-form property address maps,
                    // with this view as parent.
                    this.shortFormPropertyAddressMapModelViewCollection = new ShortFormPropertyAddressMapModelViewCollection(this.Device.ObservableShortFormPropertyAddressMaps, this);
                }

                return this.shortFormPropertyAddressMapModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the SwitchLeg Controller ModelView
        /// </summary>
        public SwitchLegControllerModelViewCollection SwitchLegControllerModelViewCollection
        {
            get
            {
                if (this.switchLegControllerModelViewCollection == null)
                {
                    // Double-checked creation. The outer test skips the lock once the collection
                    // exists, and the inner test under lockObject stops two threads that both saw
                    // null from each building a collection.
                    lock (this.lockObject)
                    {
                        if (this.switchLegControllerModelViewCollection == null)
                        {
                            this.switchLegControllerModelViewCollection = new SwitchLegControllerModelViewCollection(this.Device.ObservableSwitchLegControllers, this);
                        }
                    }
                }

                return this.switchLegControllerModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the RemoteSwitchLeg Controller ModelView
        /// </summary>
        public RemoteSwitchLegControllerModelView RemoteSwitchLegControllerModelView
        {
            // The setter is private, so only this class assigns the remote controller view.
            // HasConfigurableProperties treats a non-null value as configurable.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the KeypadController ModelView
        /// </summary>
        public KeypadControllerModelView KeypadControllerModelView { get; set; }

        /// <summary>
        /// Gets Device properties modelview.
        /// </summary>
        public DevicePropertiesHelper PropertiesModelView
        {
            get
            {
                if (this.propertiesModelView == null)
                {
                    // Built lazily with this view as its owner and then reused for the life of the
                    // model view.
                    this.propertiesModelView = new DevicePropertiesHelper(this);
                }

                return this.propertiesModelView;
            }
        }

        /// <summary>
        /// Gets Telnet Port Modelview
        /// </summary>
        /// <value>The telnet port model view collection.</value>
        public TelnetPortModelViewCollection TelnetPortModelViewCollection
        {
            get
            {
                // Unlike the other child collections, this one checks Device first. With no Device
                // it stays null, and creation is tried again on the next read.
                if (this.telnetPortModelViewCollection == null && this.Device != null)
                {
                    this.telnetPortModelViewCollection = new TelnetPortModelViewCollection(this.Device.ObservableTelnetPorts, this);
                }

                return this.telnetPortModelViewCollection;
            }
        }
        #endregion Internal/Private Properties
    }
}
