/*
 * Presents one enclosure's load assignments, device counts, PoE port choices and input/output
 * accessor selection as bindable properties for the WPF views. The assignment collection is built
 * lazily on first read by one of two builders. For the Eco/Dali layout, its change events also
 * push notifications for the loop lists, counts and DRPM view, which are all computed from it
 * again on every read. Building-network selection goes through one setter: it clears the old
 * port's flag before setting the new one, and if a business rule rejects the change it shows an
 * error and restores the old port. Many flags are worked out on every read from EnclosureType or
 * from the first entry of DeviceModelViewCollection, so several of them need the group to hold at
 * least one device.
 */
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
namespace Belridor.Gulliver.ModelViews
{
    #region Model View

    public partial class EnclosureModelView : DeviceGroupModelViewBase, 
        IFirmwareUpgradeSupport, IParentModelViewType<AreaModelView, Area>
    {
        #region Properties

        /// <summary>
        /// Built once and cached in enclosureAssignmentCollection; this getter never rebuilds it
        /// while the field is non-null, so every dependent count and filtered view reads the same
        /// instance.
        /// </summary>
        public SortableObservableCollection<EnclosureAssignment> EnclosureAssignmentCollection
        {
            get
            {
                if (enclosureAssignmentCollection == null)
                {
                    enclosureAssignmentCollection = new SortableObservableCollection<EnclosureAssignment>();
                    
                    // IsEcoDaliDevice already excludes DIN rail panels, so the second clause is
                    // the only way a DIN rail panel reaches the ESN/Eco builder. An empty DIN rail
                    // panel also goes this way, because DoesEnclosureContainOnlyEcoOrDali is true
                    // when there are no devices.
                    if (IsEcoDaliDevice == true || (DoesEnclosureContainOnlyEcoOrDali == true && EnclosureType.IsDinRailPanel()))
                    {
                        BuildEnclosureAssignmentCollectionForESNEco();
                        // The handler is attached only in this branch, and only once, because this
                        // block runs only while the field is null; collections built by the other
                        // builder raise no dependent notifications through it.
                        enclosureAssignmentCollection.CollectionChanged += EnclosureAssignmentCollection_CollectionChanged;
                    }
                    else
                        BuildEnclosureAssignmentCollection();

                    // Raised once the collection exists so that bindings on the DRPM view read the
                    // filtered list again now that its source has been filled.
                    OnPropertyChanged("EnclosureAssignmentCollectionForDRPM");
                }
                return enclosureAssignmentCollection;
            }
        }

        public ObservableCollection<EnclosureAssignment> EnclosureAssignmentCollectionForDRPM
        {
            get
            {
                // Keeps only the entries with no LinkModelView, copied into a new list on every
                // read, so changing the returned collection never changes the cached source.
                List<EnclosureAssignment> filteredCollectionOnLinkModelView = EnclosureAssignmentCollection.Where(p => p.LinkModelView == null).ToList();
                // Drops one divider, and only when it is first. For example [divider, A, divider,
                // B] becomes [A, divider, B].
                if (filteredCollectionOnLinkModelView.Count > 0 && filteredCollectionOnLinkModelView[0].IsDivider == true)
                    filteredCollectionOnLinkModelView.RemoveAt(0);

                // A new instance on every read; bound views see changes only through the change
                // notification raised under this property's name.
                return new ObservableCollection<EnclosureAssignment>(filteredCollectionOnLinkModelView);
            }
        }

        /// <summary>
        /// DCA-56723 Descrption: A function which returns the processors based on the link node collection on the room or area
        /// </summary>
        /// <returns>List of processors</returns>
        public List<ProcessorModelView> GetChildProcessorCollectionBasedOnLinks()
        {
            // Takes a snapshot of ProcessorModelViewCollectionFilteredOnLinkType as a new list, so
            // later changes to the source are not reflected in it.
            return ProcessorModelViewCollectionFilteredOnLinkType.ToList();
        }

        /// <summary>
        /// One add, remove or move in the assignment collection raises all six names, so the UI
        /// reads every value derived from the collection again.
        /// </summary>
        void EnclosureAssignmentCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("EnclosureAssignmentCollectionForDRPM");
            OnPropertyChanged("EnclosureAssignmentsOnLoop1");
            OnPropertyChanged("EnclosureAssignmentsOnLoop2");
            OnPropertyChanged("AssignedLoadsCount");
            OnPropertyChanged("AssignedLoadsCountOnThirdPartyPanel");
            OnPropertyChanged("DoesAutoDetectOrLEDLoadTypeExist");
        }

