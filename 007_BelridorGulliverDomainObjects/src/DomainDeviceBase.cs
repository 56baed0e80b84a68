/*
 * Defines the abstract base for every device placed in a project, covering its fields,
 * business-rule registration, construction and many device-kind checks. The static constructor
 * registers validation rules once per type. The main constructor stores the model info, builds
 * child objects from it, registers the device, applies preference defaults and assigns a fresh
 * Guid. Child collections and single-child controllers are built on first read, fetched once and
 * then cached in their fields. Communication master and controlling processor are found by
 * repeatedly calling CalculateCommunicationsMasterDevice. Most kind checks delegate to ModelInfo;
 * some guard against a null ModelInfo and others assume it is set.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.NetworkFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using static Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    public abstract partial class DomainDeviceBase : AssignableObjectBase, IAssociationObject<DomainDeviceBase, PowerSupplyOutput>, IComponentParent, IGloballyUniquelyIdentifiable, IBleapActivatableObject, IActivatableObject, IBelridorCloudSyncable, IMyProjectSyncable, ILinkAssignable, IDomainObject, INotifyPropertyChanged, INotifyPropertyChanging, IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>, IRemoteAreaControllable, IQuotableProduct, IConfigurableProduct
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        private CloudSyncableObjectDetails cloudSyncableObjectDetails;
        /// <summary>
        /// These are public constants, so their values are compiled into any code that references
        /// them; changing one means rebuilding the callers.
        /// </summary>
        public const int RadioRaTelnetPortUserLimitPerDevice = 11;
        public const int MaximumAreaMonitoredByNWK = 10;
        public const int MaximumPowerLimit = 9999;
        internal const int FanCoilUnitPowerDrawFromLink = 5;
        internal LinkNodeList childLinkNodes;
        internal SensorConnectionList childSensorConnections;
        internal SwitchLegControllerList childSwitchLegControllers;
        internal ZoneControlUIList childZoneControlUIs;
        protected ModelInfo modelInfo;
        private ButtonGroupList childButtonGroups;
        private KeypadButtonList childButtons;
        private LedList childLeds;
        protected bool modelIsLocked;
        /// <summary>
        /// Reusable buffer behind AncestorSortOrderList. Each read clears and refills this same
        /// list, so a caller holding an earlier result sees it overwritten by the next read.
        /// </summary>
        private List<int> ancestorSortOrderList;
        private ButtonMappingInfo buttonMappingInfo;
        protected uint programmingId;
        protected byte rfDeviceSlot;
        protected uint serialNumber;
        private string serialNumberForWiredDimmer;
        protected SerialNumberState serialNumberState;
        protected byte hardwareRevision;
        private KeypadControllerSingleChild keypadControllerSingleChild;
        private RemoteSwitchLegControllerSingleChild remoteSwitchLegControllerSingleChild;
        private LedControllerSingleChild ledControllerSingleChild;
        private RFControllerSingleChild rfControllerSingleChild;
        private SceneControllerSingleChild sceneControllerSingleChild;
        private IntegrationPortControllerList childIntegrationPortControllers;
        private IntegrationPortList childIntegrationPorts;
        private ShortFormPropertyAddressMapList childShortFormPropertyAddressMaps;
        private TelnetPortList childTelnetPorts;
        /// <summary>
        /// Null means not yet computed. CanBeManuallyProgrammed fills it on first read and returns
        /// the stored value afterwards.
        /// </summary>
        private bool? canBeManuallyProgrammed;
        protected bool isManuallyProgrammed;
        protected bool isSceneSaveEnabled;
        public const uint InvalidSerialNumberValue = 0u;
        private AssociationList<TimeclockAssignableObjectAssociation, ProjectDomainObjectBase> timeclockAssignableObjectAssociations;
        private CyanMagentaYellowKeyColorTableList childCyanMagentaYellowKeyColorTables;
        private DeviceSensorAssociationList childDeviceSensorAssociations;
        private List<SingleSwitchlegLoadInterfaceCalculationResult> singleSWLCLoadInterfaceResults;
        private Dictionary<ushort, List<MultiSwitchlegLoadInterfaceCalculationResult>> multiSWLCLoadInterfaceResult;
        /// <summary>
        /// Stays null until LazyLoadedPowerSupplyOutputAssignedTo is first assigned. After that the
        /// same holder object is kept and only its Value changes.
        /// </summary>
        protected ReferenceLazyLoad<uint, ObjectType, PowerSupplyOutput> powerSupplyOutputAssignedTo;
        private PowerSupplyOutputList childPowerSupplyOutputs;
        private PowerSupplyLinkAssociationList childPowerSupplyLinkAssociations;
        /// <summary>
        /// Static field initializers run before the static constructor body, so this limit is
        /// already 255 when the Notes rule below is registered with it.
        /// </summary>
        private static uint NotesMaxLength = 255u;
        private AvailableOptionList childAvailableOptions;
        private List<ModelInfo> deviceSpecificPluginPowerSupplies;
        protected int orderOnCommunicationLink;
        private int powerAssignmentGroupNumber;
        private DomainDeviceBaseRuntimeDomainObject runtimeDevice;
        protected int backlightLevel;
        protected QuickTestStatus quickTestDeviceStatus;
        protected QuickTestInputStringType inputReceived;
        protected bool isEmergencyController;
        protected Guid guid;
        private MyProjectItemsToDomainObjectMap myProjectItemsToDomainObjectMap;
        private ProductConfigurationInformationSingleChild<DomainDeviceBase> configurationInformationSingleChild;
        private RemoteAreaAssociationList childRemoteAreaAssociationList;
        protected string notes = string.Empty;
        /// <summary>
        /// Defaults to true, so a new device responds unless the flag is later cleared through its
        /// property.
        /// </summary>
        private bool shouldDeviceRespondToActivationOrDeactivation = true;

        /// <summary>
        /// A static event is shared by all devices. A handler added here stays referenced, and
        /// receives events for every instance, until it is removed.
        /// </summary>
        public static event EventHandler<AssignedInterfaceChangedEventArgs> OnAssignedInterfaceChanged;

        /// <summary>
        /// Runs once, before the type is first used. Each Create call registers a rule keyed by a
        /// target type and either a command type or a property name, with the message key to
        /// report. Several rules target other device types (Processor, ControlStationDevice,
        /// EnclosureDevice), so they become active as soon as this base type is initialized.
        /// </summary>
        static DomainDeviceBase()
        {
            DuplicateTelnetPortUserNamesInDevice.Create(typeof(DomainDeviceBase), typeof(AddNewTelnetPortCommand), I18NStringKey.DuplicateTelnetPortUserNames);
            TelnetPortUserLimitPerMainRepeaterRule.Create(typeof(Processor), typeof(AddNewTelnetPortCommand), I18NStringKey.TelnetPortUserLimitExceeded);
            // Two separate uniqueness rules watch "SerialNumber" (this one and the sensor rule
            // further down), each reporting its own message key.
            SerialNumberUniqueForDevicesRule.Create(typeof(DomainDeviceBase), "SerialNumber", I18NStringKey.SerialNumberMustBeUnique);
            SerialNumberForWiredDimmerUniqueForDevicesOnSameLinkRule.Create(typeof(DomainDeviceBase), "SerialNumberForWiredDimmer", I18NStringKey.SerialNumberMustBeUnique);
            WirelessSensorCanBeAssignedToDevice.Create(typeof(AssignSensorToDeviceCommand), typeof(ControlStationDevice), I18NStringKey.WirelessSensorCannotBeAssigned);
            // The property name is passed as a string, so renaming Notes without updating this
            // argument detaches the length rule.
            StringValidationRules.Create(typeof(DomainDeviceBase), "Notes", I18NStringKey.NotesTooLong, NotesMaxLength);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(AssignPowerSupplyDeviceAndReArrange), typeof(EnclosureDevice), I18NStringKey.ShadeGroupIncompatibleLink);
            SingleRoomLinkRestrictionsRule.Create(typeof(AssignPowerSupplyDeviceAndReArrange), typeof(EnclosureDevice), I18NStringKey.SingleRoomLinkRestriction);
            PowerSupplyLinkRestrictionsRule.Create(typeof(AssignPowerSupplyDeviceAndReArrange), typeof(EnclosureDevice), I18NStringKey.PowerSupplyLinkRestriction);
            SerialNumberUniqueForSensorsRule.Create(typeof(DomainDeviceBase), "SerialNumber", I18NStringKey.SensorSerialNumberMustBeUnique);
            // The same area-association rule is registered twice, once per device type, because
            // each registration names a single target type.
            CanAssociateDeviceToArea.Create(typeof(AddNewRemoteAreaDomainObjectAssociationCommand), typeof(ControlStationDevice), I18NStringKey.CannotAssociateDeviceToArea);
            CanAssociateDeviceToArea.Create(typeof(AddNewRemoteAreaDomainObjectAssociationCommand), typeof(EnclosureDevice), I18NStringKey.CannotAssociateDeviceToArea);
            MaxDeviceLimitOnEnergiTriPakRFLinkRule.Create(typeof(ChangeModelInfoForDeviceCommand), typeof(Processor), I18NStringKey.MaxDevicesOnEnergiTriPakRFLink);
            EmergencyDeviceRule.Create(typeof(DomainDeviceBase), "IsEmergencyController", I18NStringKey.EmergencyDeviceNotAllowed);
            LUTELICompatibleDeviceRule.Create(typeof(DomainDeviceBase), "IsEmergencyController", I18NStringKey.EmergencyDeviceNotAllowed);
        }

        /// <summary>
        /// Leaves every field at its initializer or default. No descendants are created, nothing is
        /// registered with GuidManager and guid stays Guid.Empty.
        /// </summary>
        protected DomainDeviceBase()
        {
        }

        /// <summary>
        /// The order of steps matters. modelInfo is stored before CreateDescendants receives it.
        /// GuidManager.HandleDeviceAdd runs before guid is assigned, so it sees Guid.Empty in that
        /// field. isEmergencyController is set after InitializeDefaultValuesFromPreference, so its
        /// final value always comes from IsAlwaysEmergency.
        /// </summary>
        protected DomainDeviceBase(ObjectType objectType, string name, ProjectDomainObjectBase parent, ModelInfo modelInfo) : base(objectType, name, parent)
        {
            this.modelInfo = modelInfo;
            CreateDescendants(this.modelInfo, false, null);
            GuidManager.Instance.HandleDeviceAdd(this);
            InitializeDefaultValuesFromPreference();
            isEmergencyController = IsAlwaysEmergency();
            guid = GuidGenerator.NewGuid();
        }

        internal abstract LinkNodeList ChildLinkNodes { get; }

        internal abstract SwitchLegControllerList ChildSwitchLegControllers { get; }

        internal abstract ZoneControlUIList ChildZoneControlUIs { get; }

        public abstract uint NumberOfComponents { get; }

        internal abstract SensorConnectionList ChildSensorConnections { get; }

        /// <summary>
        /// Getter returns null when nothing was ever assigned. The first set wraps the value in a
        /// new lazy holder; later sets write into the existing holder instead of replacing it.
        /// </summary>
        private PowerSupplyOutput LazyLoadedPowerSupplyOutputAssignedTo
        {
            get
            {
                if (powerSupplyOutputAssignedTo != null)
                {
                    return powerSupplyOutputAssignedTo.Value;
                }
                return null;
            }
            set
            {
                if (powerSupplyOutputAssignedTo != null)
                {
                    powerSupplyOutputAssignedTo.Value = value;
                    return;
                }
                powerSupplyOutputAssignedTo = new ReferenceLazyLoad<uint, ObjectType, PowerSupplyOutput>(value);
            }
        }

        /// <summary>
        /// True when either of the two keypad-family checks it combines holds.
        /// </summary>
        public bool IsSunnataOrViertiKeypads
        {
            get { return IsViertiKeypad || IsRFDartKeypad; }
        }

        /// <summary>
        /// True as soon as the remote-area association list has at least one entry.
        /// </summary>
        public bool HasRemoteAreaAssociation
        {
            get { return ChildRemoteAreaAssociationList.Any(); }
        }

        public bool IsAutoAddedWithLoad
        {
            get
            {
                if (IsProcessor || IsAutoGeneratedBallast)
                {
                    return false;
                }
                if (IsStairwellFixtureDevice || IsShadeEnclosureDevice() || ModelInfo.IsReceptacleLoadDevice)
                {
                    return true;
                }
                return GetAssignedZonables().Any(zonable => zonable.GetAssociatedFixtures().Any(f => f.FixtureControllerModelInfo != null));
            }
        }

        public bool IsIntegratedControllerDevice
        {
            get
            {
                return GetAssignedZonables().Any(zonable => zonable.GetAssociatedFixtures().Any(f => f.FixtureControllerModelInfo != null));
            }
        }

        public bool IsDMXOutputDevice
        {
            get { return ModelInfo.IsDMXOutputDevice(); }
        }

        internal bool IsAutoGeneratedBallast
        {
            get
            {
                if (ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.AutoGeneratedBallast)
                {
                    return GetSwitchLegControllers().All(swlc => swlc.AssignedSwitchLeg != null);
                }
                return false;
            }
        }

        public bool IsMultilineEngravingSupported
        {
            get { return IsPalladiomKeypad || IsGrafikTHybridKeypad || IsAlisseKeypad || IsRFDartKeypad || IsViertiKeypad; }
        }

        public bool IsProgrammableDevice
        {
            get { return DomainObjectUtilities.IsDeviceProgrammable(this); }
        }

        public bool CanAssignOnPoE
        {
            get { return ModelInfo.IsPowerOverEthernetSupported(); }
        }

        /// <summary>
        /// Accepts any class that DeviceClassType.IsThirdermostat-style check IsThermostat()
        /// reports, plus TemperatureControlUnit explicitly.
        /// </summary>
        public bool IsThermostat
        {
            get { return DeviceClassType.IsThermostat() || DeviceClassType == DeviceClass.TemperatureControlUnit; }
        }

        public virtual bool SameFeedRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Unlike the controller setters below, this setter always raises the change and marks the
        /// object dirty, even when the value is unchanged.
        /// </summary>
        public bool ShouldDeviceRespondToActivationOrDeactivation
        {
            get { return shouldDeviceRespondToActivationOrDeactivation; }
            set
            {
                shouldDeviceRespondToActivationOrDeactivation = value;
                RaisePropertyChangeAndMarkDirty("ShouldDeviceRespondToActivationOrDeactivation");
            }
        }

        /// <summary>
        /// Base value is 255; the property is virtual so a derived device type can report a
        /// different one.
        /// </summary>
        internal virtual byte InvalidLinkNumber
        {
            get { return 255; }
        }

        /// <summary>
        /// Created on first read and cached, so the same runtime wrapper serves this device for its
        /// whole life.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeDevice == null)
                {
                    runtimeDevice = new DomainDeviceBaseRuntimeDomainObject(this);
                }
                return runtimeDevice;
            }
        }

        /// <summary>
        /// Associations without a sensor are ignored. With none left the result is 1; otherwise it
        /// is the highest SensorSortOrder plus one. For example, orders 2 and 5 give 6, and the gap
        /// at 3 and 4 is not reused.
        /// </summary>
        public virtual int NextSensorSortOrder
        {
            get
            {
                var associatedSensors = ChildDeviceSensorAssociations.Where(deviceSensorAssociation => deviceSensorAssociation.AssociatedSensor != null);
                if (associatedSensors.Count() == 0)
                {
                    return 1;
                }
                return associatedSensors.Select(deviceSensorAssociation => deviceSensorAssociation.SensorSortOrder).Max() + 1;
            }
        }

        public virtual bool IsCustomQSKeypad
        {
            get { return false; }
        }

        public virtual bool IsCustomDevice
        {
            get { return false; }
        }

        /// <summary>
        /// Built on first read with a localized name and filled by Fetch. The cached instance is
        /// returned afterwards, so Fetch runs only once per device.
        /// </summary>
        private KeypadControllerSingleChild KeypadControllerSingleChild
        {
            get
            {
                if (keypadControllerSingleChild == null)
                {
                    keypadControllerSingleChild = new KeypadControllerSingleChild(this, DomainObjectBase.stringManager.GetString(I18NStringKey.KeypadControllerName, (CultureInfo)null));
                    keypadControllerSingleChild.Fetch();
                }
                return keypadControllerSingleChild;
            }
        }

        /// <summary>
        /// The setter compares with the current value and only calls Set and raises the change when
        /// they differ. Assigning the same controller again does not mark the device dirty.
        /// </summary>
        public KeypadController KeypadController
        {
            get { return KeypadControllerSingleChild.Value; }
            internal set
            {
                if (KeypadControllerSingleChild.Value != value)
                {
                    KeypadControllerSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("KeypadController");
                }
            }
        }

        private RemoteSwitchLegControllerSingleChild RemoteSwitchLegControllerSingleChild
        {
            get
            {
                if (remoteSwitchLegControllerSingleChild == null)
                {
                    remoteSwitchLegControllerSingleChild = new RemoteSwitchLegControllerSingleChild(this, DomainObjectBase.stringManager.GetString(I18NStringKey.RemoteSwitchLegControllerName, (CultureInfo)null));
                    remoteSwitchLegControllerSingleChild.Fetch();
                }
                return remoteSwitchLegControllerSingleChild;
            }
        }

        /// <summary>
        /// Exposed read-only; changes go through the single-child holder rather than a setter on
        /// this property.
        /// </summary>
        public RemoteSwitchLegController RemoteSwitchLegController
        {
            get { return RemoteSwitchLegControllerSingleChild.Value; }
        }

        private LedControllerSingleChild LedControllerSingleChild
        {
            get
            {
                if (ledControllerSingleChild == null)
                {
                    ledControllerSingleChild = new LedControllerSingleChild(this, DomainObjectBase.stringManager.GetString(I18NStringKey.LedControllerName, (CultureInfo)null));
                    ledControllerSingleChild.Fetch();
                }
                return ledControllerSingleChild;
            }
        }

        public LedController LedController
        {
            get { return LedControllerSingleChild.Value; }
            internal set
            {
                if (LedControllerSingleChild.Value != value)
                {
                    LedControllerSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("LedController");
                }
            }
        }

        private RFControllerSingleChild RFControllerSingleChild
        {
            get
            {
                if (rfControllerSingleChild == null)
                {
                    rfControllerSingleChild = new RFControllerSingleChild(this, DomainObjectBase.stringManager.GetString(I18NStringKey.LedControllerName, (CultureInfo)null));
                    rfControllerSingleChild.Fetch();
                }
                return rfControllerSingleChild;
            }
        }

        public RFController RFController
        {
            get { return RFControllerSingleChild.Value; }
            internal set
            {
                if (RFControllerSingleChild.Value != value)
                {
                    RFControllerSingleChild.Set(value);
                    RaisePropertyChangeAndMarkDirty("RFController");
                }
            }
        }

        /// <summary>
        /// True exactly when an RF controller child exists.
        /// </summary>
        public bool SupportsRFChanneling
        {
            get { return RFController != null; }
        }

        /// <summary>
        /// Same lazy pattern as the other child lists: constructed with its property name, fetched
        /// once on first access, then cached.
        /// </summary>
        internal ButtonGroupList ChildButtonGroups
        {
            get
            {
                if (childButtonGroups == null)
                {
                    childButtonGroups = new ButtonGroupList(this, "ChildButtonGroups");
                    childButtonGroups.Fetch();
                }
                return childButtonGroups;
            }
        }

        /// <summary>
        /// Builds a sort key from the root downwards. It starts with the device's own SortOrder and
        /// walks up through BelridorParent, inserting each ancestor's SortOrder at the front. For an
        /// Enclosure or ControlStation ancestor it also inserts that ancestor's ObjectType as an
        /// int in front of its sort order. The walk stops at the root Area, which is not included.
        /// For example, device 3 in enclosure 2 in area 1 gives [1, (int)Enclosure, 2, 3]. The
        /// parent chain must reach a root Area, because each parent is dereferenced without a null
        /// check.
        /// </summary>
        public List<int> AncestorSortOrderList
        {
            get
            {
                if (ancestorSortOrderList == null)
                {
                    ancestorSortOrderList = new List<int>();
                }
                ancestorSortOrderList.Clear();
                ancestorSortOrderList.Add(SortOrder);
                for (DomainObjectBase ancestor = BelridorParent; ancestor.ObjectType != ObjectType.Area || !(ancestor as Area).IsRoot; ancestor = ancestor.BelridorParent)
                {
                    ancestorSortOrderList.Insert(0, ancestor.SortOrder);
                    if (ancestor is Enclosure || ancestor is ControlStation)
                    {
                        ancestorSortOrderList.Insert(0, (int)ancestor.ObjectType);
                    }
                }
                return ancestorSortOrderList;
            }
        }

        internal KeypadButtonList ChildButtons
        {
            get
            {
                if (childButtons == null)
                {
                    childButtons = new KeypadButtonList(this, "ChildButtons");
                    childButtons.Fetch();
                }
                return childButtons;
            }
        }

        /// <summary>
        /// Only these three wired dimmer classes count; every other class returns false.
        /// </summary>
        public bool IsWiredDimmer
        {
            get
            {
                switch (DeviceClassType)
                {
                    case DeviceClass.WiredPhaseAdaptiveDimmer:
                    case DeviceClass.WiredNeutralDimmer:
                    case DeviceClass.WiredElvDimmer:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public bool IsShadePowerSupplyOrSupplyingPowerToShade
        {
            get { return IsQSShadePowerSupply || IsSupplyingPowerToShade; }
        }

        /// <summary>
        /// True when any power supply output has an assigned power-drawing device that is a shade
        /// enclosure device.
        /// </summary>
        public bool IsSupplyingPowerToShade
        {
            get
            {
                return ObservablePowerSupplyOutputs.Any(pso => pso.ObservableAssignedPowerDrawnDevices.Any(d => d.IsShadeEnclosureDevice()));
            }
        }

        public bool IsSwitch
        {
            get { return ModelInfo.IsSwitch(); }
        }

        public bool IsFanSpeedController
        {
            get { return ModelInfo.IsFanController(); }
        }

        public bool IsSunnataFanControl
        {
            get { return ModelInfo.IsSunnataFanControl(); }
        }

        public bool IsStairwellFixtureDevice
        {
            get
            {
                return ModelInfo.ControlStationDeviceInfo != null && ModelInfo.ControlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.StairwellFixture;
            }
        }

        public bool IsMyRoomExclusiveDevice
        {
            get { return ModelInfo.IsMyRoomExclusiveDevice(); }
        }

        internal LedList ChildLeds
        {
            get
            {
                if (childLeds == null)
                {
                    childLeds = new LedList(this, "ChildLeds");
                    childLeds.Fetch();
                }
                return childLeds;
            }
        }

        internal IntegrationPortList ChildIntegrationPorts
        {
            get
            {
                if (childIntegrationPorts == null)
                {
                    childIntegrationPorts = new IntegrationPortList(this, "ChildIntegrationPorts");
                    childIntegrationPorts.Fetch();
                }
                return childIntegrationPorts;
            }
        }

        private ShortFormPropertyAddressMapList ChildShortFormPropertyAddressMaps
        {
            get
            {
                if (childShortFormPropertyAddressMaps == null)
                {
                    childShortFormPropertyAddressMaps = new ShortFormPropertyAddressMapList(this, "ShortFormPropertyAddressMaps");
                    childShortFormPropertyAddressMaps.Fetch();
                }
                return childShortFormPropertyAddressMaps;
            }
        }

        private TelnetPortList ChildTelnetPorts
        {
            get
            {
                if (childTelnetPorts == null)
                {
                    childTelnetPorts = new TelnetPortList(this, "ChildTelnetPorts");
                    childTelnetPorts.Fetch();
                }
                return childTelnetPorts;
            }
        }

        private CyanMagentaYellowKeyColorTableList ChildCyanMagentaYellowKeyColorTables
        {
            get
            {
                if (childCyanMagentaYellowKeyColorTables == null)
                {
                    childCyanMagentaYellowKeyColorTables = new CyanMagentaYellowKeyColorTableList(this, "ChildCyanMagentaYellowKeyColorTables");
                    childCyanMagentaYellowKeyColorTables.Fetch();
                }
                return childCyanMagentaYellowKeyColorTables;
            }
        }

        public BelridorObservableReadOnlyCollection<CyanMagentaYellowKeyColorTable> ObservableCyanMagentaYellowKeyColorTables
        {
            get { return ChildCyanMagentaYellowKeyColorTables.GetObservableContents(); }
        }

        /// <summary>
        /// A device needs a computed master in two cases: its parent enclosure is a communications
        /// slave enclosure, or its model is a dimmer, shade, power-panel or switching module. Any
        /// other device is its own master. This property reads ModelInfo.EnclosureDeviceInfo
        /// directly, so ModelInfo must be set.
        /// </summary>
        public DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                bool isInSlaveEnclosure = false;
                Enclosure parentEnclosure = BelridorParent as Enclosure;
                if (parentEnclosure != null && parentEnclosure.ModelInfo.EnclosureInfo != null && parentEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.CommunicationsSlaveEnclosure)
                {
                    isInSlaveEnclosure = true;
                }
                if ((ModelInfo.EnclosureDeviceInfo != null
                    && (ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.DimmerModule
                        || ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ShadeModule
                        || ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerPanelModule
                        || ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.SwitchingModule))
                    || isInSlaveEnclosure)
                {
                    return CalculateCommunicationsMasterDevice();
                }
                return this;
            }
        }

        internal DeviceSensorAssociationList ChildDeviceSensorAssociations
        {
            get
            {
                if (childDeviceSensorAssociations == null)
                {
                    childDeviceSensorAssociations = new DeviceSensorAssociationList(this, "ChildDeviceSensorAssociationsList");
                    childDeviceSensorAssociations.Fetch();
                }
                return childDeviceSensorAssociations;
            }
        }

        /// <summary>
        /// Unlike CommunicationsMasterDevice, this always starts from
        /// CalculateCommunicationsMasterDevice and keeps climbing to each master's master until it
        /// reaches a processor. The result is null if the chain ends before a processor is found.
        /// </summary>
        public Processor ControllingProcessor
        {
            get
            {
                DomainDeviceBase masterDevice = CalculateCommunicationsMasterDevice();
                while (masterDevice != null && !masterDevice.IsProcessor)
                {
                    masterDevice = masterDevice.CalculateCommunicationsMasterDevice();
                }
                return (Processor)masterDevice;
            }
        }

        /// <summary>
        /// Control-station info takes precedence over enclosure-device info. When ModelInfo is
        /// null, or neither info is present, the value falls back to false. Once stored, later
        /// reads return it without consulting ModelInfo again.
        /// </summary>
        public bool CanBeManuallyProgrammed
        {
            get
            {
                if (!canBeManuallyProgrammed.HasValue)
                {
                    if (ModelInfo != null)
                    {
                        if (ModelInfo.ControlStationDeviceInfo != null)
                        {
                            canBeManuallyProgrammed = ModelInfo.ControlStationDeviceInfo.CanBeManuallyProgrammed;
                        }
                        else if (ModelInfo.EnclosureDeviceInfo != null)
                        {
                            canBeManuallyProgrammed = ModelInfo.EnclosureDeviceInfo.CanBeManuallyProgrammed;
                        }
                    }
                    if (!canBeManuallyProgrammed.HasValue)
                    {
                        canBeManuallyProgrammed = false;
                    }
                }
                return canBeManuallyProgrammed.Value;
            }
        }

        public bool IsManuallyProgrammed
        {
            get { return isManuallyProgrammed; }
            // SetProperty is given the property name as a string, so that name must match this
            // property exactly.
            set { SetProperty("IsManuallyProgrammed", value); }
        }

        public bool IsSceneSaveEnabled
        {
            get { return isSceneSaveEnabled; }
            set { SetProperty("IsSceneSaveEnabled", value); }
        }

        /// <summary>
        /// A device is a processor only because its model carries ProcessorInfo. The check is
        /// null-safe, so a missing ModelInfo gives false.
        /// </summary>
        public bool IsProcessor
        {
            get { return ModelInfo != null && ModelInfo.ProcessorInfo != null; }
        }

        /// <summary>
        /// Narrows IsProcessor by excluding models for which IsETPHub holds.
        /// </summary>
        public bool IsAssignableProcessor
        {
            get { return IsProcessor && !ModelInfo.IsETPHub(); }
        }

        public bool IsCircuitSelector
        {
            get { return ModelInfo.EnclosureDeviceInfo != null && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CircuitSelector; }
        }

        /// <summary>
        /// Null-safe at every step; only enclosure-device models whose type passes
        /// IsThirdPartyDevice count.
        /// </summary>
        public bool IsThirdPartyDevice
        {
            get { return ModelInfo != null && ModelInfo.EnclosureDeviceInfo != null && ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType.IsThirdPartyDevice(); }
        }

        /// <summary>
        /// Like the following keypad checks, this returns false when ModelInfo is null. IsSwitch,
        /// IsFanSpeedController and the other plain wrappers above dereference ModelInfo without
        /// that guard.
        /// </summary>
        public bool IsPalladiomKeypad
        {
            get { return ModelInfo != null && ModelInfo.IsPalladiomKeypad(); }
        }

        public bool IsAlisseKeypad
        {
            get { return ModelInfo != null && ModelInfo.IsAlisseKeypad(); }
        }

        public bool IsAvienaKeypad
        {
            get { return ModelInfo != null && ModelInfo.IsAvienaKeypad(); }
        }

        public bool IsHybridKeypad
        {
            get { return ModelInfo != null && ModelInfo.IsHybridKeypad(); }
        }

        public bool IsRFDartKeypad
        {
            get { return ModelInfo != null && ModelInfo.IsRFDartKeypad(); }
        }

        public bool IsViertiKeypad
        {
            get { return ModelInfo != null && ModelInfo.IsViertiKeypad(); }
        }
    }
}
