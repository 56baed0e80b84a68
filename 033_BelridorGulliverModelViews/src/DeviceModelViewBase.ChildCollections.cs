/*
 * Exposes one device's domain data to WPF bindings. Most members either forward to the underlying
 * Device domain object or wrap its children in model views taken from ModelViewCache or from
 * collections built on first use. Several getters cache their first result in private fields: the
 * zone control UI collection, the security preset assignments and their sorted view, and the link
 * assignability answer. While such a field is set, later changes to the device do not reach those
 * getters. Mouse, enablement and activation state live in dependency properties, and a static
 * change callback re-raises their changes as PropertyChanged. Link, power-supply and firmware
 * checks combine link nodes, model info and the product type from GulliverConfiguration.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Belridor.Gulliver.CommonServices;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions;
    using Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType;
    using Belridor.Gulliver.Infrastructure.Configuration;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.ExceptionFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>
    /// Base device model view
    /// </summary>
    public partial class DeviceModelViewBase : AssignableObjectModelViewBase, IDeviceProperties, IDeviceModel, IProgrammableGroup, IActivatableObjectModelView, IPegasusFirmwareUpgradableObject, IFirmwareUpgradableObject, Belridor.Gulliver.UIFramework.WpfCore.IContextAware, INotifyPropertyChanged, ILinkAssignableModelView, IDomainObjectModelView, IControllable
    {
        /// <summary>
        /// Gets the observable zonecontrol UIs.
        /// </summary>
        /// <value>The observable zonecontrol UIs.</value>
        public ZoneControlUIModelViewCollection ZoneControlUIModelViewCollection
        {
            get
            {
                // The wrapper is created on the first read and then reused, so every binding
                // shares one collection over Device.ObservableZoneControlUIs.
                if (this.zoneControlUIModelViewCollection == null)
                {
                    // This model view is passed in as the owner of the new collection.
                    this.zoneControlUIModelViewCollection = new ZoneControlUIModelViewCollection(this.Device.ObservableZoneControlUIs, this);
                }

                return this.zoneControlUIModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the scene controller model view.
        /// </summary>
        /// <value>The scene controller model view.</value>
        public SceneControllerModelView SceneControllerModelView
        {
            get;
            // Only code of this class can assign it, so readers get null until the class sets it.
            private set;
        }

        /// <summary>
        /// Gets the security preset assignment model view collection.
        /// </summary>
        /// <value>The security preset assignment model view collection.</value>
        public ObservableCollection<PresetAssignmentModelView> SecurityPresetAssignmentModelViewCollection
        {
            get
            {
                // The collection is built once and only for contact closure input devices or
                // off-grid system controllers. For any other device the field stays null, so every
                // read repeats these checks and returns null.
                if (this.securityPresetAssignmentModelViewCollection == null)
                {
                    // The match compares the string names of the two values rather than the values
                    // themselves.
                    if (this.DeviceType.ToString() == ControlStationDeviceType.ContactClosureInputDevice.ToString())
                    {
                        this.securityPresetAssignmentModelViewCollection = new ObservableCollection<PresetAssignmentModelView>();
                        // The foreach casts every sensor connection to
                        // ContactClosureInputSensorConnectionModelView, so each element must be of
                        // that type or the cast throws InvalidCastException.
                        foreach (ContactClosureInputSensorConnectionModelView cciModel in this.SensorConnectionModelViewCollection)
                        {
                            // Only security inputs that have programming contribute; other inputs
                            // are skipped.
                            if (cciModel.IsSecurityCCI)
                            {
                                if (cciModel.ProgrammingModelView != null)
                                {
                                    // Only the first preset container is read, so programming on a
                                    // security input must hold at least one container.
                                    foreach (PresetAssignmentModelView presetAssignmentModelView in cciModel.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection)
                                    {
                                        // The assignments held by the preset are gathered into
                                        // this one list. Later additions to the source preset
                                        // collections are not mirrored here, because the list is
                                        // filled only once.
                                        this.securityPresetAssignmentModelViewCollection.Add(presetAssignmentModelView);
                                    }
                                }
                            }
                        }

                        // The sorted view is built from this collection, so bindings on it are
                        // told to re-read once the collection exists.
                        this.OnPropertyChanged("SecurityPresetAssignmentModelViewCollectionView");
                    }
                    else if (this.DeviceClassType == DeviceClass.OffGridSystemControllerClass)
                    {
                        this.securityPresetAssignmentModelViewCollection = new ObservableCollection<PresetAssignmentModelView>();
                        // Off-grid system controllers gather the same way, using keypad buttons
                        // instead of sensor connections.
                        foreach (KeypadButtonModelView keypadButtonModelview in this.KeypadButtonModelViewCollection)
                        {
                            // Only buttons whose control type is SecureKeypadButton count as
                            // security sources.
                            if (keypadButtonModelview.LightingControlType == LightingControlType.SecureKeypadButton)
                            {
                                if (keypadButtonModelview.ProgrammingModelView != null)
                                {
                                    // As above, only the first preset container of each qualifying
                                    // button is read.
                                    foreach (PresetAssignmentModelView presetAssignmentModelView in keypadButtonModelview.ProgrammingModelView.PresetContainerModelViewCollection[0].Preset.PresetAssignmentModelViewCollection)
                                    {
                                        this.securityPresetAssignmentModelViewCollection.Add(presetAssignmentModelView);
                                    }
                                }
                            }
                        }

                        this.OnPropertyChanged("SecurityPresetAssignmentModelViewCollectionView");
                    }
                }

                return this.securityPresetAssignmentModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the security preset assignment model view collection view.
        /// </summary>
        /// <value>The security preset assignment model view collection view.</value>
        public System.Windows.Data.CollectionView SecurityPresetAssignmentModelViewCollectionView
        {
            get
            {
                // Reading SecurityPresetAssignmentModelViewCollection here may trigger its
                // one-time build. The view is created only once that collection exists, so devices
                // without one get null.
                if (this.SecurityPresetAssignmentModelViewCollection != null && this.securityPresetAssignmentModelViewCollectionView == null)
                {
                    // GetDefaultView returns the view WPF shares for this collection, so the sort
                    // added below applies to every binding on the same collection.
                    this.securityPresetAssignmentModelViewCollectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(this.SecurityPresetAssignmentModelViewCollection) as System.Windows.Data.CollectionView;
                    // Sorts the assignments by Name in ascending order. nameof keeps the sort path
                    // in step with the property name.
                    this.securityPresetAssignmentModelViewCollectionView.SortDescriptions.Add(new SortDescription(nameof(PresetAssignmentModelView.Name), ListSortDirection.Ascending));
                }

                return this.securityPresetAssignmentModelViewCollectionView;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device can be manually programmed.
        /// </summary>
        /// <value><c>true</c> if this device can be manually programmed; otherwise, <c>false</c>.</value>
        public bool CanBeManuallyProgrammed
        {
            get
            {
                // Both conditions must hold: the device must allow manual programming and the
                // configured product must be a Quantum or myRoom product.
                return this.Device.CanBeManuallyProgrammed && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Device is RPM
        /// </summary>
        /// <value>
        ///   <c>true</c> if this Device is RPM; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceRPM
        {
            get
            {
                bool isRMP = false;
                // Devices without model info or enclosure device info report false instead of
                // throwing.
                if (this.ModelInfo != null &&
                    this.ModelInfo.EnclosureDeviceInfo != null &&
                    this.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Rpm)
                {
                    isRMP = true;
                }

                return isRMP;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this Device is QP2
        /// </summary>
        /// <value>
        ///   <c>true</c> if this Device is QP2; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceQP2
        {
            get
            {
                bool isQP2 = false;
                if (this.ModelInfo != null &&
                    this.ModelInfo.EnclosureInfo != null &&
                    this.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QUANTUM_PANEL_LIGHTING_ONLY_V2)
                {
                    isQP2 = true;
                }

                return isQP2;
            }
        }

        /// <summary>
        /// Gets the device takes up address on link.
        /// </summary>
        /// <value>The device takes up address on link.</value>
        public bool DoesDeviceTakesUpAddressOnLink
        {
            get
            {
                bool takesUpAddressOnLink = false;
                // True as soon as any link node takes up an address; the loop stops at the first
                // one, and a device with no link nodes gives false.
                foreach (LinkNodeModelView linkNodeModelView in this.LinkNodeModelViewCollection)
                {
                    if (linkNodeModelView.TakesUpAddressOnLink)
                    {
                        takesUpAddressOnLink = true;
                        break;
                    }
                }

                return takesUpAddressOnLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is link master.
        /// </summary>
        /// <value><c>true</c> if this instance is link master; otherwise, <c>false</c>.</value>
        public bool IsLinlorneRen
        {
            get
            {
                // Returns true on the first link node that is link master; with no link nodes the
                // answer is false.
                foreach (LinkNodeModelView linkNodeModelView in this.LinkNodeModelViewCollection)
                {
                    if (linkNodeModelView.IsLinlorneRen)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is assigned to link.
        /// </summary>
        /// <value><c>true</c> if this instance is assigned to link; otherwise, <c>false</c>.</value>
        public virtual bool IsAssignedToLink
        {
            get
            {
                // Both the responsible link node and its assigned link must exist; a node that is
                // not yet on a link gives false.
                return this.LinkNodeResponsibleForLinkAssignment != null && this.LinkNodeResponsibleForLinkAssignment.LinkAssignedTo != null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [device is clear connect a hvac].
        /// </summary>
        /// <value><c>true</c> if [device is clear connect a hvac]; otherwise, <c>false</c>.</value>
        public bool IsClearConnectAHVACDevice
        {
            get
            {
                bool isClearConnectAHVACDevice = false;
                // Only the five listed device classes give true; there is no default branch, so
                // every other class keeps false.
                switch (this.DeviceClassType)
                {
                    case DeviceClass.InterfaceSeetlDeviceClass:
                    case DeviceClass.Standard16ChannelClass:
                    case DeviceClass.RX1VisorControlInterfaceClass:
                    case DeviceClass.ClearConnect12ChannelClass:
                    case DeviceClass.ClearConnect6ChannelClass:
                        {
                            isClearConnectAHVACDevice = true;
                            break;
                        }
                }

                return isClearConnectAHVACDevice;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be assigned to link.
        /// </summary>
        /// <value><c>true</c> if this instance can be assigned to link; otherwise, <c>false</c>.</value>
        public bool CanBeAssignedToLink
        {
            get
            {
                // Third-party devices that are not deleted skip the cache. The answer is
                // recomputed on every read from the current link nodes and
                // CanBeAssignedToProcessorLink, and the cached field is overwritten each time.
                if (this is ThirdPartyDeviceModelView && !this.IsDeleted)
                {
                    if (this.LinkNodeModelViewCollection.Count > 0 && (this as ThirdPartyDeviceModelView).CanBeAssignedToProcessorLink == true)
                    {
                        this.canBeAssignedToLink = true;
                    }
                    else
                    {
                        this.canBeAssignedToLink = false;
                    }

                    return (bool)this.canBeAssignedToLink;
                }

                // For every other device the first computed answer is kept in the nullable field
                // and returned on all later reads, even if link nodes or model info change
                // afterwards.
                if (this.canBeAssignedToLink.HasValue)
                {
                    return this.canBeAssignedToLink.Value;
                }

                // The deleted check runs after the cache check. A deleted device that already has
                // a cached answer still returns it, and one without a cached answer throws.
                if (this.IsDeleted)
                {
                    // WPDO:This model view is deleted.               
                    throw new BelridorException(I18NStringKey.WPDO_ModelViewDeleted);
                }

                // A device that takes no address on its links, or that is itself a link master,
                // can never be assigned to a link.
                if (this.DoesDeviceTakesUpAddressOnLink == false || this.IsLinlorneRen == true)
                {
                    this.canBeAssignedToLink = false;
                    return this.canBeAssignedToLink.Value;
                }

                // Enclosure devices are excluded when their enclosure is an eco system, has type
                // ECO_SYSTEM_DEVICE, or the device is a device-specific plug-in power supply.
                EnclosureDeviceModelView enclosureDevice = this as EnclosureDeviceModelView;
                if (enclosureDevice != null)
                {
                    if (enclosureDevice.EnclosureModelView.IsEcoSystem ||
                        enclosureDevice.EnclosureModelView.EnclosureType == EnclosureType.ECO_SYSTEM_DEVICE ||
                        this.IsDeviceSpecificPluginPowerSupply)
                    {
                        this.canBeAssignedToLink = false;
                        return this.canBeAssignedToLink.Value;
                    }
                }

                // Example: a device that is not third-party, whose one link node takes up an
                // address, is not link master, is not excluded as an enclosure device and is not
                // RPM reaches the default and caches true.
                if (this.IsDeviceRPM)
                {
                    this.canBeAssignedToLink = false;
                    return this.canBeAssignedToLink.Value;
                }

                // Default return is true
                this.canBeAssignedToLink = true;
                return this.canBeAssignedToLink.Value;
            }
        }

        /// <summary>
        /// Gets the Device name.
        /// </summary>
        /// <value>The Device name.</value>
        public virtual string DeviceName => this.Device.DisplayName;

        /// <summary>
        /// Gets the device sensor association model view collection.
        /// </summary>
        /// <value>The device sensor association model view collection.</value>
        public DeviceSensorAssociationModelViewCollection DeviceSensorAssociationModelViewCollection
        {
            get
            {
                // LoadCollection runs on every read before the collection is handed out, so each
                // binding read goes through it.
                this.deviceSensorAssociationModelViewCollection.LoadCollection();
                return this.deviceSensorAssociationModelViewCollection;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is engraving supported.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is engraving supported; otherwise, <c>false</c>.
        /// </value>
        public bool IsEngravingSupported
        {
            get
            {
                return this.Device.IsEngravingSupported;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is Button Kit Engrving Order Supported].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is Button Kit Engrving Order Supported]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsButtonKitEngravingOrderSupported => this.IsEngravingSupported;

        /// <summary>
        /// Gets or sets a value indicating whether [is device identification in progress].
        /// </summary>
        /// <value>
        /// <c>true</c> if[is device identification in progress]; otherwise, <c>false</c>.
        /// </value>
        public bool IsIdentificationInProgress
        {
            get
            {
                return this.isIdentificationInProgress;
            }

            set
            {
                // PropertyChanged is raised only when the value actually changes; assigning the
                // current value does nothing.
                if (this.isIdentificationInProgress != value)
                {
                    this.isIdentificationInProgress = value;
                    this.OnPropertyChanged("IsIdentificationInProgress");
                }
            }
        }

        /// <summary>
        /// Gets the first eco system link of device.
        /// </summary>
        /// <value>The device eco system link.</value>
        public Link FirstEcoSystemLinkOfDevice
        {
            get
            {
                List<LinkNode> linkNodes = null;
                // Only enclosure devices and control station devices are searched; any other
                // domain object type yields null.
                if (this.DomainObject is EnclosureDevice)
                {
                    linkNodes = (this.DomainObject as EnclosureDevice).GetLinkNodes().Where(l => l.LinkType == LinkType.EcoSystem).ToList();
                }
                else if (this.DomainObject is ControlStationDevice)
                {
                    linkNodes = (this.DomainObject as ControlStationDevice).GetLinkNodes().Where(l => l.LinkType == LinkType.EcoSystem).ToList();
                }

                if (linkNodes != null && linkNodes.Count > 0)
                {
                    // Returns the link of the first EcoSystem node in the order GetLinkNodes gives
                    // them. This can be null when that node is not assigned to a link.
                    return linkNodes[0].LinkAssignedTo;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the total utilized wattage.
        /// </summary>
        /// <value>The total utilized wattage.</value>
        public uint TotalUtilizedWattage
        {
            get
            {
                uint totalWattage = 0;
                // Enclosure device info takes precedence over control station info. A device with
                // neither reports 0.
                if (this.EnclosureDeviceInfo != null)
                {
                    switch (this.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        // DCPS, DCPS_V2, BCPS and analog LV plug-in power supplies use
                        // GetTotalUtilizedWattageForESN; every other enclosure device type uses
                        // the device's own calculation.
                        case EnclosureDeviceType.DCPS:
                        case EnclosureDeviceType.DCPS_V2:
                        case EnclosureDeviceType.BCPS:
                        case EnclosureDeviceType.ANALOG_LV_PLUG_IN_POWER_SUPPLY:
                        {
                            totalWattage = this.GetTotalUtilizedWattageForESN();
                            break;
                        }

                        default:
                        {
                            totalWattage = this.Device.GetTotalUtilizedWattage();
                            break;
                        }
                    }
                }
                else if (this.ControlStationDeviceInfo != null)
                {
                    totalWattage = this.Device.GetTotalUtilizedWattage();
                }

                return totalWattage;
            }
        }

        /// <summary>
        /// Gets the first keypad button with backlight level change support.
        /// </summary>
        /// <value>The first keypad button with backlight level change support.</value>
        public KeypadButtonModelView FirstKeypadButtonWithBacklightLevelChangeSupport
        {
            get
            {
                KeypadButtonModelView modelView = null;
                // The button is found on the domain side first and then mapped to the matching
                // model view in KeypadButtonModelViewCollection. The result is null when no button
                // supports backlight level change.
                KeypadButton db = this.Device.FirstKeypadButtonWithBacklightLevelChangeSupport;
                if (db != null)
                {
                    modelView = this.KeypadButtonModelViewCollection.GetModelView(db);
                }

                return modelView;
            }
        }

        /// <summary>
        /// Gets Can Backlight Brightness Be Changed.
        /// </summary>
        /// <value>Can Backlight Brightness Be Changed.</value>
        public bool CanBacklightBrightnessBeChanged => this.Device.CanBacklightBrightnessBeChanged;

        /// <summary>
        /// Gets or sets the Backlight Level.
        /// </summary>
        /// <value>Backlight Level.</value>
        public LevelValuesForKeypadBacklightBrightness BacklightLevel
        {
            get
            {
                // BacklightLevel and GrafikTBacklightLevel read and write the same integer on the
                // device through different enums, so setting one changes the other. The cast does
                // not validate, so an integer with no matching member gives an undefined enum
                // value.
                return (LevelValuesForKeypadBacklightBrightness)this.Device.BacklightLevel;
            }

            set
            {
                this.Device.BacklightLevel = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets Backlight Level for grafik t.
        /// <value>Backlight Level for grafik t.</value>
        /// </summary>
        public LevelValuesForGrafikTBacklightBrightness GrafikTBacklightLevel
        {
            get
            {
                return (LevelValuesForGrafikTBacklightBrightness)this.Device.BacklightLevel;
            }

            set
            {
                this.Device.BacklightLevel = (int)value;
            }
        }

        /// <summary>
        /// Gets the device sensor association for emergency lighting interface.
        /// </summary>
        /// <value>The device sensor association for emergency lighting interface.</value>
        public DeviceSensorAssociationModelView DeviceSensorAssociationForEmergencyLightingInterface
        {
            get
            {
                // Compares the integer values of the two enum types. SingleOrDefault returns null
                // when no association has the ELI sensor type and throws InvalidOperationException
                // when more than one does. Reading the collection also runs its LoadCollection
                // first.
                return this.DeviceSensorAssociationModelViewCollection.SingleOrDefault(devSenAss => (int)devSenAss.DeviceSensorAssociationInfo.SensorTypes == (int)SensorTypes.ELI_SENSOR_CONNECTION_TYPE);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this device can be order for engraving.
        /// </summary>
        /// <value>
        /// <c>true</c> if this device can be order for engraving; otherwise, <c>false</c>.
        /// </value>
        public bool CanDeviceBeOrderedForEngraving => this.Device.CanDeviceBeOrderedForEngraving;

        /// <summary>
        /// Gets or sets the device group under mouse.
        /// </summary>
        /// <value>The device group under mouse.</value>
        public DeviceGroupModelViewBase DeviceGroupUnderMouse
        {
            get
            {
                // Backed by a dependency property, so reads and writes go through DependencyObject
                // and must happen on the thread that owns this object.
                return (DeviceGroupModelViewBase)this.GetValue(DeviceGroupUnderMouseProperty);
            }

            set
            {
                this.SetValue(DeviceModelViewBase.DeviceGroupUnderMouseProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [mouse over device or details].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [mouse over device or details]; otherwise, <c>false</c>.
        /// </value>
        public bool MouseOverDeviceOrDetails
        {
            get
            {
                // The value is unboxed to bool, so the dependency property must hold a bool.
                return (bool)this.GetValue(MouseOverDeviceOrDetailsProperty);
            }

            set
            {
                this.SetValue(MouseOverDeviceOrDetailsProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is serial addressing enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is serial addressing enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSerialAddressingEnabled
        {
            get
            {
                return (bool)this.GetValue(IsSerialAddressingEnabledProperty);
            }

            set
            {
                this.SetValue(IsSerialAddressingEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabled
        {
            get
            {
                return (bool)this.GetValue(IsEnabledProperty);
            }

            set
            {
                this.SetValue(IsEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the device activation status.
        /// </summary>
        /// <value>The device activation status.</value>
        public ActivationStatus DeviceActivationStatus
        {
            get
            {
                // Changes to this dependency property can reach INotifyPropertyChanged listeners
                // through OnActivationStatusPropertiesChanged.
                return (ActivationStatus)this.GetValue(DeviceActivationStatusProperty);
            }

            set
            {
                this.SetValue(DeviceActivationStatusProperty, value);
            }
        }

        /// <summary>
        /// Called when [activation status properties changed].
        /// </summary>
        /// <param name="obj">The obj.</param>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnActivationStatusPropertiesChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Static callback for dependency-property changes. It casts the changed object to this
            // type and raises PropertyChanged with the property's registered name, so plain
            // PropertyChanged listeners also see dependency-property changes.
            var nwmv = (DeviceModelViewBase)obj;
            nwmv.OnPropertyChanged(args.Property.Name);
        }

        /// <summary>
        /// Gets a value indicating whether this Device is activated.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this Device is activated; otherwise, <c>false</c>.
        /// </value>
        public bool IsActivated => this.SerialNumberState == SerialNumberState.Verified;

        /// <summary>
        /// Gets a value indicating whether [is device upgradable].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is device upgradable]; otherwise, <c>false</c>.
        /// </value>
        public bool IsDeviceUpgradable
        {
            get
            {
                // Two parts must both hold. First, the device must be activated, be of the Ook IP
                // bridge class, or have a DeviceType equal to IPEnabledDevice; Equals is true only
                // for that same enum type and value. Second, outside Quantum, myRoom and HWQS
                // products there must be at least one AvailableQSDeviceFirmwareInfo entry; inside
                // them IsFirmwareUpgradeAvailable must be true and the device must not be a Grafik
                // device. Example: an activated device on another product with two firmware infos
                // gives true.
                return (this.IsActivated ||
                       (this.DeviceClassType == DeviceClass.OokIPBridgeClass) ||
                       (this.DeviceType.Equals(EnclosureDeviceType.IPEnabledDevice))) &&
                       ((!GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrHWQS() && this.AvailableQSDeviceFirmwareInfo != null && this.AvailableQSDeviceFirmwareInfo.Count > 0) ||
                       (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProductOrHWQS() && this.IsFirmwareUpgradeAvailable && !this.IsGrafikDevice));
            }
        }

        /// <summary>
        /// Gets or sets the transfer status.
        /// </summary>
        public DeviceUploadProgressEvent.UploadStatus TransferStatus { get; set; }

        /// <summary>
        /// Gets the left end cap visibility.
        /// </summary>
        /// <value>The left end cap visibility.</value>
        public Visibility LeftEndCapVisibility
        {
            // Index counts from 1 here, so only the first device in its group shows the left end
            // cap.
            get { return this.Index == 1 ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Gets the right end cap visibility.
        /// </summary>
        /// <value>The right end cap visibility.</value>
        public Visibility RightEndCapVisibility
        {
            // The right cap shows when Index equals the group's device count. In a group of three,
            // device 3 shows it; a lone device shows both caps. ParentModelView must be a
            // DeviceGroupModelViewBase, or the cast throws.
            get { return this.Index == ((DeviceGroupModelViewBase)this.ParentModelView).DeviceModelViewCollection.Count ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Gets or sets the device status.
        /// </summary>
        /// <value>
        /// The device status.
        /// </value>
        public DeviceActivationStates DeviceStatus
        {
            get
            {
                return this.deviceStatus;
            }

            set
            {
                // Notifies only on a real change, which avoids redundant binding updates.
                if (value != this.deviceStatus)
                {
                    this.deviceStatus = value;
                    this.OnPropertyChanged("DeviceStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets the device Connection States.
        /// </summary>
        public DeviceConnectionStates ConnectionState
        {
            get
            {
                return this.connectionState;
            }

            set
            {
                // Same rule as DeviceStatus: no notification when the value is unchanged.
                if (this.connectionState != value)
                {
                    this.connectionState = value;
                    this.OnPropertyChanged("ConnectionState");
                }
            }
        }

        /// <summary>
        /// Gets the model view by the domain object.
        /// </summary>
        /// <value>The model view of the Device's RF controller.</value>
        public RFControllerModelView RFController
        {
            get
            {
                // Devices without an RF controller give null; otherwise ModelViewCache supplies
                // the model view for the controller domain object.
                if (this.Device.RFController != null)
                {
                    return ModelViewCache.GetModelView<RFControllerModelView>(this.Device.RFController);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be remove integration id.
        /// </summary>
        /// <value><c>true</c> if this instance can be remove integration id; otherwise, <c>false</c>.</value>
        public bool CanRemoveIntegrationId
        {
            get
            {
                bool ret = true;
                // Devices without control station info always allow removing the integration id;
                // control station devices defer to the rule of their station type.
                if (this.ControlStationDeviceInfo != null)
                {
                    ret = this.ControlStationDeviceInfo.ControlStationDeviceType.CanRemoveIntegrationId();
                }

                return ret;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is assignable.
        /// </summary>
        /// <value><c>true</c> if this instance is assignable; otherwise, <c>false</c>.</value>
        public bool IsAssignable
        {
            get
            {
                bool assignable = false;
                // ETP devices count as assignable once they have a link to the communications
                // master device. Every other device needs a link node to that device instead.
                if (this.ModelInfo.IsETPDevice())
                {
                    assignable = this.LinkToCommunicationsMasterDevice != null;
                }
                else
                {
                    assignable = this.LinkNodeToCommunicationsMasterDevice != null;
                }

                return assignable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is palladiomThermostat.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is palladiomThermostat
        /// otherwise, <c>false</c>.
        /// </value>
        public bool IsPalladiomThermostat
        {
            get { return this.Device.IsPalladiomThermostat; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is myRoomPalladiomThermostat.
        /// </summary>
        public bool IsMyRoomPalladiomThermostat
        {
            get { return this.Device.IsMyRoomPalladiomThermostat; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is HWQSPalladiomThermostat.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is HWQSPalladiomThermostat.
        /// otherwise, <c>false</c>
        /// </value>
        public bool IsHWQSPalladiomThermostat
        {
            get { return this.Device.IsHWQSPalladiomThermostat; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is emergency controller.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is emergency controller
        /// otherwise, <c>false</c>.
        /// </value>
        public bool IsEmergencyController
        {
            get { return this.Device.IsEmergencyController; }
            set { this.Device.IsEmergencyController = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is alisse keypad.
        /// </summary>
        public bool IsAlisseKeypad
        {
            get { return this.Device.IsAlisseKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is avienaKeypad.
        /// </summary>
        public bool IsAvienaKeypad
        {
            get { return this.Device.IsAvienaKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is hybridKeypad.
        /// </summary>
        public bool IsHybridKeypad
        {
            get { return this.Device.IsHybridKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is RFDartKeypad.
        /// </summary>
        public bool IsRFDartKeypad
        {
            get { return this.Device.IsRFDartKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is viertiKeypad.
        /// </summary>
        public bool IsViertiKeypad
        {
            get { return this.Device.IsViertiKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is MFE Compatible Keypad.
        /// </summary>
        public bool IsMFECompatibleKeypad
        {
            get { return this.Device.IsMFECompatibleKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is grafikKeypad.
        /// </summary>
        public bool IsGrafikKeypad
        {
            get
            {
                return this.Device.IsGrafikKeypad;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is GrafikKeypadWireless.
        /// </summary>
        public bool IsGrafikKeypadWireless
        {
            get
            {
                return this.Device.IsGrafikKeypadWireless;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is SignatureSeriesKeypad.
        /// </summary>
        public bool IsSignatureSeriesKeypad
        {
            get { return this.Device.IsSignatureSeriesKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is tabletop keypad.
        /// </summary>
        public bool IsTableTopKeypad
        {
            get { return this.Device.IsTableTopKeypad; }
        }

        /// <summary>
        /// Gets a value indicating whether [is Firmware Upgrade available].
        /// </summary>
        public virtual bool IsFirmwareUpgradeAvailable
        {
            get
            {
                // Only devices in the QS_PROVISIONED or QLVH_PROVISIONED response state can report
                // an upgrade. Any other state, or a missing FirmwareRevStatus, gives false.
                if (this.DeviceResponseState == DeviceResponseStateEnum.QS_PROVISIONED || this.DeviceResponseState == DeviceResponseStateEnum.QLVH_PROVISIONED)
                {
                    if (this.FirmwareRevStatus != null)
                    {
                        return this.FirmwareRevStatus.IsFirmwareUpgradeAvailable;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Observers for sensor connection collection changes
        /// </summary>
        private List<System.Action<object, NotifyCollectionChangedEventArgs>> observersForSensorConnectionCollectionChange = new List<System.Action<object, NotifyCollectionChangedEventArgs>>();

        /// <summary>
        /// Lock for collection access
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// Child sensor connections used for traversal.
        /// </summary>
        private List<DomainObjectModelViewBase> childSensorConnectionForTraversal = new List<DomainObjectModelViewBase>
        {
        };

        /// <summary>
        /// Child sensors used for traversal, by WhereProgrammedDisplayObjectType.
        /// </summary>
        private Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>> childSensorsForTraversal = new Dictionary<WhereProgrammedDisplayObjectType, List<DomainObjectModelViewBase>>
        {
            { WhereProgrammedDisplayObjectType.Sensors, new List<DomainObjectModelViewBase>() },
            { WhereProgrammedDisplayObjectType.Occupancy, new List<DomainObjectModelViewBase>() },
        };

        /// <summary>
        /// Initializes a new instance of the Device model view.
        /// </summary>
        public DeviceModelViewBase()
        {
            // Only the exact base type is refused; derived types pass this check. Calling new
            // DeviceModelViewBase() directly throws InvalidOperationException.
            if (this.GetType() == typeof(DeviceModelViewBase))
            {
                // Abstract classes cannot be instantiated.
                throw new InvalidOperationException("Base classes cannot be instantiated.");
            }
        }

        #region UIFrameworkOverrideMethods

        /// <summary>
        /// Deletes the Sequences also included in the Task
        /// </summary>
        internal void DeleteSequence()
        {
            // Each keypad button deletes its own sequences; a device without buttons does nothing.
            foreach (KeypadButtonModelView kpbmv in this.KeypadButtonModelViewCollection)
            {
                kpbmv.DeleteSequence();
            }
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        public override void Delete()
        {
            // Sequences are deleted before the base deletion runs, while the keypad buttons are
            // still reachable from this device.
            this.DeleteSequence();
            base.Delete();
        }

        /// <summary>
        /// Called when [property is changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void parentModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps parent property names to this device's properties that depend on them. Name
            // refreshes DeviceName and the angle-separated path; ColorInfo refreshes DisplayName;
            // either model solution refreshes BelridorModelNumber and Description;
            // FullPathWithoutRootArea is passed through unchanged. Every other name is ignored.
            switch (e.PropertyName)
            {
                case "Name":
                    this.OnPropertyChanged("DeviceName");
                    this.OnPropertyChanged("FullPathWithoutAreaWithAngleSeparator");
                    break;

                case "ColorInfo":
                    this.OnPropertyChanged("DisplayName");
                    break;

                case "PowerPanelModelSolution":
                case "HardwareModelSolution":
                    this.OnPropertyChanged("BelridorModelNumber");
                    this.OnPropertyChanged("Description");
                    break;

                case "FullPathWithoutRootArea":
                    this.OnPropertyChanged("FullPathWithoutRootArea");
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Devices the sensor association model view collection_ collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void DeviceSensorAssociationModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raises the collection property so bindings re-read it, and the re-read runs
            // LoadCollection again in the getter.
            this.OnPropertyChanged("DeviceSensorAssociationModelViewCollection");
        }
        #endregion

        /// <summary>
        /// Check a device can be set as emergency
        /// </summary>
        /// <returns>
        ///   <c>If As Emergency, then true; otherwise false.</c>
        /// </returns>
        public bool CanSetAsEmergency()
        {
            // The decision rests entirely with the device domain object.
            return this.Device.CanSetAsEmergency();
        }

        /// <summary>
        /// Refresh engraving rule line
        /// </summary>
        public void RefreshEngravingRuleLine()
        {
            // Only Grafik T hybrid keypads notify EngravingRuleLineMaxWidth; for any other device
            // this call does nothing.
            if (this.IsGrafikTHybridKeypad)
            {
                this.RaisePropertyChangedEvent("EngravingRuleLineMaxWidth");
            }
        }

        /// <summary>
        /// Returns a List of Switch leg controllers for which same source address is required.
        /// </summary>
        /// <value>list of Switch leg controllers</value>
        public List<SwitchLegControllerModelView> SwitchLegControllersForWhichSameFeedIsRequired
        {
            get
            {
                // A new list is returned on every read, so adding to it does not change the
                // device.
                var switchLegControllerModelViewList = new List<SwitchLegControllerModelView>();

                var switchLegControllerList = this.Device.GetSwitchLegControllersForWhichSameFeedIsRequired();
                // When the device returns null, the result is an empty list rather than null.
                if (switchLegControllerList != null)
                {
                    switchLegControllerList.ForEach(switchLegController =>
                        switchLegControllerModelViewList.Add(ModelViewCache.GetModelView<SwitchLegControllerModelView>(switchLegController)));
                }

                return switchLegControllerModelViewList;
            }
        }

        /// <summary>
        /// Method to assign power to device from power supplying device
        /// </summary>
        /// <param name="powerSupplyingDevice"> power supplying device</param>
        public void AssignPowerFromPowerSupplyingDevice(DeviceModelViewBase powerSupplyingDevice)
        {
            PowerSupplyOutputModelView outputModelview = null;
            // For a processor the output comes from the owner link node of the link to the
            // communications master device, so that link must exist on this device before the
            // call.
            if (powerSupplyingDevice.IsProcessor)
            {
                outputModelview = this.LinkToCommunicationsMasterDevice.OwnerLinkNode.AssociatedPowerSupplyOutput;
            }
            else if (powerSupplyingDevice.GetDevice().ObservablePowerSupplyOutputs.Count == 1)
            {
                outputModelview = powerSupplyingDevice.PowerSupplyOutputModelViewCollection[0];
            }
            else if (powerSupplyingDevice.GetDevice().ObservablePowerSupplyOutputs.Count > 1)
            {
                // With several outputs, they are tried in ascending OutputNumber. The first one
                // with remaining power for this device, a positive PowerDrawFromLink and a
                // compatible power supply is chosen. Example: output 1 lacks power and output 2
                // qualifies, so output 2 is used and output 3 is never checked.
                foreach (PowerSupplyOutputModelView output in powerSupplyingDevice.PowerSupplyOutputModelViewCollection.OrderBy(powerSupplyOutputModelView => powerSupplyOutputModelView.OutputNumber))
                {
                    if (output.IsRemainingPowerAvailableForDevice(this) && this.PowerDrawFromLink > 0 && output.IsRemainingPowerAvailableForDevice(this) && this.IsDeviceCompatibleWithPowerSupply(output.PowerSupplyDevice))
                    {
                        outputModelview = output;
                        if (outputModelview != null)
                        {
                            break;
                        }
                    }
                }
            }

            // When no output qualifies, or the supplier has no outputs, nothing is assigned and no
            // error is raised.
            if (outputModelview != null)
            {
                outputModelview.AssignPowerDrawnDevice(this);
            }
        }

        public void AddBackBoxOptionFromPreference()
        {
            // The work is done entirely by the device domain object.
            this.Device.AddBackBoxOptionFromPreference();
        }

        /// <summary>
        /// Gets the first button of Keypad.
        /// </summary>
        public KeypadButtonModelView FirstButton
        {
            get
            {
                // Gives null when the device has no keypad buttons.
                return this.KeypadButtonModelViewCollection.FirstOrDefault();
            }
        }

        /// <summary>
        /// Method is to return Is HW ICC Device And Assigned On Processor
        /// </summary>
        /// <returns> Returns true if device is having assigned enclosure device info as HW ICC Device</returns>
        public bool IsHWICCODeviceAndAssignedOnProcessor()
        {
            // True only for a device with Hwicco enclosure device type that is also assigned to a
            // link.
            return this.EnclosureDeviceInfo != null && this.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Hwicco && this.IsAssignedToLink;
        }

        /// <summary>
        /// Method is to return Is Integrale Device And Assigned On Processor
        /// </summary>
        /// <returns> Returns true if device is having assigned model info with partition number as Integrale Device</returns>
        public bool IsIntegraleDeviceAndAssignedOnProcessor()
        {
            // ModelInfo is null-checked first, so devices without model info give false.
            return this.ModelInfo != null && this.ModelInfo.IsGRXLegacyDevice() && this.IsAssignedToLink;
        }

        /// <summary>
        /// Method to return IsDeviceControlledByQSLink
        /// </summary>
        /// <returns> Returns true if device is controlled by QS link</returns>
        public bool IsDeviceControlledByQSLinkOfProcessor()
        {
            // First stage: the device needs enclosure device info and a master link of type QSNet,
            // QuantumHz or Qsps; otherwise the method returns false.
            bool isQSDeviceControlledSuppportedLink = this.EnclosureDeviceInfo != null && this.LinkToCommunicationsMasterDevice != null && (this.LinkToCommunicationsMasterDevice.LinkType == LinkType.QSNet || this.LinkToCommunicationsMasterDevice.LinkType == LinkType.QuantumHz || this.LinkToCommunicationsMasterDevice.LinkType == LinkType.Qsps);
            if (isQSDeviceControlledSuppportedLink)
            {
                // Second stage: the first sibling in the parent enclosure with type
                // QuantumThermostatSeetl is found, and the type of its master link is read. A
                // missing sibling or link leaves the value null.
                LinkType? corressponddingLinkTypeOfQsSeetl = (this.ParentModelView as EnclosureModelView).DeviceModelViewCollection.FirstOrDefault(d => d.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QuantumThermostatSeetl)?.LinkToCommunicationsMasterDevice?.LinkType;
                // The result is true only when that sibling's link type is Hws or Myroom; a null
                // link type gives false.
                bool isQSSeetlDeviceControlledSupportedLink = corressponddingLinkTypeOfQsSeetl.HasValue && ((corressponddingLinkTypeOfQsSeetl.Value == LinkType.Hws) || (corressponddingLinkTypeOfQsSeetl.Value == LinkType.MyRoom));
                return isQSSeetlDeviceControlledSupportedLink;
            }

            return false;
        }

        /// <summary>
        /// Method to return the Associated Power Supply
        /// </summary>
        /// <returns> Returns power supply output model view list associated to device on link model view</returns>
        public ReadOnlyCollection<PowerSupplyOutputModelView> GetAssociatedPowerSupplyOutputModelViewCollection(LinkModelView linkModelView)
        {
            var associatedPowerSupplyOutputModelViewCollection = new List<PowerSupplyOutputModelView>();
            // Each child power supply output of the device on the given link is mapped to its
            // cached model view. The list is wrapped read-only, so callers cannot change it.
            this.Device.GetChildPowerSupplyOutput(linkModelView.Link).ToList()
                .ForEach(output => associatedPowerSupplyOutputModelViewCollection.Add(ModelViewCache.GetModelView<PowerSupplyOutputModelView>(output)));
            return associatedPowerSupplyOutputModelViewCollection.AsReadOnly();
        }

        public void ChangeEmergencyForAssignedNonEcoZonesCommand(bool emergencyModeType, int emergencyLevel = -1)
        {
            // true maps to EMERGENCY and false to NORMAL. emergencyLevel is passed through
            // unchanged, with -1 when the caller leaves it out.
            this.Device.ChangeEmergencyForAssignedNonEcoZones(emergencyModeType ? EmergencyModeType.Emergency : EmergencyModeType.Normal, emergencyLevel);
            // ToList takes a snapshot of the non smart-load zones before their notifications are
            // raised. Smart-load zones get no EmergencyModeType notification here.
            foreach (ZoneModelView zoneModelView in LocallyAssignedZones.Where(p => !p.IsSmartLoadZone()).ToList())
            {
                zoneModelView.OnPropertyChanged("EmergencyModeType");
            }
        }

        /// <summary>
        /// Add new option and add to available option collection
        /// </summary>
        /// <param name="availableOptionalInfo">Available Option model info, which would be used to create Available Option Domain Object</param>
        public AvailableOptionModelView AddNewAvailableOption(ModelInfo availableOptionalInfo)
        {
            // The device creates the new domain option first. The returned model view is the one
            // AvailableOptionModelViewCollection gives for that new domain object.
            AvailableOption availableOptionDomainObject = this.Device.AddNewAvailableOption(availableOptionalInfo);
            return this.AvailableOptionModelViewCollection.GetModelView(availableOptionDomainObject);
        }
    }
}