        /// <summary>
        /// Get's the Link Node for ESN Wireless Setup which could be for
        /// Belridor WPS (Wireless Phase Simulator) or Wired Wireless/IR Setup kit
        /// Usually this is the first LinkNode
        /// </summary>
        public LinkNodeModelView ESNWirelessSetupLinkNode
        {
            get
            {
                // Decided from the first device only; an empty DeviceModelViewCollection makes the
                // indexer throw before the type is checked.
                EnclosureDeviceType deviceType = (EnclosureDeviceType)DeviceModelViewCollection[0].DeviceType;
                if (deviceType == EnclosureDeviceType.WIRED_WIRELESS_SETUP_KIT || deviceType == EnclosureDeviceType.WPS_WIRED_WIRELESS_SETUP_KIT)
                {
                    // Returns null when the first device has no link node of the wireless-setup
                    // channel type.
                    return DeviceModelViewCollection[0].LinkNodeModelViewCollection.FirstOrDefault(link => link.LinkType == LinkType.WirelessPhaseSimulatorWireWirelessSetupChannel);
                }
                // Any first-device type other than the two setup kits throws, so
                // SelectedESNWirelessSetupKit may only be read or set for setup-kit groups.
                throw new NotSupportedException();
            }
   
        }

        public override IEnumerable<PoEPortModelView> AvailablePoEPorts
        {
            get
            {
                // Starts as an empty list so callers get an empty sequence, never null, when there
                // is no enclosure or no switch.
                IEnumerable<PoEPortModelView> poEPortModelViews = new List<PoEPortModelView>();
                if (this.Enclosure != null && (PoESwitchModelViewCollection.Any()))
                {
                    // Gathers the ports of every switch and keeps those that are not reserved, not
                    // emergency and have no connectable assigned. The query is deferred, so port
                    // state is read when the result is enumerated, not when the getter runs.
                    poEPortModelViews = PoESwitchModelViewCollection.SelectMany(poEswitch => poEswitch.PoEPortModelViewCollection).
                        Where(port => port.IsReserved == false && port.IsEmergency == false && port.AssignedPoEPortConnectable == null);
                }
                return poEPortModelViews;
            }
        }

        public IEnumerable<PoEPortModelView> AvailablePoEPortsForBuildingNetwork
        {
            get
            {
                IEnumerable<PoEPortModelView> poEPortModelViews = new List<PoEPortModelView>();
                if (Enclosure != null && (PoESwitchModelViewCollection.Any()))
                {
                    // Looks only at the first switch and also requires PoEPortAssignedTo to be
                    // null. With two switches where only the second has free ports, the result is
                    // empty.
                    poEPortModelViews = PoESwitchModelViewCollection.First().PoEPortModelViewCollection.
                        Where(port => port.IsReserved == false && port.IsEmergency == false && port.AssignedPoEPortConnectable == null && port.PoEPortAssignedTo == null);
                }
                return poEPortModelViews;
            }
        }

