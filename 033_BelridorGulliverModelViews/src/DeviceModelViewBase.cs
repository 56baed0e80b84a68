/*
 * Wraps one device domain object for WPF binding. Most getters read straight through the Device
 * cast of DomainObject and its ModelInfo, so their values always follow the domain object. A few
 * values are owned here: firmware, diagnostics and link status, the engraving widths, and
 * collections built lazily on first read. Their setters raise PropertyChanged so bound views
 * refresh. The link node responsible for link assignment is kept with a change handler attached.
 * When a serial-number state change flips activation, the activated-device counts are updated on
 * the controlling processor's link and the parent areas are notified.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Media;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Services.Core.LAPFramework;
using System.Collections.Concurrent;
using System.Windows.Data;
using static Belridor.Gulliver.DomainObjects.DomainDeviceBase;

namespace Belridor.Gulliver.ModelViews
{
    public partial class DeviceModelViewBase : AssignableObjectModelViewBase, IDeviceProperties, IDeviceModel, IProgrammableGroup, IActivatableObjectModelView, IPegasusFirmwareUpgradableObject
    {
        #region Fields

        private double signalStrength;
        private const int deviceLocationDisplayNameWithDeviceIndexMessage = 10066;
        private const int deviceLocationDisplayNameMessage = 21434;
        private const int deviceLocationDisplayNameMessageWithDevice = 21439;
        private bool isNewAddressAssignedToComponent;
        private bool isDeviceLogRequired;
        private bool isLocalLoad;
        private const int DISABLED_LOCAL_PRESET_FOR_FAN = -1;   //-1 represents the "Disabled" text for Local Preset setting in Local_Property_Display.
                                                                //This is how 'Disabled' in front panel is captured for Off Preset
        private DeviceSensorAssociationModelViewCollection deviceSensorAssociationModelViewCollection;
        private PowerSupplyOutputModelViewCollection powerSupplyOutputModelViewCollection;
        private KeypadButtonModelViewCollection keypadButtonModelViewCollection;
        private ICollection<KeypadButtonModelView> irKeypadButtonModelViewCollection;
        private PowerSupplyLinkAssociationModelViewCollection powerSupplyLinkAssociationModelViewCollection;
        private SensorConnectionModelViewCollection sensorConnectionModelViewCollection;
        private ShortFormPropertyAddressMapModelViewCollection shortFormPropertyAddressMapModelViewCollection;
        private SwitchLegControllerModelViewCollection switchLegControllerModelViewCollection;
        private ZoneControlUIModelViewCollection zoneControlUIModelViewCollection;
        private PresetAssignmentModelView associatedBacklightIntensityPresetAssignment;
        private PresetAssignmentModelView associatedStatusIntensityPresetAssignment;
        private DeviceFirmwareStatusEnum deviceFirmwareStatus;
        /// <summary>
        /// Null means the width has not been computed yet. The field is protected, so a derived
        /// class can reset it to null and the next read of EngravingRuleLineMaxWidth will call
        /// UpdateEngravingRuleLineMaxWidth again.
        /// </summary>
        protected double? engravingRuleLineMaxWidth;
        /// <summary>
        /// Also filled on demand. UserEngravingRuleLineMaxWidth reads it through the same
        /// UpdateEngravingRuleLineMaxWidth call as the field above.
        /// </summary>
        private double? userEngravingRuleLineMaxWidth;
        private string firmwareHref;
        private FirmwareContent firmwareContent;
        /// <summary>
        /// Starts as null rather than an empty list, so readers of ExternalFirmwareContent must
        /// allow for null until a list is assigned.
        /// </summary>
        private List<FirmwareContent> externalFirmwareContent = null;
        private DeviceFirmwareUpgradeType deviceFirmwareUpgradeType;
        /// <summary>
        /// Replaced as a whole through DeviceExternalFirmwareUpgradeType. Entries added to this
        /// instance in place raise no change notice.
        /// </summary>
        private Dictionary<string, DeviceFirmwareUpgradeType> deviceExternalFirmwareUpgradeType = new Dictionary<string, DeviceFirmwareUpgradeType>();
        private DeviceDiagnosticsStatusEnum deviceDiagnosticsStatus;
        private CcxLinkStatus ccxLinkStatus;
        private ObservableCollection<LoadType> deviceLoadTypeCollection;
        private TelnetPortModelViewCollection telnetPortModelViewCollection;
        private ObservableCollection<PresetAssignmentModelView> securityPresetAssignmentModelViewCollection;
        private CollectionView securityPresetAssignmentModelViewCollectionView;
        private ButtonGroupModelViewCollection childButtonGroupModelViewCollection;
        /// <summary>
        /// Nullable, so a false result can be told apart from a state where no answer has been set.
        /// </summary>
        private bool? canBeAssignedToLink;
        private LinkNodeModelView linkNodeResponsibleForLinkAssignment;
        private DeviceActivationStates deviceStatus;
        private IDictionary<uint, EngravingData> keypadButtonEngravings;
        private IDictionary<uint, EngravingData> contactClosureButtonEngravings;
        private bool isIdentificationInProgress = false;
        private CyanMagentaYellowKeyColorTableModelViewCollection cyanMagentaYellowKeyColorTableModelViewCollection = null;
        private AvailableOptionModelViewCollection availableOptionModelViewCollection = null;
        private IntegrationPortModelViewCollection integrationPortModelViewCollection;
        private DeviceConnectionStates connectionState;
        private int numberOfSuccessfulCommunicationAttempts = 0;
        private int totalNumberOfCommunicationAttempts = 0;

        private DevicePropertiesHelper propertiesModelView;

        #endregion

        #region Properties

        /// <summary>
        /// Is false for any domain object that is not an EnclosureDevice, so the cast that follows
        /// never fails.
        /// </summary>
        public bool IsESNModuleOfDinRailPanel { get { return DomainObject is EnclosureDevice && ((EnclosureDevice)DomainObject).IsESNModuleOfDinRailPanel; } }

        public bool IsAutoAddedWithLoad { get { return Device.IsAutoAddedWithLoad; } }

        /// <summary>
        /// Computed lazily and cached. The first read runs UpdateEngravingRuleLineMaxWidth. If that
        /// leaves the field without a value, the getter returns 0 and the next read runs the update
        /// again.
        /// </summary>
        public double EngravingRuleLineMaxWidth
        {
            get
            {
                if (!engravingRuleLineMaxWidth.HasValue)
                {
                    UpdateEngravingRuleLineMaxWidth();
                }

                return engravingRuleLineMaxWidth.GetValueOrDefault();
            }
        }

        /// <summary>
        /// The base returns null. Callers must check for null unless a derived view model overrides
        /// this.
        /// </summary>
        public virtual SensorModelViewCollection SensorModelViewCollection { get { return null; } }

        /// <summary>
        /// Uses the same lazy pattern as EngravingRuleLineMaxWidth. It returns 0 while
        /// userEngravingRuleLineMaxWidth is still unset.
        /// </summary>
        public double UserEngravingRuleLineMaxWidth
        {
            get
            {
                if (!userEngravingRuleLineMaxWidth.HasValue)
                {
                    UpdateEngravingRuleLineMaxWidth();
                }

                return userEngravingRuleLineMaxWidth.GetValueOrDefault();
            }
        }

        /// <summary>
        /// All() is true for an empty collection, so a device with no switch-leg controllers
        /// reports true. A single controller with no associated zone makes the result false.
        /// </summary>
        public bool AreAllZonesNotSupportedForRaiseLowerButton
        {
            get
            {
                return this.SwitchLegControllerModelViewCollection.All(swlcModelView => swlcModelView.AssociatedZone != null && swlcModelView.AssociatedZone.ControlType.ControlTypeNotSupportedForRaiseLowerButton());
            }
        }

        public bool IsPalladiomKeypad { get { return Device.IsPalladiomKeypad; } }

        public bool IsOblaniaKeypad { get { return Device.IsOblaniaKeypad; } }

        public bool IsThirdPartyAccessory { get { return Device.IsThirdPartyAccessory; } }

        public bool IsArchitecturalReceptacle { get { return Device.IsArchitecturalReceptacle; } }

        /// <summary>
        /// Is true as soon as any sensor info in the model carries a temperature sensor type. A
        /// model with no sensor infos gives false.
        /// </summary>
        public bool HasTempSensor { get { return ModelInfo.SensorInfoList.Any(sensor => sensor.SensorTypes.IsTemperatureSensor()); } }

        public int MaximumAreaMonitoredByNWK { get { return 10; } }

        /// <summary>
        /// Raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public DeviceFirmwareStatusEnum DeviceFirmwareStatus
        {
            get { return deviceFirmwareStatus; }
            set
            {
                deviceFirmwareStatus = value;
                OnPropertyChanged("DeviceFirmwareStatus");
            }
        }

        /// <summary>
        /// Is only true for an EnclosureDeviceModelView whose parent enclosure view has the
        /// TestLidEnclosure type. The parent view is cast with 'as' and used directly, so it is
        /// expected to be an EnclosureModelView.
        /// </summary>
        public bool IsQP4Device { get { return this is EnclosureDeviceModelView && ((this as EnclosureDeviceModelView).ParentModelView as EnclosureModelView).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.TestLidEnclosure; } }

        public bool IsmyRoomLV16Device { get { return this is EnclosureDeviceModelView && ((this as EnclosureDeviceModelView).ParentModelView as EnclosureModelView).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LivingRoom; } }

        /// <summary>
        /// Is false when the model has no EnclosureDeviceInfo, which is the case for
        /// control-station and ceiling models.
        /// </summary>
        public bool IsESNOrQSMOrBallastDevice { get { return EnclosureDeviceInfo != null && EnclosureDeviceInfo.EnclosureDeviceType.IsESNOrQSMOrBallastDevice(); } }

        /// <summary>
        /// Combines IsOccVacDaylightPICORFSensor and IsWirelessSensorAssignedOnDevice. Both are
        /// false for anything other than a ControlStationDeviceModelView.
        /// </summary>
        public bool IsOccVacDaylightPICORFSensorAndAssignedOnDevice
        {
            get
            {
                if (IsOccVacDaylightPICORFSensor && IsWirelessSensorAssignedOnDevice)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsWirelessTransmitterAssignedOnDevice { get { return DeviceClassType.IsWirelessTransmitter() && IsWirelessSensorAssignedOnDevice; } }


        /// <summary>
        /// Is only true when this is a ControlStationDeviceModelView whose Device is a
        /// ControlStationDevice flagged as an RF occupancy, vacancy or daylight sensor.
        /// </summary>
        public bool IsOccVacDaylightPICORFSensor
        {
            get
            {
                bool isOccVacDaylightPICORFSensor = false;
                ControlStationDeviceModelView controlStationDevice = this as ControlStationDeviceModelView;

                if (controlStationDevice != null)
                {
                    var controlStationDeviceModel = controlStationDevice.Device as ControlStationDevice;

                    if (controlStationDeviceModel != null && controlStationDeviceModel.IsRFOccVacDaylightPICOSensor)
                    {
                        isOccVacDaylightPICORFSensor = true;
                    }
                }

                return isOccVacDaylightPICORFSensor;
            }
        }

        /// <summary>
        /// By C# precedence the test reads A || (B &amp;&amp; C). A: the sensor has any
        /// device-sensor association. B: it is wireless. C: at least one of its sensor connections
        /// belongs to a parent other than this device. So a wireless sensor wired only to its own
        /// device counts only when it has a device association.
        /// </summary>
        public bool IsWirelessSensorAssignedOnDevice
        {
            get
            {
                bool isWirelessSensorAssignedOnDevice = false;
                ControlStationDeviceModelView controlStationDevice = this as ControlStationDeviceModelView;

                if (controlStationDevice != null && controlStationDevice.SensorModelView != null)
                {

                    if (controlStationDevice.SensorModelView.DeviceSensorAssociationModelView.Count() > 0
                    || (controlStationDevice.SensorModelView.SensorTypes.IsWireless()) && controlStationDevice.SensorModelView.SensorSensorConnectionAssociationCollection.Count(sc => sc.AssociatedSensorConnection is not null && !sc.AssociatedSensorConnection.ParentModelView.Equals(controlStationDevice)) > 0)
                    {
                        isWirelessSensorAssignedOnDevice = true;
                    }
                }

                return isWirelessSensorAssignedOnDevice;
            }
        }

        /// <summary>
        /// These three setters compare first and raise a notice only when the value actually
        /// changes.
        /// </summary>
        public bool IsDeviceLogRequired { get { return isDeviceLogRequired; } set { if (isDeviceLogRequired != value) { isDeviceLogRequired = value; OnPropertyChanged("IsDeviceLogRequired"); } } }

        public bool IsLocalLoad { get { return isLocalLoad; } set { if (isLocalLoad != value) { isLocalLoad = value; OnPropertyChanged("IsLocalLoad"); } } }

        public bool IsNewAddressAssignedToComponent { get { return isNewAddressAssignedToComponent; } set { if (isNewAddressAssignedToComponent != value) { isNewAddressAssignedToComponent = value; OnPropertyChanged("IsNewAddressAssignedToComponent"); } } }

        /// <summary>
        /// Keeps a PropertyChanged subscription on the current node. The setter detaches from the
        /// old node before it attaches to the new one. Without that, a replaced node would keep
        /// raising linkNodeResponsibleForLinkAssignment_PropertyChanged on this view model and
        /// would stay referenced by it.
        /// </summary>
        public LinkNodeModelView LinkNodeResponsibleForLinkAssignment
        {
            get
            {
                return linkNodeResponsibleForLinkAssignment;
            }

            private set
            {
                if (linkNodeResponsibleForLinkAssignment != value)
                {
                    if (linkNodeResponsibleForLinkAssignment != null)
                    {
                        linkNodeResponsibleForLinkAssignment.PropertyChanged -= linkNodeResponsibleForLinkAssignment_PropertyChanged;
                    }

                    linkNodeResponsibleForLinkAssignment = value;

                    if (linkNodeResponsibleForLinkAssignment != null)
                    {
                        linkNodeResponsibleForLinkAssignment.PropertyChanged += linkNodeResponsibleForLinkAssignment_PropertyChanged;
                    }

                    OnPropertyChanged("LinkNodeResponsibleForLinkAssignment");
                }
            }
        }
        /// <summary>
        /// By precedence the test is (product type check AND power-supply info present) OR the
        /// relay pico device class OR an enclosure device of the checked bridge type. Any of those
        /// makes the device one that is not to be powered. Every other device returns true.
        /// </summary>
        public bool IsNonShadeDeviceToBePowered
        {
            get
            {
                if (((GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi) && (ModelInfo.PowerSupplyInfo != null)) ||
                    (DeviceClassType == DeviceClass.HWQSRP2DaylightSupplementalRelayPicoDeviceClass ||
                     this is EnclosureDeviceModelView enclosureDeviceModelView && enclosureDeviceModelView.EnclosureDeviceType == EnclosureDeviceType.SmartBridgePro2))
                {
                    return false;
                }
                return true;
            }
        }
        public bool IsPowerSupplyDeviceProvidingPowerToShade { get { return Device.IsShadePowerSupplyOrSupplyingPowerToShade; } }

        /// <summary>
        /// Built once, on the first read, around the device's observable options, so every binding
        /// shares one collection instance. Device must be valid by that first read.
        /// </summary>
        public AvailableOptionModelViewCollection AvailableOptionModelViewCollection
        {
            get
            {
                if (availableOptionModelViewCollection == null)
                {
                    availableOptionModelViewCollection = new AvailableOptionModelViewCollection(Device.ObservableAvailableOptions, this);
                }
                return availableOptionModelViewCollection;
            }
        }

        public bool IsWORD
        {
            get
            {
                return DeviceClassType == DeviceClass.OblaniaWordWallAdapterController
                    || DeviceClassType == DeviceClass.RA3OblaniaSystemsInterfacedDevice
                    || DeviceClassType == DeviceClass.WordWallAdapterControllerDevice
                    || DeviceClassType == DeviceClass.WordWallAdapterControllerExternalWallStationDevice
                    || DeviceClassType == DeviceClass.RxWWC
                    || DeviceClassType == DeviceClass.RxWWCExternalKeypad;
            }
        }

        /// <summary>
        /// Reads DeviceSpecificPluginPowerSupplies on each call. It assumes the device never
        /// returns null for that collection.
        /// </summary>
        public bool HasDeviceSpecificPluginPowerSupplies { get { return DeviceSpecificPluginPowerSupplies.Count > 0; } }

        public ReadOnlyCollection<ModelInfo> DeviceSpecificPluginPowerSupplies { get { return Device.DeviceSpecificPluginPowerSupplies; } }

        public bool IsDeviceSpecificPluginPowerSupply { get { return Device.IsDeviceSpecificPluginPowerSupply; } }

        /// <summary>
        /// Is false when no power-supply output is assigned.
        /// </summary>
        public bool IsGettingPowerFromDeviceSpecificPluginPowerSupply { get { return PowerSupplyOutputAssignedTo != null && PowerSupplyOutputAssignedTo.PowerSupplyOutput.IsDeviceSpecificPluginPowerSupplyOutput; } }

        /// <summary>
        /// Uses a flag test, (types &amp; flag) == flag. A sensor whose types combine
        /// Partition with other flags still counts. Each sensor connection's sensor list is
        /// scanned until the first match.
        /// </summary>
        public bool IsPartitionSensorAssigned { get { return SensorConnectionModelViewCollection.Any(sensorConnection => sensorConnection.SensorModelViewCollection.Any(sensorModelView => (sensorModelView.SensorInfo.SensorTypes & SensorTypes.Partition) == SensorTypes.Partition)); } }

        /// <summary>
        /// Is false when the device has no link to a communications master device.
        /// </summary>
        public bool IsDeviceAssignedOnStandaloneLink { get { return Device.LinkToCommunicationsMasterDevice != null && Device.LinkToCommunicationsMasterDevice.LinkInfo.LinkType == LinkType.StandaloneLinkForDevices; } }

        /// <summary>
        /// Uses the same flag test as IsPartitionSensorAssigned, but for the contact-closure flag.
        /// </summary>
        public bool IsContactClosureSensorAssigned { get { return SensorConnectionModelViewCollection.Any(sensorConnection => sensorConnection.SensorModelViewCollection.Any(sensorModelView => (sensorModelView.SensorInfo.SensorTypes & SensorTypes.ContactClosureInput) == SensorTypes.ContactClosureInput)); } }

        public bool IsAnyNonSmartNonEmergencyLoadAssigned { get { return Device.IsAnyNonSmartNonEmergencyLoadAssigned; } }

        public bool IsAnyNonSmartEmergencyLoadAssigned { get { return Device.IsAnyNonSmartEmergencyLoadAssigned; } }

        /// <summary>
        /// Stops at the first zone control UI whose association type is LocalAndRemoteZone. Views
        /// other than control-station devices always return false.
        /// </summary>
        public bool DoesDeviceSupportBothLocalAndRemoteZoneControl
        {
            get
            {
                bool doesDeviceSupportBothLocalAndRemoteZoneControl = false;
                ControlStationDeviceModelView controlStationDevice = this as ControlStationDeviceModelView;

                if (controlStationDevice != null)
                {
                    foreach (ZoneControlUIModelView zoneControlUIModelView in controlStationDevice.ZoneControlUIModelViewCollection)
                    {
                        if (zoneControlUIModelView.ZoneControlUIInfo.ZoneControlUISwitchLegControllerAssociationType == ZoneControlUISwitchLegControllerAssociationTypes.LocalAndRemoteZone)
                        {
                            doesDeviceSupportBothLocalAndRemoteZoneControl = true;
                            break;
                        }
                    }
                }

                return doesDeviceSupportBothLocalAndRemoteZoneControl;
            }
        }

        /// <summary>
        /// Unlike most of the setters here, this one raises PropertyChanged on every assignment
        /// without comparing first.
        /// </summary>
        public CcxLinkStatus CcxLinkStatus
        {
            get
            {
                return ccxLinkStatus;
            }

            set
            {
                ccxLinkStatus = value;
                OnPropertyChanged("CcxLinkStatus");
            }
        }
        /// <summary>
        /// Is null when the responsible link node is missing or is not a PegasusLinkNodeModelView.
        /// </summary>
        public PegasusLinkNodeModelView PegasusLinkNode { get { return (LinkNodeResponsibleForLinkAssignment as PegasusLinkNodeModelView); } }

        public FirmwareContent FirmwareContent
        {
            get { return firmwareContent; }
            set
            {
                if (firmwareContent != value)
                {
                    firmwareContent = value;
                    OnPropertyChanged(nameof(FirmwareContent));
                }
            }
        }

        /// <summary>
        /// Compares by reference. Assigning the same list instance raises nothing, and changes made
        /// inside the current list don't reach the UI. Assign a new list to publish new content.
        /// </summary>
        public List<FirmwareContent> ExternalFirmwareContent
        {
            get { return externalFirmwareContent; }
            set
            {
                if (externalFirmwareContent != value)
                {
                    externalFirmwareContent = value;
                    OnPropertyChanged(nameof(ExternalFirmwareContent));
                }
            }
        }

        /// <summary>
        /// The string comparison is by value, so setting an equal string raises no notice.
        /// </summary>
        public string FirmwareHref
        {
            get { return firmwareHref; }
            set
            {
                if (firmwareHref != value)
                {
                    firmwareHref = value;
                    OnPropertyChanged(nameof(FirmwareHref));
                }
            }
        }

        public DeviceFirmwareUpgradeType DeviceFirmwareUpgradeType
        {
            get { return deviceFirmwareUpgradeType; }
            set
            {
                if (deviceFirmwareUpgradeType != value)
                {
                    deviceFirmwareUpgradeType = value;
                    OnPropertyChanged(nameof(DeviceFirmwareUpgradeType));
                }
            }
        }

        public Dictionary<string, DeviceFirmwareUpgradeType> DeviceExternalFirmwareUpgradeType
        {
            get { return deviceExternalFirmwareUpgradeType; }
            set
            {
                if (deviceExternalFirmwareUpgradeType != value)
                {
                    deviceExternalFirmwareUpgradeType = value;
                    OnPropertyChanged(nameof(DeviceExternalFirmwareUpgradeType));
                }
            }
        }

        /// <summary>
        /// The notice is raised only on a real change. IsResponding depends on this value but gets
        /// no notice of its own here.
        /// </summary>
        public DeviceDiagnosticsStatusEnum DeviceDiagnosticsStatus
        {
            get { return deviceDiagnosticsStatus; }
            set
            {
                if (deviceDiagnosticsStatus != value)
                {
                    deviceDiagnosticsStatus = value;
                    OnPropertyChanged("DeviceDiagnosticsStatus");
                }
            }
        }
        /// <summary>
        /// Only the two firmware-status results count as responding. Every other diagnostics
        /// status, including the default, counts as not responding.
        /// </summary>
        public bool IsResponding { get { return DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.FirmwareUpdateRequired || DeviceDiagnosticsStatus == DeviceDiagnosticsStatusEnum.FirmwareUpToDate; } }

        #endregion

        #region Public Properties

        /// <summary>
        /// A hard cast. If DomainObject is not a DomainDeviceBase, an InvalidCastException is
        /// thrown on every member that reads Device.
        /// </summary>
        public DomainDeviceBase Device { get { return (DomainDeviceBase)DomainObject; } }

        /// <summary>
        /// The sensor connections of the device, built on first read over its observable sensor connections; changes are signalled to the subscribed model views.
        /// </summary>
        public SensorConnectionModelViewCollection SensorConnectionModelViewCollection
        {
            get
            {
                if (this.sensorConnectionModelViewCollection == null)
                {
                    this.sensorConnectionModelViewCollection = new SensorConnectionModelViewCollection(this.Device.ObservableSensorConnections, this);
                    this.sensorConnectionModelViewCollection.CollectionChanged += sensorConnectionModelViewCollection_CollectionChanged;
                }
                return this.sensorConnectionModelViewCollection;
            }
        }

        /// <summary>
        /// The buttons of the device, built on first read over its observable buttons.
        /// </summary>
        public KeypadButtonModelViewCollection KeypadButtonModelViewCollection
        {
            get
            {
                if (this.keypadButtonModelViewCollection == null)
                {
                    this.keypadButtonModelViewCollection = new KeypadButtonModelViewCollection(this.Device.ObservableButtons, this);
                }
                return this.keypadButtonModelViewCollection;
            }
        }
        public int PowerAssignmentGroupNumber { get { return Device.PowerAssignmentGroupNumber; } }

        public int OrderOnCommunicationLink { get { return Device.OrderOnCommunicationLink; } }

        /// <summary>
        /// Writes go straight to the domain object, and no notice is raised from this view model.
        /// </summary>
        public string Notes
        {
            get { return Device.Notes; }
            set { Device.Notes = value; }
        }

        public bool SameFeedRequired { get { return Device.SameFeedRequired; } }

        /// <summary>
        /// Builds the color-table collection once, around the device's observable tables. It then
        /// returns the first entry, or null while the collection is empty. Later entries are never
        /// exposed through this property.
        /// </summary>
        public CyanMagentaYellowKeyColorTableModelView CyanMagentaYellowKeyColorTableModelView
        {
            get
            {
                if (cyanMagentaYellowKeyColorTableModelViewCollection == null)
                {
                    cyanMagentaYellowKeyColorTableModelViewCollection = new CyanMagentaYellowKeyColorTableModelViewCollection(Device.ObservableCyanMagentaYellowKeyColorTables, this);
                }
                if (cyanMagentaYellowKeyColorTableModelViewCollection.Count > 0)
                {
                    return cyanMagentaYellowKeyColorTableModelViewCollection[0];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Is true only when ShadeType resolves to Venetian. For non-shades ShadeType is None, so
        /// this is false.
        /// </summary>
        public bool IsVenetianShade { get { return (ShadeType == ShadeType.VenetianBlinds) ? true : false; } }

        /// <summary>
        /// For a shade, the type is taken from the switch leg assigned to the first switch-leg
        /// controller, cast to ShadeSwitchLegModelView. A shade must therefore have at least one
        /// controller with a shade switch leg assigned.
        /// </summary>
        public ShadeType ShadeType { get { return IsShade ? ((ShadeSwitchLegModelView)SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg).ShadeType : ShadeType.NONE; } }

        public Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo ModelInfo { get { return Device.ModelInfo; } }
        public Enum ModelAppearance { get { return (Enum)Device.ModelAppearance; } }

        public ColorInfo ColorInfo
        {
            get { return ((IFinishedGood)Device).ColorInfo; }
            set { ((IFinishedGood)Device).ColorInfo = value; }
        }

        /// <summary>
        /// Builds a new single-item list on every read, so changes made to a returned list never
        /// affect this object.
        /// </summary>
        public IList<IDeviceModel> AsList
        {
            get
            {
                return new List<IDeviceModel>() { this };
            }
        }

        public ControlStationDeviceInfo ControlStationDeviceInfo { get { return Device.ModelInfo.ControlStationDeviceInfo; } }

        public EnclosureDeviceInfo EnclosureDeviceInfo { get { return Device.ModelInfo.EnclosureDeviceInfo; } }

        public CeilingDeviceInfo CeilingDeviceInfo { get { return Device.ModelInfo.CeilingDeviceInfo; } }

        public IEnumerable<Area> ControlAreaCollection { get { return Device.GetRemoteAreas(); } }

        /// <summary>
        /// The checks run in order. Three controller enclosure types and two rack-case enclosure
        /// types take the parent enclosure view's description. A shade then takes the enclosure
        /// device's shade description. Everything else uses the device description.
        /// </summary>
        public string Description
        {
            get
            {
                if (ModelInfo.EnclosureInfo != null && (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.WirelessIrAdapterControllerController || ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.WirelessIrAdapterControllerController_NonPOE || ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.UniversalSwitchController))
                {
                    return (this.ParentModelView as EnclosureModelView).Description;
                }

                if (ModelInfo.EnclosureInfo != null && (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.DimmingRelayRackCaseController || ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.SwitchingRelayRackCaseController))
                {
                    return (this.ParentModelView as EnclosureModelView).Description;
                }

                if (IsShade)
                {
                    return (Device as EnclosureDevice).ShadeDescription;
                }
                else
                {
                    return Device.Description;
                }
            }
        }

        /// <summary>
        /// Converts the thumbnail on every read, so each binding read produces a new image object.
        /// </summary>
        public ImageSource Image { get { return Device.ModelInfo.GetImage(ImageType.ThumbnailImage).ConvertDrawingImageToMediaImage(); } }

        public virtual string ModelNumber
        {
            get
            {
                return Device.ModelInfo.GetFullBelridorModelNumber();
            }
        }

        /// <summary>
        /// For shades under any product type except the checked one, Description is returned here
        /// in place of the finished-good model number.
        /// </summary>
        public string BelridorModelNumber { get { return (IsShade && GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi) ? Description : ((IFinishedGood)Device).BelridorModelNumber; } }

        public ReadOnlyCollection<ModelInfo> CompatibleModelInfos { get { return Device.CompatibleModelInfos; } }

        public ReadOnlyCollection<ModelInfo> CompatibleModelInfosWithObsolete { get { return Device.CompatibleModelInfosWithObsolete; } }

        /// <summary>
        /// Looks up the list price in the currency returned by
        /// DomainUtilityFunctions.GetCurrencyType, on every read.
        /// </summary>
        public double Price { get { return Device.ModelInfo.GetListPrice(DomainUtilityFunctions.GetCurrencyType()); } }

        /// <summary>
        /// Devices with no control-station info are treated as single-gang and not gangable. For
        /// example, an enclosure device reports 1 gang and IsGangable false.
        /// </summary>
        public uint NumberOfGangs { get { return ControlStationDeviceInfo == null ? (uint)1 : ControlStationDeviceInfo.NumberOfGangs; } }

        public bool IsGangable { get { return ControlStationDeviceInfo == null ? false : ControlStationDeviceInfo.IsGangable; } }

        public bool IsSwitch { get { return Device.IsSwitch; } }

        public bool IsFanSpeedController { get { return Device.IsFanSpeedController; } }
        public bool IsSunnataFanControl { get { return Device.IsSunnataFanControl; } }

        public bool IsAssignableOnEthernet
        {
            get
            {
                return EthernetModelView.IsAssignableOnEthernet(this);
            }
        }
        public uint SerialNumber
        {
            get { return Device.SerialNumber; }
            set { Device.SerialNumber = value; }
        }
        /// <summary>
        /// Null and empty input are both stored as string.Empty, so the device never receives null
        /// through this setter.
        /// </summary>
        public string SerialNumberForWiredDimmer
        {
            get { return Device.SerialNumberForWiredDimmer; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Device.SerialNumberForWiredDimmer = string.Empty;
                }
                else
                {
                    Device.SerialNumberForWiredDimmer = value;
                }
            }
        }

        public bool IsSceneSaveEnabled
        {
            get { return Device.IsSceneSaveEnabled; }
            set { Device.IsSceneSaveEnabled = value; }
        }

        public QuickTestStatus QuickTestDeviceStatus
        {
            get { return Device.QuickTestDeviceStatus; }
            set { Device.QuickTestDeviceStatus = value; }
        }

        public QuickTestInputStringType InputReceived
        {
            get { return Device.InputReceived; }
            set { Device.InputReceived = value; }
        }

        /// <summary>
        /// The private setter writes through the device's SetPropertyInternal under the same
        /// property name, not through a public setter.
        /// </summary>
        public SerialNumberState SerialNumberState
        {
            get { return Device.SerialNumberState; }
            private set
            {
                ((BindableBase)Device).SetPropertyInternal(nameof(SerialNumberState), value);

            }
        }

        /// <summary>
        /// Call this with the IsActivated value read before the serial-number state changed. The
        /// activation status reset goes through RunOnUIThread. The count and dictionary updates run
        /// only when activation actually flipped and a controlling-processor link node exists.
        /// </summary>
        private void CleanUpModelViewsAfterSerialNumberStateChange(bool oldIsActivatedValue)
        {
            RunOnUIThread(() =>
            {
                DeviceActivationStatus = ActivationStatus.None;
            });

            bool newIsActivatedValue = IsActivated;
            if (oldIsActivatedValue != newIsActivatedValue && LinkNodeOnControllingProcessor != null)
            {
                UpdateNumberOfActivatedDevices(oldIsActivatedValue, newIsActivatedValue);

                // Only this device's own non-owner link nodes are visited, and only those assigned
                // to a link that has a processor view.
                foreach (LinkNodeModelView linkNodeModelView in LinkNodeModelViewCollection.Where(l => l.DeviceModelView == this))
                {
                    if (!linkNodeModelView.LinkNodeInfo.IsLinkOwner)
                    {
                        if (linkNodeModelView.LinkAssignedTo != null)
                        {

                            if (linkNodeModelView.LinkAssignedTo.ProcessorModelView != null)
                            {

                                // The delta is applied to the controlling processor's link, not
                                // the node's own link. If the device was activated and is now not,
                                // the delta is -1; if it was not and now is, the delta is +1. The
                                // progress is always reset to NotStarted.
                                if (oldIsActivatedValue)
                                {

                                    LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateActivatedDeviceDictionaryOnActivationProgress(linkNodeModelView, -1, (int)ActivationProgress.NotStarted);

                                }
                                else if (newIsActivatedValue)
                                {

                                    LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateActivatedDeviceDictionaryOnActivationProgress(linkNodeModelView, 1, (int)ActivationProgress.NotStarted);
                                }
                            }
                        }
                    }
                }

            }
            // The areas are notified whether or not activation flipped. Shade-group notices go out
            // only for the three enclosure device types checked below.
            AreaModelView.NotifyParentAreasForActivatedZonesChange();
            if (EnclosureDeviceInfo != null && (EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ElectronicRadioWall || EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QuantumSensor || EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.BallastAlarmAdapter))
            {
                AreaModelView.NotifyParentAreasForActivatedShadeGroupChange();
            }
        }

        #region IActivatableObjectModelView Members

        /// <summary>
        /// The setter writes the device value first and then raises the notice. The notice is
        /// raised even if the value is unchanged.
        /// </summary>
        public bool ShouldDeviceRespondToActivationOrDeactivation { get { return Device.ShouldDeviceRespondToActivationOrDeactivation; } set { Device.ShouldDeviceRespondToActivationOrDeactivation = value; RaisePropertyChangedEvent(nameof(ShouldDeviceRespondToActivationOrDeactivation)); } }

        #endregion


        /// <summary>
        /// A pass-through to the device. No change notice is raised from this view model.
        /// </summary>
        public byte HardwareRevision
        {
            get
            {
                return Device.HardwareRevision;
            }
            set
            {
                Device.HardwareRevision = value;
            }
        }
        #endregion
    }
}
