/*
 * Wraps a ThirdPartyDevice domain object for the WPF views. Most settings pass straight through to
 * the device, and the class adds derived state that the UI binds to. InitializeMyself hooks up the
 * HVAC-properties model view and the referenced command set, assigns the first command set of the
 * nearest processor system or domain when none is set, and caches the assignable and
 * details-hidden flags. Domain and command-set change events keep those flags current, and the
 * CommunicationMode setter adjusts the area's link counts around the change. The list properties
 * merge catalogue manufacturers, models and modes with the device's current values, and static
 * helpers classify any DeviceModelViewBase for thermostat assignment.
 */
using System;
using System.Net;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Linq;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using System.Collections;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// All reads and writes go through the ThirdPartyDevice cast of DomainObject, so an instance is
    /// only usable over that domain type. Its parent model view is an EnclosureModelView.
    /// </summary>
    public class ThirdPartyDeviceModelView : EnclosureDeviceModelView,
        IParentModelViewType<EnclosureModelView, Belridor.Gulliver.DomainObjects.Enclosure>
    {
        #region Members
        /// <summary>
        /// Built on the first read of AssignedIntegrationCommandArguments and reused after that, so
        /// the wrapper over the device's observable argument list is created once.
        /// </summary>
        private IntegrationCommandArgumentModelViewCollection assignedIntegrationCommandArguments;
        /// <summary>
        /// Cached result of GetAssignableStatus. InitializeMyself sets it without notification;
        /// later updates go through the private setter, which notifies only on a real change.
        /// </summary>
        private bool isAssignableThirdPartyDevice;
        #endregion

        #region Properties

        public bool DoesSupportHalfDegreeCelsius
        {
            get { return this.ThirdPartyDevice.DoesSupportHalfDegreeCelsius; }
        }

        public bool DoesSupportDrift
        {
            get
            {
                return ThirdPartyDevice.DoesSupportDrift;
            }
        }

        public HVACZoneModelView FirstAssignedZone
        {
            get
            {
                // Only the first switch-leg controller is consulted. The result is null when there
                // are no controllers or when the first one's zone is not an HVACZoneModelView.
                if (SwitchLegControllerModelViewCollection.Count > 0)
                    return SwitchLegControllerModelViewCollection[0].AssociatedZone as HVACZoneModelView;
                return null;
            }
        }

        public bool IsGenericModel
        {
            get
            {
                return this.ThirdPartyDevice.IsGenericModel;
            }
        }

        public bool DoesNotRequireServerSettingsModel
        {
            get
            {
                return this.ThirdPartyDevice.DoesNotRequireServerSettings;
            }
        }

        public IPAddress IPAddress
        {
            get
            {
                return this.ThirdPartyDevice.IPAddress;
            }
            set
            {
                this.ThirdPartyDevice.IPAddress = value;
            }
        }

        public IntegrationCommandSetModelView RefCommandSet
        {
            get
            {
                // Null when the device references no command set; otherwise the model view is
                // resolved through ModelViewCache.
                return this.ThirdPartyDevice.RefCommandSet != null? ModelViewCache.GetModelView<IntegrationCommandSetModelView>( this.ThirdPartyDevice.RefCommandSet):null;
            }
        }

        public Door GetAssignedDoor()
        {
            return this.ThirdPartyDevice.GetAssignedDoor();
        }

        internal ThirdPartyDevice ThirdPartyDevice
        {
            get
            {
                // A direct cast, so a DomainObject of any other type throws InvalidCastException
                // on first access.
                return (ThirdPartyDevice)this.DomainObject;
            }
        }

        public string ThirdPartyLogin
        {
            get
            {
                return this.ThirdPartyDevice.ThirdPartyLogin;
            }
            set
            {
                this.ThirdPartyDevice.ThirdPartyLogin = value;
            }
        }

        public string ThirdPartyPassword
        {
            get
            {
                return this.ThirdPartyDevice.ThirdPartyPassword;
            }
            set
            {
                this.ThirdPartyDevice.ThirdPartyPassword = value;
            }
        }

        public ushort PortNumber
        {
            get
            {
                return this.ThirdPartyDevice.PortNumber;
            }
            set
            {
                this.ThirdPartyDevice.PortNumber = value;
            }
        }

        public Version Version
        {
            get
            {
                return this.ThirdPartyDevice.Version;
            }
            set
            {
                this.ThirdPartyDevice.Version = value;
            }
        }

        public uint InterMessageDelay
        {
            get
            {
                return this.ThirdPartyDevice.InterMessageDelay;
            }
            set
            {
                this.ThirdPartyDevice.InterMessageDelay = value;
            }
        }

        public ProcessorModelView ProcessorAssignedTo
        {
            get 
            {
                // Null when the device has no processor assignment. IsAssignedToLink relies on
                // this for every non-serial communication mode.
                return ThirdPartyDevice.ProcessorAssignedTo != null ?
                         ModelViewCache.GetModelView<ProcessorModelView>(ThirdPartyDevice.ProcessorAssignedTo) : null;
            }
        }

        public IntegrationCommandArgumentModelViewCollection AssignedIntegrationCommandArguments
        {
            get
            {
                // Lazy creation: the collection is bound to this model view and to the device's
                // observable argument list on first use.
                if (this.assignedIntegrationCommandArguments == null)
                    this.assignedIntegrationCommandArguments = new IntegrationCommandArgumentModelViewCollection(this.ThirdPartyDevice.ObservableIntegrationCommandArguments, this);

                return this.assignedIntegrationCommandArguments;
            }
        }
        
        public bool IsAssignableThirdPartyDevice
        {
            get
            {
                return this.isAssignableThirdPartyDevice;
            }
            private set
            {
                // The equality check suppresses redundant PropertyChanged events when a
                // recomputation yields the same value.
                if(value != this.isAssignableThirdPartyDevice)
                {
                    this.isAssignableThirdPartyDevice = value;
                    this.OnPropertyChanged("IsAssignableThirdPartyDevice");
                }
            }
        }

        public bool IsPalladiomThermostatController
        {
            get
            {
                // Depends only on ManufacturerType. IsThermostatController and
                // IsAssignableOnMyRoomXCThermostat both reuse this test.
                return (this.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Palladiom);
            }
        }

        public CommunicationMode CommunicationMode
        {
            get
            {
                return ThirdPartyDevice.CommunicationMode;
            }
            set
            {
                // CanBeAssignedToProcessorLink is read both before and after the mode is written.
                // The area therefore drops this device from its assignable count under the old
                // state and adds it back under the new one. If it is assignable both times, the
                // count goes -1 then +1, for a net of zero.
                if (ThirdPartyDevice.CommunicationMode != value)
                {
                    if (CanBeAssignedToProcessorLink)
                    {
                        AreaModelView.UpdateLinkAssignableObjectCount(this, -1);
                        // A device already assigned on a processor that moves to IP also leaves
                        // the area's assigned count. Switching to any other mode keeps the
                        // assigned count unchanged.
                        if (ThirdPartyDevice.IsAssignedOnProcessor && value == CommunicationMode.IP)
                            AreaModelView.UpdateLinkAssignedObjectCount(this, -1);
                    }

                    ThirdPartyDevice.CommunicationMode = value;
                    // When the device is not assignable after the change, no count is added back.
                    // A change notification for DescendantLinkAssignableObjectCount is instead
                    // raised up to the root area, so bindings re-read the total.
                    if (CanBeAssignedToProcessorLink)
                        AreaModelView.UpdateLinkAssignableObjectCount(this, 1);
                    else
                        AreaModelView.RaisePropertyChangedRecursivelyTillRootArea("DescendantLinkAssignableObjectCount");

                    // IsModbusDevice is computed from CommunicationMode, so its binding must be
                    // told about the change.
                    OnPropertyChanged("IsModbusDevice");
                }
            }
        }

        public BaudRate BaudRate
        {
            set
            {
                // These properties are write-only. The device is written only when the value
                // actually differs.
                if(ThirdPartyDevice.BaudRate != value)
                    ThirdPartyDevice.BaudRate = value;
            }
        }

        public Parity Parity
        {
            set
            {
                if (ThirdPartyDevice.Parity != value)
                    ThirdPartyDevice.Parity = value;
            }
        }

        /// <summary>
        /// Starts from DoesThirdPartyDeviceHaveDefaultDetails in InitializeMyself, where it is set
        /// without raising an event.
        /// </summary>
        private bool isDetailsHidden;
        public bool IsDetailsHidden
        {
            get { return isDetailsHidden; }
            set
            {
                if (isDetailsHidden != value)
                {
                    isDetailsHidden = value;
                    RaisePropertyChangedEvent("IsDetailsHidden");
                }
            }
        }

        /// <summary>
        /// Gets the available fan coil unit controllers for the particular HVAC controller type.
        /// </summary>
        public ReadOnlyCollection<ModelInfo> AvailableFanCoilUnitControllers
        {
            get
            {
                return ThirdPartyDevice.AvailableFanCoilUnitControllers;
            }
        }

        /// <summary>
        /// Gets the selected fan coil controller for the selected controller device type.
        /// </summary>
        public ModelInfo SelectedFanCoilUnitController
        {
            get
            {
                return ThirdPartyDevice.SelectedFanCoilUnitController;
            }
            set
            {
                ThirdPartyDevice.SelectedFanCoilUnitController = value;
            }
        }

        public IEnumerable<FanCoilUnitControllerType> AvailableFanCoilUnitControllerTypes
        {
            get
            {
                // Deferred LINQ: the projection reads AvailableFanCoilUnitControllers again every
                // time the sequence is enumerated.
                return AvailableFanCoilUnitControllers.Select(f => f.FanCoilUnitControllerInfo.FanCoilUnitControllerType);
            }
        }
        #endregion

        #region Methods
        protected override void InitializeMyself(Belridor.Gulliver.DomainObjects.DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // The HVAC properties may be absent. ThirdPartyHVACPropertiesModelView then stays null
            // and ModelNumber falls back to the base value.
            if (this.ThirdPartyDevice.ThirdPartyHVACProperties != null)
            {
                ThirdPartyHVACPropertiesModelView = ModelViewCache.GetModelView<ThirdPartyHVACPropertiesModelView>(this.ThirdPartyDevice.ThirdPartyHVACProperties);
                // This subscription is the one removed in OnDispose.
                ThirdPartyHVACPropertiesModelView.PropertyChanged += ThirdPartyHVACPropertiesModelView_PropertyChanged;
            }
            // A device with no command set gets the first one available, except the high-voltage
            // controller type, which is left without any.
            if (this.ThirdPartyDevice.RefCommandSet == null)
            {
                if(this.EnclosureDeviceType != EnclosureDeviceType.iPL_HVAC_HIGH_VOLTAGE_CONTROLLER)
                    SetDefaultRefCommandSet();
            }
            else
                RefCommandSet.PropertyChanged += RefCommandSet_PropertyChanged;

            // Both flags are assigned after the command set is resolved, so GetAssignableStatus
            // sees any default set just assigned. Writing the fields directly avoids notifications
            // during initialization.
            this.isAssignableThirdPartyDevice = GetAssignableStatus();
            this.isDetailsHidden = DoesThirdPartyDeviceHaveDefaultDetails();
        }

        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The previous command set is not known at this point. Handlers are therefore stripped
            // from every command set under the ancestor before one is added to the new set, which
            // leaves exactly one subscription.
            if(e.PropertyName == "RefCommandSet")
            {
                // Only a non-null new reference is handled here.
                if(this.ThirdPartyDevice.RefCommandSet != null)
                {
                    RemovePropertyChangeFromAllCommandSet();
                    RefCommandSet.PropertyChanged += RefCommandSet_PropertyChanged;
                    this.IsAssignableThirdPartyDevice = GetAssignableStatus();
                }                
            }
            else if(e.PropertyName == "IsDeleted")
            {
                // On deletion, the device stops listening to its current command set.
                if (RefCommandSet != null)
                    RefCommandSet.PropertyChanged -= RefCommandSet_PropertyChanged;
            }
            else if (e.PropertyName == "ProcessorAssignedTo")
            {
                // IsAssignedToLink reads ProcessorAssignedTo for non-serial modes, so a processor
                // change must refresh it.
                OnPropertyChanged("IsAssignedToLink");
            }
            // The base handler always runs after the type-specific handling.
            base.DomainObject_PropertyChanged(sender, e);
        }

        protected override void OnDispose()
        {
            if (ThirdPartyHVACPropertiesModelView != null)
                ThirdPartyHVACPropertiesModelView.PropertyChanged -= ThirdPartyHVACPropertiesModelView_PropertyChanged;
            base.OnDispose();
        }

        private void RemovePropertyChangeFromAllCommandSet()
        {
            // The ancestor that owns the command sets depends on the product's hierarchy: a
            // processor system in one case, a domain in the other. Removing a handler that was
            // never attached is a no-op for .NET events, so sweeping every set is harmless.
            var productType = GulliverConfiguration.Instance.ProductType;
            if (productType.IsProcessorSystemBasedHierarchy())
            {
                var processorSystemModelView = (ProcessorSystemModelView)GetAncestorObject(ObjectType.ProcessorSystem);
                foreach (var integrationCommandSetMV in processorSystemModelView.IntegrationCommandSetModelViewCollection)
                {
                    integrationCommandSetMV.PropertyChanged -= RefCommandSet_PropertyChanged;
                }
            }
            else
            {
                var domainModelView = (DomainModelView)GetAncestorObject(ObjectType.Domain);
                foreach (var integrationCommandSetMV in domainModelView.IntegrationCommandSetModelViewCollection)
                {
                    integrationCommandSetMV.PropertyChanged -= RefCommandSet_PropertyChanged;
                }
            }
        }

        private void RefCommandSet_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The sender may not be a command-set model view, in which case the variable is null.
            IntegrationCommandSetModelView integrationCommandSetMV = sender as IntegrationCommandSetModelView;
            if (e.PropertyName == "IsDeleted")
            {
                // When the referenced set is deleted, the device falls back to the first available
                // set. The high-voltage controller type is again excluded.
                if (EnclosureDeviceType != EnclosureDeviceType.iPL_HVAC_HIGH_VOLTAGE_CONTROLLER && integrationCommandSetMV != null)
                    SetDefaultRefCommandSet();
            }
            else if (e.PropertyName == "ProgrammableIntegrationCommands")
            {
                // A change in programmable commands can change whether any command is assignable.
                // The area proxy two levels up is then resubscribed to the set and told its
                // command-system collection changed.
                IsAssignableThirdPartyDevice = GetAssignableStatus();
                AreaProxy areaProxy = ParentModelView.ParentModelView as AreaProxy;
                if (areaProxy != null)
                {
                    areaProxy.SubscribeIntegrationCommandSet(integrationCommandSetMV.IntegrationCommandSet, true);
                    areaProxy.OnPropertyChanged("IntegrationCommandSystemCollection");
                }
            }
        }

        /// <summary>
        /// Always takes the first child command set of the processor system or domain, chosen the
        /// same way as in RemovePropertyChangeFromAllCommandSet. The link itself is made by that
        /// set's AssignThirdPartyDevice, not by writing the device property here.
        /// </summary>
        private void SetDefaultRefCommandSet()
        {
            var productType = GulliverConfiguration.Instance.ProductType;
            if (productType.IsProcessorSystemBasedHierarchy())
            {
                var processorSystemMV = (ProcessorSystemModelView)GetAncestorObject(ObjectType.ProcessorSystem);
                ModelViewCache.GetModelView<IntegrationCommandSetModelView>(
                    processorSystemMV.ProcessorSystem.GetChildIntegrationCommandSets()[0])
                    .AssignThirdPartyDevice(this);
            }
            else
            {
                var domainMV = (DomainModelView)GetAncestorObject(ObjectType.Domain);
                ModelViewCache.GetModelView<IntegrationCommandSetModelView>(
                    domainMV.Domain.GetChildIntegrationCommandSets()[0])
                    .AssignThirdPartyDevice(this);
            }
        }

        private bool GetAssignableStatus()
        {
            // True when at least one command in the referenced set is assignable. For example,
            // commands [not assignable, assignable] give true; no command set gives false.
            if (RefCommandSet != null)
                return RefCommandSet.IntegrationCommandModelViewCollection.FirstOrDefault(ICMND => ICMND.IsAssignable) != null;
            return false;
        }

        public bool HasSlabSensor
        {
            get
            {
                // True if any sensor connection has a slab sensor; with no connections it is
                // false.
                return this.SensorConnectionModelViewCollection.Any(sc => sc.HasSlabSensor);
            }
        }

        public int DescendantAssignableSensorAssociationCount
        {
            get
            {
                var sensorAssociationCount = 0;
                // Only residential HVAC devices count associations; every other device reports 0.
                // For example, a residential device with three associations, two of them with a
                // sensor, reports 2.
                if (this.IsResidentialHVAC)
                    sensorAssociationCount = this.DeviceSensorAssociationModelViewCollection.Count(x => x.AssociatedSensor != null);
                return sensorAssociationCount;
            }
        }

        public ThirdPartyHVACControllerManufacturerType ManufacturerType
        {
            get
            {
                return this.ThirdPartyDevice.ManufacturerType;
            }
        }

        public override bool IsAssignedToLink 
        { 
            get 
            {
                var isAssignedToLink = false;
                // Non-serial modes count as linked when a processor is assigned. Serial mode
                // defers to the base class's link logic.
                if(CommunicationMode != CommunicationMode.Serial)
                    isAssignedToLink = (ProcessorAssignedTo != null);
                else
                    isAssignedToLink = base.IsAssignedToLink;
                return isAssignedToLink;
            }
        }

        public bool IsResidentialHVAC
        {
            get
            {
                return this.ThirdPartyDevice.IsResidentialHVAC; 
            }
        }

        public string IPAddressPortNumberString
        {
            get
            {
                if (this.ThirdPartyDevice.IPAddress == null)
                    return string.Empty;
                if (this.ThirdPartyDevice.PortNumber != 0)
                    return this.ThirdPartyDevice.IPAddress.ToString() + ":" + this.ThirdPartyDevice.PortNumber;
                else
                    return this.ThirdPartyDevice.IPAddress.ToString();
            }
        }

        /// <summary>
        /// Set once in InitializeMyself; it stays null for devices without HVAC properties.
        /// </summary>
        public ThirdPartyHVACPropertiesModelView ThirdPartyHVACPropertiesModelView { get; private set; }

        public override string ModelNumber
        {
            get
            {
                if (ThirdPartyHVACPropertiesModelView == null)
                    return base.ModelNumber;
                return ThirdPartyHVACPropertiesModelView.ModelNumber;
            }
        }

        void ThirdPartyHVACPropertiesModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // ModelNumber on this class reads from the properties model view, so its change is
            // relayed under the same name.
            if ("ModelNumber" == e.PropertyName)
            {
                this.OnPropertyChanged("ModelNumber");
            }
        }

        public ReadOnlyCollection<string> AllThirdPartyHvacModels
        {
            get
            {
                // SupportedModels builds a new list on every read, so appending the current model
                // does not alter catalogue data. For example, catalogue models A and B with a
                // device on C give A, B, C. ThirdPartyHVACPropertiesModelView must not be null
                // here.
                var availableModels = SupportedModels;
                if(!availableModels.Contains(this.ThirdPartyHVACPropertiesModelView.ModelNumber))
                    availableModels.Add(this.ThirdPartyHVACPropertiesModelView.ModelNumber);
                return availableModels.AsReadOnly();
            }
        }

        public ReadOnlyCollection<string> AllThirdPartyHvacManufacturers
        {
            get
            {
                // Same merge as the model list: FilterSupportedManufacturers returns a fresh list,
                // and the device's current manufacturer name is appended if it is filtered out.
                var availableManufacturers = SupportedManufacturers;
                if (!availableManufacturers.Contains(this.ThirdPartyHVACPropertiesModelView.Name))
                    availableManufacturers.Add(this.ThirdPartyHVACPropertiesModelView.Name);
                return availableManufacturers.AsReadOnly();
            }
        }

        public static List<string> SupportedManufacturers
        {
            get
            {
                // Recomputed from the catalogue on every read; nothing is cached.
                return FilterSupportedManufacturers();
            }
        }

        public List<string> SupportedModels
        {
            get
            {
                var supportedModels = new List<string>();
                // An obsolete manufacturer yields an empty list, so AllThirdPartyHvacModels then
                // offers only the device's current model.
                if (!this.IsObsoleteManufacturer)
                {
                    // The manufacturer is found by name in the catalogue, and only its
                    // non-obsolete models are listed.
                    supportedModels = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.
                    FirstOrDefault(manufacturer => manufacturer.Key == this.ThirdPartyHVACPropertiesModelView.Name).Value.SupportedModels.
                    Where(model => !model.DeviceInfo.IsObsolete).Select(item => item.ModelNumber).ToList();
                }
                return supportedModels;
            }
        }

        public bool IsObsoleteManufacturer
        {
            get
            {
                return ThirdPartyDevice.IsObsoleteManufacturer;
            }
        }

        public IEnumerable SupportedCommunicationModesForThirdPartyHVACDevice
        {
            get
            {
                // The manufacturer is matched by name and the model by number. First throws
                // InvalidOperationException when no model matches the current model number.
                var communicationModes = ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.
                    FirstOrDefault(manufacturer => manufacturer.Key == this.ThirdPartyHVACPropertiesModelView.Name).Value.
                    SupportedModels.First(model => model.ModelNumber == this.ThirdPartyHVACPropertiesModelView.ModelNumber).
                    DeviceInfo.SupportedCommunicationModes;

                // With no modes in the catalogue, the only choice offered is the device's current
                // mode.
                if (communicationModes == null)
                    communicationModes = new List<CommunicationMode> { this.CommunicationMode }.AsReadOnly();
                else if (!communicationModes.Contains(this.CommunicationMode))
                {
                    // The list is copied before the current mode is appended, so the catalogue's
                    // collection is left unchanged. For example, a catalogue [IP] with a device on
                    // SERIAL gives [IP, SERIAL].
                    var communicationModeList = communicationModes.ToList();
                    communicationModeList.Add(this.CommunicationMode);
                    communicationModes = communicationModeList.AsReadOnly();
                }

                return communicationModes;
            }
        }

        public int UIdMaxLength
        {
            get
            {
                return this.ThirdPartyDevice.UIdMaxLength;
            }
        }

        public bool IsModbusDevice
        {
            get
            {
                var isModbusDevice = false;
                // Serial mode is the only mode reported as Modbus; every other mode gives false.
                if (CommunicationMode == CommunicationMode.Serial)
                    isModbusDevice = true;

                return isModbusDevice;
            }
        }

        public bool CanBeAssignedToProcessorLink
        {
            get
            {
                return ThirdPartyDevice.CanBeAssignedToProcessorLink;
            }
        }

        public int AssignedSensorsCountForHVACController
        {
            get
            {
                // Counts associations that have a sensor. Unlike
                // DescendantAssignableSensorAssociationCount, it is not limited to residential
                // devices.
                return DeviceSensorAssociationModelViewCollection.Where(s => s.AssociatedSensor != null).Count();
            }
        }

        /// <summary>
        /// The attribute limits this property to the listed product type.
        /// </summary>
        [ValidProductTypes(ProductTypes = new ProductType[] { ProductType.BELRIDOR_ENGINEERING })]
        public bool IsIntegrationDeviceConnectionTypemTLS
        {
            get
            {
                return ThirdPartyDevice.IntegrationDeviceConnectionType == IntegrationDeviceConnectionType.SecureElementBasedmTLS;
            }
            set
            {
                // Writing false resets the connection type to RawTCPConnection. The getter is true only for
                // SecureElementBasedmTLS.
                ThirdPartyDevice.IntegrationDeviceConnectionType = value ? IntegrationDeviceConnectionType.SecureElementBasedmTLS : IntegrationDeviceConnectionType.RawTCPConnection;
            }
        }
        
        public void UnassignAndDeleteSensorFromPalladiomHVACController(QSTemperatureSensorConnectionModelView sensorConnectionModelView)
        {
            ThirdPartyDevice.UnassignAndDeleteSensorFromPalladiomHVACController(sensorConnectionModelView.SensorConnection);
            // HasSlabSensor is computed from the sensor connections, so it is re-announced after
            // the change.
            this.OnPropertyChanged("HasSlabSensor");
        }

        public void AddAndAssignCompatibleSensorToPalladiomHVACController(QSTemperatureSensorConnectionModelView sensorConnectionModelView, bool deleteSlabSensor)
        {
            ThirdPartyDevice.AddAndAssignCompatibleSensorToPalladiomHVACController(sensorConnectionModelView.SensorConnection, deleteSlabSensor);
            this.OnPropertyChanged("HasSlabSensor");
        }

        public override void TraverseWhereProgrammedTree(WhereProgrammedDisplayObject treeNode,
            WhereProgrammedDisplayObjectType displayObjectType)
        {
            // A node is added for this device, and its children are traversed in ascending Index
            // order beneath it.
            treeNode = treeNode.AddChildNode();
            treeNode.DisplayText = WhereProgrammedDisplayString();
            ChildItemsForWhereProgrammed.OrderBy(childItem => childItem.Index).ToList()
                .ForEach(childItem => childItem.TraverseWhereProgrammedTree(treeNode, displayObjectType));
        }

        public override void AddChildToList(DomainObjectModelViewBase child, WhereProgrammedDisplayObjectType displayObjectType)
        {
            // Duplicates are ignored. Only the first addition of a child pushes this device up to
            // its parent, so every ancestor lists the path once without repeated upward calls.
            if (!ChildItemsForWhereProgrammed.Contains(child))
            {
                ChildItemsForWhereProgrammed.Add(child);
                if (ParentModelView != null)
                    ParentModelView.AddChildToList(this, WhereProgrammedDisplayObjectTypeConversion.GetDisplayObjectFromObjectType(this));
            }
        }

        public override void ClearWhereProgrammedChildList()
        {
            base.ClearWhereProgrammedChildList();
        }

        internal override void RaisePropertyChangeFiredWhenAssociatedSensorChanged()
        {
            base.RaisePropertyChangeFiredWhenAssociatedSensorChanged();
            // Zone and area counts are refreshed only when the device is assigned to a zone. The
            // loop climbs ParentModelView while it is an AreaModelView, which reaches the root
            // area.
            HVACZoneModelView parentZone = FirstAssignedZone;
            if (parentZone != null)
            {
                OnPropertyChanged("DescendantAssignableSensorAssociationCount");
                parentZone.OnPropertyChanged("DescendantAssignableSensorAssociationCount");
                for (AreaModelView area = parentZone.AreaModelView; area != null; area = area.ParentModelView as AreaModelView)
                {
                    area.OnPropertyChanged("DescendantAssignableSensorAssociationCount");
                }
            }
            // The controller-level sensor count is refreshed whether or not a zone is assigned.
            OnPropertyChanged("AssignedSensorsCountForHVACController");
        }

        public static bool IsThermostatController(DeviceModelViewBase device)
        {
            var isThermostatController = false;
            // Any device that is not a ThirdPartyDeviceModelView gives false.
            var thirdPartyDevice = device as ThirdPartyDeviceModelView;
            if (thirdPartyDevice != null && thirdPartyDevice.IsPalladiomThermostatController)
                isThermostatController = true;
            return isThermostatController;
        }
        
        public static bool IsSchneiderController(DeviceModelViewBase device)
        {
            var isSchneiderController = false;
            var thirdPartyDeviceMV = device as ThirdPartyDeviceModelView;
            if (thirdPartyDeviceMV != null)
            {
                // True for residential devices and for devices whose ModelInfo is a fan coil unit
                // controller.
                if (thirdPartyDeviceMV.IsResidentialHVAC || thirdPartyDeviceMV.ModelInfo.IsFanCoilUnitController())
                    isSchneiderController = true;
            }

            return isSchneiderController;
        }

        public bool CanBePastedOnThermostatHVACControllerLink(ControlStationDeviceModelView csdMV)
        {
            // Which kind of thermostat may receive the pasted device depends on whether the device
            // is assignable on a residential thermostat.
            if (IsAssignableOnResiThermostat(this))
                return csdMV.IsHWQSPalladiomThermostat;
            return csdMV.IsMyRoomPalladiomThermostat;
        }

        public static bool IsAssignableOnResiThermostat(DeviceModelViewBase device)
        {
            var isAssignedOnResiThermostat = false;
            var thirdPartyDeviceMV = device as ThirdPartyDeviceModelView;
            if (thirdPartyDeviceMV != null)
            {
                // True when the manufacturer supports residential-thermostat assignment for the
                // device's current communication mode, or when the device is residential HVAC.
                if (thirdPartyDeviceMV.ManufacturerType.DoesSupportAssignmentOnResiThermostat(thirdPartyDeviceMV.CommunicationMode) || thirdPartyDeviceMV.IsResidentialHVAC)
                    isAssignedOnResiThermostat = true;
            }
            return isAssignedOnResiThermostat;
        }

        public static bool IsAssignableOnMyRoomXCThermostat(DeviceModelViewBase device)
        {
            // The enclosure-type check applies to any device, not only third-party ones. A null
            // EnclosureDeviceInfo gives false through the null-coalescing operator.
            if (device.EnclosureDeviceInfo?.EnclosureDeviceType.IsFakeBacnetHvacController() ?? false)
                return true;

            var thirdPartyDeviceMV = device as ThirdPartyDeviceModelView;
            if (thirdPartyDeviceMV == null)
                return false;
            if (thirdPartyDeviceMV.IsPalladiomThermostatController)
                return true;

            // Beyond the thermostat-controller case, only the two listed manufacturer types
            // qualify, and only in serial mode.
            return (thirdPartyDeviceMV.ManufacturerType == ThirdPartyHVACControllerManufacturerType.TridiumXRT ||
                    thirdPartyDeviceMV.ManufacturerType == ThirdPartyHVACControllerManufacturerType.TridiumXRTV2) &&
                   thirdPartyDeviceMV.CommunicationMode == CommunicationMode.Serial;
        }

        public static bool IsDeviceAssignedOnPalladiomThermostat(DeviceModelViewBase device)
        {
            var thirdPartyDeviceMV = device as ThirdPartyDeviceModelView;
            // Short-circuits to false for any device that is not third-party.
            return thirdPartyDeviceMV != null && thirdPartyDeviceMV.ThirdPartyDevice.IsAssignedOnPalladiomThermostat();
        }

        private bool DoesThirdPartyDeviceHaveDefaultDetails()
        {
            // Details start hidden only for the codeless device type when the IP address, login
            // and password are all unset.
            return EnclosureDeviceType == EnclosureDeviceType.ThirdPartyDeviceCodeless
                && IPAddress == null && string.IsNullOrEmpty(ThirdPartyLogin) && string.IsNullOrEmpty(ThirdPartyPassword);
        }

        #endregion

        #region Static Methods
        private static List<string> FilterSupportedManufacturers()
        {
            // Excludes obsolete manufacturers, the three listed manufacturer types, and
            // manufacturers whose models are all obsolete. For example, a manufacturer with two
            // models that are both obsolete is dropped.
            return ThirdPartyHvacIntegrationCommandSetGenerator.ManufacturerAndItsSettings.Where(x =>
                        !x.Value.IsObsolete && x.Value.ManufacturerType != ThirdPartyHVACControllerManufacturerType.s_Controls &&
                        x.Value.ManufacturerType != ThirdPartyHVACControllerManufacturerType.Palladiom &&
                        x.Value.ManufacturerType != ThirdPartyHVACControllerManufacturerType.TridiumXRTV2 &&
                        x.Value.SupportedModels.Count(model => !model.DeviceInfo.IsObsolete) > 0).Select(y => y.Key).ToList();
        }

        public bool IsLeapSupportedModel
        {
            get
            {
                // Depends on ThirdPartyHVACPropertiesModelView, which is null for devices without
                // HVAC properties.
                return ThirdPartyDevice.IsLeapSupportedModel(ThirdPartyHVACPropertiesModelView.ThirdPartyHVACProperties);
            }
        }

        #endregion
    }
}