        public PoEPortModelView PoEPortConnectedToBuildingNetwork
        {
            get
            {
                // Scans every child port and returns the first one flagged; if more than one is
                // flagged, only the first is reported.
                return AllChildPoEPortModelViewCollection.FirstOrDefault(poePort => poePort.IsConnectedToBuildingNetwork == true);
            }
            set
            {
                // The current port is captured before any flag changes, because reading this
                // property again after clearing it would give null.
                var connectedBldgNetPort = PoEPortConnectedToBuildingNetwork;
                if (connectedBldgNetPort != value)
                {
                    try
                    {
                        // The old port is cleared before the new one is set, so both flags are
                        // never set at the same time, which the one-port-per-device-group rule
                        // checked below would reject.
                        if (connectedBldgNetPort != null)
                            connectedBldgNetPort.IsConnectedToBuildingNetwork = false;
                        if (value != null)
                            value.IsConnectedToBuildingNetwork = true;
                    }
                    catch(PreValidationException ex)
                    {
                        // Only this error code shows a dialog. Any other PreValidationException
                        // restores the old port and is rethrown, and the finally block still runs.
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCode.CanOnlyHaveOnePortConnectedToBuildingNetworkPerDeviceGroup)
                        {
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                            // The old flag was cleared first, so without this restore a rejected
                            // change would leave the group with no port connected at all.
                            if (connectedBldgNetPort != null)
                                connectedBldgNetPort.IsConnectedToBuildingNetwork = true;
                        }
                        else
                        {
                            if (connectedBldgNetPort != null)
                                connectedBldgNetPort.IsConnectedToBuildingNetwork = true;
                            throw;
                        }
                    }
                    finally
                    {
                        // Raised on success and on failure alike, so the UI reads again the
                        // selected port, the check state and the free-port list, including a
                        // restored previous port.
                        OnPropertyChanged("PoEPortConnectedToBuildingNetwork");
                        OnPropertyChanged("IsConnectedToBuildingNetwork");
                        OnPropertyChanged("AvailablePoEPortsForBuildingNetwork");
                    }
                }
            }
        }

        public bool IsConnectedToBuildingNetwork
        {
            get
            {
                // True exactly when some child port carries the building-network flag.
                return PoEPortConnectedToBuildingNetwork != null && PoEPortConnectedToBuildingNetwork.IsConnectedToBuildingNetwork == true;
            }
            set
            {
                if (value == true)
                {
                    try
                    {
                        // Picks the first free port on the first switch. If none is free,
                        // FirstOrDefault gives null and the setter clears any existing connection,
                        // so checking the box with no free port disconnects the group.
                        PoEPortConnectedToBuildingNetwork = AvailablePoEPortsForBuildingNetwork.FirstOrDefault();
                    }
                    catch (PreValidationException ex)
                    {
                        if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCode.CanOnlyHaveOnePortConnectedToBuildingNetworkPerDeviceGroup)
                        {
                            Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                            // Falls back to no connection when the rule rejects the chosen port.
                            PoEPortConnectedToBuildingNetwork = null;
                        }
                    }
                }
                else
                    PoEPortConnectedToBuildingNetwork = null;
                // Raised after every assignment, including the unchecked path, on top of the
                // notification the PoEPortConnectedToBuildingNetwork setter already raises.
                OnPropertyChanged("IsConnectedToBuildingNetwork");
            }
        }

        public bool IsResidentialHVAC
        {
            // The count guard makes this false for an empty group instead of throwing; only the
            // first device's model info is consulted.
            get { return this.DeviceModelViewCollection.Count > 0 && this.DeviceModelViewCollection[0].ModelInfo.IsResidentialHVACController(); }
        }

        public bool IsAirzoneWhiteLabelController
        {
            get { return this.DeviceModelViewCollection.Count > 0 && this.DeviceModelViewCollection[0].ModelInfo.IsAirzoneWhiteLabelController(); }
        }

        public object SelectedESNWirelessSetupKit
        {
            get
            {
                // Goes through ESNWirelessSetupLinkNode, so reading this throws
                // NotSupportedException unless the first device is one of the two setup kits.
                return ESNWirelessSetupLinkNode.LinkAssignedTo;
            }
            set
            {
                // A LinkModelView links the setup node to that link; null unlinks it only if
                // something is assigned; any other value changes nothing, but the notification
                // below is still raised.
                if (value is LinkModelView)
                {
                    LinkModelView linkModelView = (LinkModelView)value;
                    linkModelView.AssignLinkNode(ESNWirelessSetupLinkNode, true);
                }
                else if(value ==  null && ESNWirelessSetupLinkNode.LinkAssignedTo != null)
                    ESNWirelessSetupLinkNode.LinkAssignedTo.UnassignLinkNode(ESNWirelessSetupLinkNode,true);
                // Raised asynchronously, unlike most notifications in this class.
                RaisePropertyChangedEventAsync("SelectedESNWirelessSetupKit");
            }
        }
        public bool IsInputSupported
        {
            get
            {
                bool isInputSupported = false;
                // Input support depends only on EnclosureType; every type not listed, including
                // the default, returns false.
                switch (EnclosureType)
                {
                    case EnclosureType.RP_QUANTUM_THREE_CHANNEL_LIGHTING_CONTROL:
                    case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.RP_QUANTUM_SIX_CHANNEL_LIGHTING_CONTROL:
                    case EnclosureType.RP_RMJ_QUANTUM_THREE_CHANNEL_LIGHTING_CONTROL:
                    case EnclosureType.RP_RMJ_QUANTUM_SIX_CHANNEL_LIGHTING_CONTROL:
                    case EnclosureType.DIN_RAIL_QUANTUM_THREE_CHANNEL:
                    case EnclosureType.DIN_RAIL_QUANTUM_SIX_CHANNEL:
                    case EnclosureType.DIN_RAIL_QUANTUM_WITH_QSIO_THREE_CHANNEL:
                    case EnclosureType.DIN_RAIL_QUANTUM_WITH_QSIO_SIX_CHANNEL:
                    case EnclosureType.QUANTUM_PROCESSOR_MODULE:
                    isInputSupported = true;
                        break;
                }
                return isInputSupported;
            }
        }

        public bool CanEnclosureHaveProcessors
        {
            get
            {
                // An enclosure that already has processors qualifies whatever its type; the switch
                // below only adds types that may have processors while they have none.
                var canEnclosureHaveProcessors = ProcessorModelViewCollection.Any();
                if (!canEnclosureHaveProcessors)
                {
                    switch (EnclosureType)
                    {
                        //SRRADIOLA-10344 - For DLM, Processor Module can be purchased separately.
                        case EnclosureType.DiRectFitThreeChannelPanel:
                        case EnclosureType.DiRectFitOneChannelPanel:
                        case EnclosureType.DinRailRpmReceptacleModule:
                        case EnclosureType.DinRailRpmWirelessInterface:
                        case EnclosureType.DlmOne:
                        case EnclosureType.DlmThree:
                        case EnclosureType.QUANTUM_PROCESSOR_MODULE:
                        canEnclosureHaveProcessors = true;
                            break;
                    }
                }
                return canEnclosureHaveProcessors;
            }
           
        }

        /// <summary>
        /// This counter and the ones below can only be set from inside this class, and they raise a
        /// notification only when the value actually changes.
        /// </summary>
        public int NumberOfAssignedDevices
        {
            get { return numberOfAssignedDevices; }
            private set
            {
                if (numberOfAssignedDevices != value)
                {
                    numberOfAssignedDevices = value;
                    OnPropertyChanged("NumberOfAssignedDevices");
                }
            }
        }

        public int NumberOfActivatedDevices
        {
            get { return numberOfActivatedDevices; }
            private set
            {
                if (numberOfActivatedDevices != value)
                {
                    numberOfActivatedDevices = value;
                    OnPropertyChanged("NumberOfActivatedDevices");
                }
            }
        }

        public int NumberOfAssignedBallasts
        {
            get { return numberOfAssignedBallasts; }
            private set
            {
                if (numberOfAssignedBallasts != value)
                {
                    numberOfAssignedBallasts = value;
                    OnPropertyChanged("NumberOfAssignedBallasts");
                }
            }
        }

        public int NumberOfActivatedBallasts
        {
            get { return numberOfActivatedBallasts; }
            private set
            {
                if (numberOfActivatedBallasts != value)
                {
                    numberOfActivatedBallasts = value;
                    OnPropertyChanged("NumberOfActivatedBallasts");
                }
            }
        }

        /// <summary>
        /// Same pattern as the device and ballast counters, kept for sensors on the QSM.
        /// </summary>
        public int NumberOfSensorsAssignedOnQSM
        {
            get { return numberOfSensorsAssignedOnQSM; }
            private set
            {
                if (numberOfSensorsAssignedOnQSM != value)
                {
                    numberOfSensorsAssignedOnQSM = value;
                    OnPropertyChanged("NumberOfSensorsAssignedOnQSM");
                }
            }
        }

        public int NumberOfSensorsActivatedOnQSM
        {
            get { return numberOfSensorsActivatedOnQSM; }
            private set
            {
                if (numberOfSensorsActivatedOnQSM != value)
                {
                    numberOfSensorsActivatedOnQSM = value;
                    OnPropertyChanged("NumberOfSensorsActivatedOnQSM");
                }
            }
        }
        
        #region Wireless Processors

        /// <summary>
        /// The getter is always the live processor count. The setter adds or removes nothing
        /// itself: it only raises a changing event carrying the old and new value. Setting 2 while
        /// there is 1 processor sends ("NumberOfProcessors", 1, 2), and the getter still reads 1
        /// unless a handler of that event changes the collection.
        /// </summary>
        public int NumberOfProcessors
        {
            get
            {
                return ProcessorModelViewCollection.Count;
            }
            set
            {
                //DLM-197 Validation
                if (NumberOfProcessors != value)
                {
                    var oldValue = NumberOfProcessors;
                    BelridorPropertyChangingEventArgs changingeventargs = new BelridorPropertyChangingEventArgs("NumberOfProcessors", oldValue, value);
                    base.OnPropertyChanging(changingeventargs);
                    RaisePropertyChangedEventAsync("NumberOfProcessors");
                    // The Eco loop count is raised too, because handlers reacting to a processor
                    // change may add or remove loop devices.
                    RaisePropertyChangedEventAsync("NumberOfEcoSystemLoops");
                }
            }
        }

        public int NumberOfEcoSystemLoops
        {
            get
            {
                // Counts devices whose type is ECOSYSTEM_LOOP; each device is used as an
                // EnclosureDeviceModelView here, so the collection is expected to hold only that
                // type.
                return DeviceModelViewCollection.Count(device => (device as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.ECOSYSTEM_LOOP);
            }
            set
            {
                //DLM-197 Validation
                if (NumberOfEcoSystemLoops != value)
                {
                    // As with NumberOfProcessors, the requested value only travels in the changing
                    // event; the count read back still comes from the devices.
                    var oldValue = NumberOfEcoSystemLoops;
                    BelridorPropertyChangingEventArgs changingeventargs = new BelridorPropertyChangingEventArgs("NumberOfEcoSystemLoops", oldValue, value);
                    base.OnPropertyChanging(changingeventargs);
                    RaisePropertyChangedEventAsync("NumberOfEcoSystemLoops");
                }
            }
        }

        #endregion

        /// <summary>
        /// Stored without any change notification; SelectedAccessor sets it and raises its own
        /// notifications instead.
        /// </summary>
        public object SelectedInputOutputOption
        {
            get { return selectedInputOutputOption; }
            set
            {
                if (selectedInputOutputOption != value)
                {
                    selectedInputOutputOption = value;
                }
            }
        }

        public uint NumberOfDeviceFailure
        {
            get
            {
                // Adds the stored failure count to NotInDatabaseDevicesCount cast to uint. For
                // example 2 failures and 3 devices not in the database give 5.
                return numberOfDeviceFailure + (uint)NotInDatabaseDevicesCount;
            }
        }

        public override IList<InputOutputAccessor> Accessors
        {
            get
            {
                // Built by CreateAccessors on the first read while the field is null, and cached
                // after that.
                if (accessors == null)
                    CreateAccessors();
                return accessors;
            }
        }

        public object SelectedAccessor
        {
            get { return selectedAccessor; }
            set
            {
                // Accepts three kinds of input. An accessor is stored directly. An option type
                // picks the first accessor of that type, so two matching accessors yield the first
                // one, and no match yields null. Null clears the selection only for a processor
                // module.
                if (value is InputOutputAccessor)
                {
                    selectedAccessor = value as InputOutputAccessor;
                    SelectedInputOutputOption = value;
                }
                else if (value is InputOutputOptionType)
                {
                    InputOutputOptionType ioOption = (InputOutputOptionType)value;
                    if (Accessors != null && Accessors.Count > 0)
                    {
                        selectedAccessor = Accessors.FirstOrDefault(delegate(InputOutputAccessor accesor)
                        {
                            return accesor.Type == ioOption;
                        });
                        SelectedInputOutputOption = value;
                    }
                    else
                        if (EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.QUANTUM_PROCESSOR_MODULE)
                            selectedAccessor = null;
                }
                else if (value == null)
                    if (EnclosureType == Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureType.QUANTUM_PROCESSOR_MODULE)
                        selectedAccessor = null;
                // Raised on every path, even when the value was of an unrecognised type and
                // nothing changed.
                OnPropertyChanged("SelectedAccessor");
                OnPropertyChanged("BallastSensorConnections");
            }
        }

        public IPanelComponentModelView SelectedComponent
        {
            get
            {
                return selectedComponent;
            }
            set
            {
                // Compared by reference, so assigning the same component again raises nothing.
                if (selectedComponent != value)
                {
                    selectedComponent = value;
                    RaisePropertyChangedEvent("SelectedComponent");
                }
            }
        }

        public bool IsEsnMotorNonUSOrQSIO
        {
            get
            {
                // Requires SelectedComponent to be a non-null EnclosureDeviceModelView; the direct
                // cast throws for anything else.
                var selectedComponentType = ((EnclosureDeviceModelView)SelectedComponent).EnclosureDeviceType;
                return selectedComponentType == EnclosureDeviceType.VENETIAN_MOTOR ||
                        selectedComponentType == EnclosureDeviceType.QUANTUM_INPUT_ACCESSORY ||
                        selectedComponentType == EnclosureDeviceType.VENETIAN_MOTOR_NON_US;
            }
        }

        public ThirdPartyDeviceModelView ThirdPartyDevice
        {
            get { return thirdPartyDevice; }
            // Raises the notification on every assignment, even when the value is unchanged.
            set { thirdPartyDevice = value; OnPropertyChanged("ThirdPartyDevice"); }
        }

        public string CommercialQuotePanelId
        {
            get
            {
                // The value is refreshed from Enclosure when there is one; without an enclosure
                // the last cached panelID is returned.
                if (Enclosure != null)
                    panelID = Enclosure.CommercialQuotePanelId;
                return panelID;
            }
            set
            {
                // Ignored when there is no enclosure or the ID is unchanged. The ID is written
                // before the rename, so if a business rule rejects the new Name the error is
                // logged and the new ID stays in place.
                if (Enclosure != null && Enclosure.CommercialQuotePanelId != value)
                {
                    Enclosure.CommercialQuotePanelId = value;
                    try
                    {
                        Name = Enclosure.CommercialQuotePanelId;
                    }
                    catch (PreValidationException ex)
                    {
                        Log.LogError(ex);
                    }
                    OnPropertyChanged("CommercialQuotePanelId");
                }
            }
        }

        public bool IsPanelIdSupported
        {
            get
            {
                // Needs a commercial panel and a create-quote flag value other than False; any
                // other flag value counts as enabled.
                return ModelInfo.IsCommercialPanel() && 
                    !FeatureFlagType.CreateQuoteEnabled.EnumValueEquals(CreateQuoteValue.False);
            }
        }

        public bool IsWarningMessageRequiredForPowPak
        {
            get
            {
                // Only the THREE_AMP_PACKAGE_POWPAK_THREE_CHANNEL type, and only the first
                // controller of the first device, is checked. A dimmable switch leg with 31
                // fixtures gives true; with 30 it gives false.
                return EnclosureType == EnclosureType.THREE_AMP_PACKAGE_POWPAK_THREE_CHANNEL && DeviceModelViewCollection.Count > 0 && DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection.Count > 0
                    && DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg != null
                    && DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.LoadType.IsLoadTypeDimmable()
                    && DeviceModelViewCollection[0].SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.TotalFixtureQuantity > 30;
            }
        }

        /// <summary>
        /// Property to provide list of Power Supply Outputs connected to the device group
        /// </summary>
        public ObservableCollection<PowerSupplyOutputModelView> PowerSupplyOutputConnections
        {
            get
            {
                // Gathers the power supply outputs of every device into a new collection on each
                // read.
                return new ObservableCollection<PowerSupplyOutputModelView>(DeviceModelViewCollection.SelectMany(d => d.PowerSupplyOutputModelViewCollection));
            }
        }

        /// <summary>
        /// List of load connections on Eco/Dali Loop 1
        /// </summary>
        public List<EnclosureAssignment> EnclosureAssignmentsOnLoop1
        {
            get
            {
                List<EnclosureAssignment> loop1EnclosureAssignments = new List<EnclosureAssignment>();
                // Loop lists exist only for Eco/Dali groups or QS DIN rail panels; any other
                // enclosure gets an empty list. Loop 1 uses index 0.
                if (IsEcoDaliDevice || (EnclosureType.IsQSDinRailPanel() ))
                {
                    loop1EnclosureAssignments = GetEnclosureAssignmentsOnLoop(0);
                }

                return loop1EnclosureAssignments;
            }
        }

        /// <summary>
        /// List of load connections on Eco/Dali Loop 2
        /// </summary>
        public List<EnclosureAssignment> EnclosureAssignmentsOnLoop2
        {
            get
            {
                List<EnclosureAssignment> loop2EnclosureAssignments = new List<EnclosureAssignment>();
                if (IsEcoDaliDevice || (EnclosureType.IsQSDinRailPanel()))
                {
                    // Loop 2 is index 1 in GetEnclosureAssignmentsOnLoop.
                    loop2EnclosureAssignments = GetEnclosureAssignmentsOnLoop(1);
                }

                return loop2EnclosureAssignments;
            }
        }

        public bool IsEcoDaliDevice
        {
            get
            {
                // Needs all three: a design-tool product, an enclosure that is not a DIN rail
                // panel, and at least one Eco/Dali device.
                if (GulliverConfiguration.Instance.ProductType.IsDesignToolProduct() &&
                    !EnclosureType.IsDinRailPanel() &&
                    (deviceModelViewCollection.Any(device => device.ModelInfo.IsEcosystemDaliDevice() == true)))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// checks whether the DRPM panel contains Eco or Dali only devices
        /// </summary>
        internal bool DoesEnclosureContainOnlyEcoOrDali
        {
            get
            {
                // True unless some device has a non-ESN class, so an empty device collection also
                // gives true.
                bool isOnlyEcoOrDaliDevice = true;
                if (DeviceModelViewCollection.Any(device => device.DeviceClassType.IsDeviceClassForESN() == false))
                    isOnlyEcoOrDaliDevice = false;
                return isOnlyEcoOrDaliDevice;
            }
        }

        public bool IsESNDevice
        {
            get
            {
                bool isESNDevice = false;

                // Needs the single-device case with enclosure device info; a processor module
                // never counts, even when its one device has a listed type.
                if (DeviceGroupHasOneDevice && this.DeviceModelViewCollection[0].EnclosureDeviceInfo != null &&
                    (EnclosureType != EnclosureType.QUANTUM_PROCESSOR_MODULE))
                {
                    EnclosureDeviceType deviceType = this.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (deviceType)
                    {
                        case EnclosureDeviceType.ESN_BALLAST:
                        case EnclosureDeviceType.HYBRID_REPEATER:
                        case EnclosureDeviceType.INTEGRATING_OCCUPANCY_SENSOR: //INTEGRATING SENSORS
                        case EnclosureDeviceType.INTEGRATING_OCCUPANCY_SENSOR_LS:
                        case EnclosureDeviceType.INTEGRATING_OCCUPANCY_VACANCY:
                        case EnclosureDeviceType.INTEGRATING_VACANCY_SENSOR: //INTEGRATING SENSORS
                        case EnclosureDeviceType.STAND_ALONE_KEYPAD: //ViVE
                        case EnclosureDeviceType.MULTI_BUTTON_REPEATER_C4:
                        case EnclosureDeviceType.MULTI_BUTTON_ENTRY_SENSOR:
                        case EnclosureDeviceType.QUANTUM_INPUT_ACCESSORY:
                        case EnclosureDeviceType.QUIET_TOUCH_MASTER:
                        case EnclosureDeviceType.QUIET_TOUCH_REMOTE:
                        case EnclosureDeviceType.VENETIAN_MOTOR:
                            isESNDevice = true;
                            break;
                    }
                }
                return isESNDevice;
            }
        }

        public bool IsESNEcoOrDaliDevice
        {
            get
            {
                bool isESNEcoOrDaliDevice = false;

                // The accessor check below runs only when this single-device test fails. A single
                // device with info but an unlisted type returns false without looking at the
                // selected accessor.
                if (DeviceGroupHasOneDevice && this.DeviceModelViewCollection[0].EnclosureDeviceInfo != null)
                {
                    EnclosureDeviceType deviceType = this.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (deviceType)
                    {
                        case EnclosureDeviceType.ESN_BALLAST:
                        case EnclosureDeviceType.HYBRID_REPEATER:
                        case EnclosureDeviceType.ECOSYSTEM_LOOP:
                            isESNEcoOrDaliDevice = true;
                            break;
                    }
                }
                else if (SelectedInputOutputOption is CompositeAccessor)
                {
                    // True when the selected composite accessor has one of the three default or
                    // emergency DALI processor classes, or any HomeWorks DALI class.
                    if (((SelectedInputOutputOption as CompositeAccessor).DeviceClassType == DeviceClass.ProcessorAccessoryDali104Default ||
                    (SelectedInputOutputOption as CompositeAccessor).DeviceClassType == DeviceClass.ProcessorAccessoryDali208Default ||
                    (SelectedInputOutputOption as CompositeAccessor).DeviceClassType == DeviceClass.ProcessorAccessoryDali208Emergency ||
                    (SelectedInputOutputOption as CompositeAccessor).DeviceClassType.IsHomeWorksDali()))
                    { 
                        isESNEcoOrDaliDevice = true;
                }
                }
                return isESNEcoOrDaliDevice;
            }
        }

        public bool IsEmergencyLightingInterface
        {
            get
            {
                bool isESNDevice = false;

                // Same single-device test as above, but only EMERGENCY_LIGHTING_INTERFACE gives
                // true.
                if (DeviceGroupHasOneDevice && this.DeviceModelViewCollection[0].EnclosureDeviceInfo != null)
                {
                    EnclosureDeviceType deviceType = this.DeviceModelViewCollection[0].EnclosureDeviceInfo.EnclosureDeviceType;
                    switch (deviceType)
                    {
                        case EnclosureDeviceType.EmergencyLightingInterface:
                            isESNDevice = true;
                            break;
                    }
                }

                return isESNDevice;
            }
        }

        public bool IsRPMPanel
        {
            get
            {
                bool isRPMPanel = false;
                // Only modular panels are checked; ModelAppearance is read as a PNLKits value, and
                // any kit not listed gives false.
                if (IsModularPanel)
                {
                    ModelAppearanceType.PNLKits modelAppearance = (ModelAppearanceType.PNLKits)ModelAppearance;
                    switch (modelAppearance)
                    {
                        case ModelAppearanceType.PNLKits.PNLEnclosure8prRPMCl2:
                        case ModelAppearanceType.PNLKits.PNLEnclosure12prRPMCl2:
                        case ModelAppearanceType.PNLKits.PNLEnclosure20prRPMCl2:
                        case ModelAppearanceType.PNLKits.PNLEnclosure20prTrimKitRPMCl2:
                        case ModelAppearanceType.PNLKits.PNLEnclosure12prMatchingJunction:
                        case ModelAppearanceType.PNLKits.PNLEnclosure20prMatchingJunction:
                        case ModelAppearanceType.PNLKits.PNLEnclosure20prWirelessRepeaterRPM:
                        case ModelAppearanceType.PNLKits.PNLEnclosure20prWirelessRepeaterTrimKit:
                            isRPMPanel = true;
                            break;
                    }
                }
                return isRPMPanel;
            }
        }

        public bool IsThirdPartyHvacOrEthernetDevice
        {
            get
            {
                // Uses the first device, so the group must hold one. THIRDPARTY_ETHERNET always
                // qualifies. THIRDPARTY_HVAC qualifies only when it is not residential and its
                // communication mode is Ethernet, which requires that device to be a
                // ThirdPartyDeviceModelView.
                return (DeviceModelViewCollection[0] as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.THIRDPARTY_ETHERNET ||
                    ((DeviceModelViewCollection[0] as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.ThirdPartyHVAC &&
                    !IsResidentialHVAC && (DeviceModelViewCollection[0] as ThirdPartyDeviceModelView).CommunicationMode == CommunicationMode.Ethernet);
            }
        }
        
        public bool IsAFCIRPMPanel
        {
            get
            {
                bool isAFCIRPMPanel = false;
                // Same modular-panel gate as IsRPMPanel, checked against the AFCI kit list
                // instead.
                if (IsModularPanel)
                {
                    ModelAppearanceType.PNLKits modelAppearance = (ModelAppearanceType.PNLKits)ModelAppearance;
                    switch (modelAppearance)
                    {
                        case ModelAppearanceType.PNLKits.PNLBalancedAFCISurface:
                        case ModelAppearanceType.PNLKits.PNLBalancedAFCISurfaceInductive:
                        case ModelAppearanceType.PNLKits.PNLBalancedAFCISurfaceDual:
                        case ModelAppearanceType.PNLKits.PNLBalancedAFCISurfaceTrim:
                            isAFCIRPMPanel = true;
                            break;
                    }
                }
                return isAFCIRPMPanel;
            }
        }

        public uint AssignedSwitchLegsCount
        {
            get
            {
                // Reading this builds the assignment collection if needed; it counts non-divider
                // entries that have an assignment with a switch leg.
                return (uint)EnclosureAssignmentCollection.Where(enclousreAssignment => enclousreAssignment.IsDivider == false && enclousreAssignment.Assignment != null &&
                               enclousreAssignment.Assignment.AssignedSwitchLeg != null).Count();

            }
        }

        public uint TotalTVMOnPanel
        {
            get
            {
                // This and the two TVM properties below read Enclosure directly on every access,
                // without caching or a null check.
                return Enclosure.TotalTVMOnPanel;
            }
        }

        public uint MaximumTVMCount
        {
            get
            {
                return Enclosure.MaximumTVMCount;
            }
        }

        public uint UsedTVMOnPanel
        {
            get
            {
                return Enclosure.UsedTVMOnPanel;
            }
        }

        public uint NumberOfEnclosureAssignmentsWithoutDivider
        {
            get
            {
                // Counts every non-divider entry, assigned or not, so it is never smaller than
                // AssignedSwitchLegsCount.
                return (uint)EnclosureAssignmentCollection.Where(enclousreAssignment => enclousreAssignment.IsDivider == false).Count();
            }
        }

        #endregion
    }
    #endregion
}
