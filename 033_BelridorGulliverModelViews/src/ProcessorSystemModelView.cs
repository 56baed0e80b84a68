/*
 * Wraps one ProcessorSystem domain object, reached through DomainObject, for the UI. Most network,
 * proxy and addressing properties pass straight through to it, and change events are raised where
 * the UI depends on them. Child collections of time clocks, presets, variables, sequences, telnet
 * ports, occupancy groups, integration command sets and rentable spaces are built lazily from the
 * system's observable lists, and filtered or sorted views are layered on top. The AddNew and Paste
 * methods create the domain object first and then look up its model view in the matching
 * collection. The master device list path calls certificate generation, signs an allow-list of
 * processor public keys as a JWT, and pairs it with per-processor device data.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.BelteVan.Interfaces;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Belridor.SupportFileEncryption;

namespace Belridor.Gulliver.ModelViews
{
    [BelridorLogging]
    public partial class ProcessorSystemModelView : DomainControlModelViewBase, 
        IParentModelViewType<DomainModelView, Domain>, 
        IParentModelViewType<AreaModelView, Area>, 
        IRootAreaParentModelView, 
        ISharedSceneParentModelView,
        ISystemEscalationDataProvider
    {
        #region Fields
        /// <summary>
        /// Written into the allow-list payload only when SetAllowList is called with its flag true.
        /// Otherwise the payload's schema version is null.
        /// </summary>
        const string SchemaVersion = "2023-05-18";
        private ProcessorModelViewCollection processorModelViewCollection;
        private TelnetPortModelViewCollection telnetPortModelViewCollection;
        /// <summary>
        /// Lazily built views over the full time clock and variable collections. They hide vacation
        /// time clocks, and logic or sensor-bound variables. Each is created once and reused.
        /// </summary>
        private FilteredCollection<TimeClockModelView> timeClockModelViewCollectionWithoutVacationMode;
        private FilteredCollection<VariableModelView> variableModelViewCollectionWithoutVacationMode;
        /// <summary>
        /// Holds only the root area. It is built on the first read of AreaModelViewCollection.
        /// </summary>
        private ObservableCollection<AreaModelView> areaModelViewCollection;
        private PresetModelViewCollection presetModelViewCollection;
        /// <summary>
        /// Holds the name-sorted view of shared presets. It is built on the first read of
        /// SharedPresetModelViewCollection.
        /// </summary>
        private ObservableCollection<PresetModelView> sharedScenedModelViewCollection;
        private VariableModelViewCollection variableModelViewCollection;
        private IntegrationCommandSetModelViewCollection integrationCommandSetModelViewCollection;
        private TimeClockModelViewCollection timeClockModelViewCollection;
        private OccupancyGroupModelViewCollection occupancyGroupModelViewCollection;
        private SequenceModelViewCollection sequenceModelViewCollection;
        /// <summary>
        /// Backing field for IsUpgradeBootFirmware. This flag lives only on the view model and is
        /// not written to the domain object.
        /// </summary>
        private bool isUpgradeBootFirmware;
        private FilteredCollection<IntegrationCommandSetModelView> editableIntegrationCommandSetModelViewCollection;
        private RentableSpaceModelViewCollection rentableSpaceModelViewCollection;
        /// <summary>
        /// Resolved from the shared logging registry for this type on every access.
        /// </summary>
        private static ILogger<ProcessorSystemModelView> Log => BelridorLogging<ProcessorSystemModelView>.Log;
        #endregion

        public ProcessorSystemModelView()
        {

        }
        #region Properties

        #region From ProcessorSystem class

        /// <summary>
        /// Write-only. The TcpAddress setter clears it before storing a new address.
        /// </summary>
        public bool MasterProcessorIPChanged
        {
            set { ProcessorSystem.MasterProcessorIPChanged = value; }
        }

        public  string TcpAddress
        {
            get { return ProcessorSystem.TcpAddress; }
            set
            {
                // The flag is cleared first, so it is already false by the time the new address is
                // written to the domain object.
                MasterProcessorIPChanged = false;
                ProcessorSystem.TcpAddress = value;
            }
        }

        public  int? TcpPort
        {
            get { return ProcessorSystem.TcpPort; }
            set { ProcessorSystem.TcpPort = value; }
        }

        public string SocksProxyHostname
        {
            get { return ProcessorSystem.SocksProxyHostname; }
            set { ProcessorSystem.SocksProxyHostname = value; }
        }
        public string SocksProxyPort
        {
            get { return ProcessorSystem.SocksProxyPort; }
            set { ProcessorSystem.SocksProxyPort = value; }
        }
        public bool IsSocksProxyEnabled
        {
            get { return ProcessorSystem.IsSocksProxyEnabled; }
            set { ProcessorSystem.IsSocksProxyEnabled = value; }
        }

        public CloudContainerModelView CloudContainerModelView
        {
            get
            {
                return ProcessorSystem.CloudContainer == null
                    ? null
                    : ModelViewCache.GetModelView<CloudContainerModelView>(ProcessorSystem.CloudContainer);
            }
        }

        /// <summary>
        /// Only the one-based address can be set here. The zero-based form below is read-only and
        /// comes from the domain object.
        /// </summary>
        public uint AddressOfSystemInDomainOneBased
        {
            get { return ProcessorSystem.AddressOfSystemInDomainOneBased; }
            set { ProcessorSystem.AddressOfSystemInDomainOneBased = value; }
        }

        public uint AddressOfSystemInDomainZeroBased
        {
            get { return ProcessorSystem.AddressOfSystemInDomainZeroBased; }
        }

        public IPAddress MulticastAddress
        {
            get
            {
                return ProcessorSystem.MulticastAddress;
            }
            set
            {
                ProcessorSystem.MulticastAddress = value;
            }
        }

        public IPAddress DefaultGateway
        {
            get
            {
                return ProcessorSystem.DefaultGateway;
            }
            set
            {
                ProcessorSystem.DefaultGateway = value;
            }
        }

        public IPAddress SubnetMask
        {
            get
            {
                return ProcessorSystem.SubnetMask;
            }
            set
            {
                ProcessorSystem.SubnetMask = value;
            }
        }

        public IPAddress PreferredDnsAddress
        {
            get
            {
                return ProcessorSystem.PreferredDnsAddress;
            }
            set
            {
                ProcessorSystem.PreferredDnsAddress = value;
            }
        }

        public IPAddress AlternateDnsAddress
        {
            get
            {
                return ProcessorSystem.AlternateDnsAddress;
            }
            set
            {
                ProcessorSystem.AlternateDnsAddress = value;
            }
        }

        /// <summary>
        /// The property is static, so ProcessorSystem here resolves to the type's static flag, not
        /// this instance's object. Setting it affects every system, not just this one.
        /// </summary>
        public static bool IgnoreFutureDuplicatesForIPAddresses
        {
            get
            {
                return ProcessorSystem.IgnoreFutureDuplicatesForIPAddresses;
            }
            set
            {
                ProcessorSystem.IgnoreFutureDuplicatesForIPAddresses = value;
            }
        }

        /// <summary>
        /// The cast runs on every read. Every pass-through property in this class depends on the
        /// wrapped object being a ProcessorSystem.
        /// </summary>
        public ProcessorSystem ProcessorSystem
        {
            get { return (ProcessorSystem)DomainObject; }
        }

        /// <summary>
        /// The processors assigned to the system, built on first read over its observable assigned processors.
        /// </summary>
        public ProcessorModelViewCollection ProcessorModelViewCollection
        {
            get
            {
                if (this.processorModelViewCollection == null)
                {
                    this.processorModelViewCollection = new ProcessorModelViewCollection(this.ProcessorSystem.ObservableAssignedProcessors, this);
                    this.processorModelViewCollection.CollectionChanged += processorModelViewCollection_CollectionChanged;
                }
                return this.processorModelViewCollection;
            }
        }

        /// <summary>
        /// Looked up in the model view cache on every read, unlike the cloud container and GPD
        /// group properties, which check for null first.
        /// </summary>
        public TimeClockModelView VacationModeTimeClock
        {
            get
            {
                return ModelViewCache.GetModelView<TimeClockModelView>(ProcessorSystem.VacationModeTimeClock);
            }
        }

        /// <summary>
        /// Set only from inside this class. AreaModelViewCollection seeds itself with this value on
        /// first read, so it must be set before that collection is touched.
        /// </summary>
        public AreaModelView RootAreaModelView
        {
            get; private set;
        }

        public bool UseTcpConnection
        {
            get
            {
                return ProcessorSystem.UseTcpConnection;
            }
        }

        public GPDGroupModelView GPDGroupModelView
        {
            get
            {
                return ProcessorSystem.GPDGroup == null ? null : ModelViewCache.GetModelView<GPDGroupModelView>(ProcessorSystem.GPDGroup);
            }
        }
        /// <summary>
        /// True if at least one activated processor reports an available firmware upgrade.
        /// Deactivated processors are ignored, so a system whose processors are all deactivated
        /// yields false.
        /// </summary>
        public bool IsFirmwareUpgradeAvailableForChildProcessors
        {
            get
            {
                return ProcessorModelViewCollection.Any(processorMV => processorMV.IsActivated && processorMV.IsFirmwareUpgradeAvailable);
            }
        }

        /// <summary>
        /// Under one product type, only processors ticked for transfer are returned. Under every
        /// other type, all processors are returned whatever their selection flag. Each read builds
        /// a new list.
        /// </summary>
        public List<ProcessorModelView> SelectedProcessorsForTransfer
        {
            get
            {
                if (Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType == Belridor.Gulliver.Infrastructure.Configuration.ProductType.Lightfooot)
                {
                     return ProcessorModelViewCollection.Where(processorMV => processorMV.IsSelectedForTransfer).ToList();
                }
                else
                {
                    return ProcessorModelViewCollection.ToList();
                }
            }
        }

        public bool IsBootFirmwareUpgradeAvailableForChildProcessors
        {
            get
            {
                return ProcessorModelViewCollection.Any(processorMV => processorMV.IsActivated && processorMV.IsBootFirmwareUpgradeAvailable);
            }
        }

        public bool IsUpgradeBootFirmware
        {
            get
            {
                return isUpgradeBootFirmware;
            }
            set
            {
                // The event is raised only on an actual change, so setting the same value again is
                // silent.
                if (isUpgradeBootFirmware != value)
                {
                    isUpgradeBootFirmware = value;
                    RaisePropertyChangedEvent("IsUpgradeBootFirmware");
                }
            }
        }

        public bool IsAnyChildProcessorResponding
        {
            get
            {
                // Only activated processors whose response state is Response count. An empty
                // collection yields false.
                return ProcessorModelViewCollection.Any(processorMV => processorMV.IsActivated && processorMV.ResponseReceived == DeviceResponseStateEnum.Response);
            }
        }

        public bool IsAnyChildProcessorNotActivated
        {
            get
            {
                // True when at least one processor is not activated. An empty collection yields
                // false.
                return ProcessorModelViewCollection.Any(processorMV => !processorMV.IsActivated);
            }
        }

        public LoadShedding LoadShedding
        {
            get { return ProcessorSystem.LoadShedding; }
        }

        public bool TcpPrivateIPOnly
        {
            get
            {
                return ProcessorSystem.TcpPrivateIPOnly;
            }
            set
            {
                // The domain object is written, and the event raised, only when the value differs.
                if (ProcessorSystem.TcpPrivateIPOnly != value)
                {
                    ProcessorSystem.TcpPrivateIPOnly = value;
                    OnPropertyChanged("TcpPrivateIPOnly");
                }
            }
        }

        public uint MaxNumberOfProcessorsPerProcessorSystem => ProcessorSystem.MaximumProcessorsAllowed;

        /// <summary>
        /// Assumes the load-shedding programming model is a DualActionProgrammingModel. It returns
        /// the cached view of that model's press preset.
        /// </summary>
        public PresetModelView GetLoadShedDefaultPreset()
        {
            return ModelViewCache.GetModelView<PresetModelView>(((DualActionProgrammingModel)ProcessorSystem.LoadShedding.ProgrammingModel).PressPreset);
        }
        public BelridorConnectBridgeModelView AssignedConnectBridge
        {
            get
            {
                // Null when no bridge is assigned. DomainObject_PropertyChanged raises this
                // property's change when the domain's AssignedConnectBridge changes.
                return ProcessorSystem.AssignedConnectBridge == null ? null : ModelViewCache.GetModelView<BelridorConnectBridgeModelView>(ProcessorSystem.AssignedConnectBridge);
            }
        }

        #endregion

        #region Collection Properties

        public LinkModelViewCollection LinkModelViewCollection { get; private set; }

        public TimeClockModelViewCollection TimeClockModelViewCollection
        {
            get
            {
                // Created on first read around the domain's observable time clock list.
                // AddNewTimeClock and PasteTimeClock find their new views through this collection,
                // and the same applies to the other lazy collections below.
                if (timeClockModelViewCollection == null)
                {
                    timeClockModelViewCollection = new TimeClockModelViewCollection(ProcessorSystem.ObservableTimeClocks, this);
                }
                return timeClockModelViewCollection;
            }
        }

        public FilteredCollection<TimeClockModelView> TimeClockModelViewCollectionWithoutVacationMode
        {
            get
            {
                if (timeClockModelViewCollectionWithoutVacationMode == null)
                {
                    // Uses TimeClockModelViewCollection as its source, so reading this property
                    // also builds that collection if it does not exist yet.
                    timeClockModelViewCollectionWithoutVacationMode = new FilteredCollection<TimeClockModelView>(FilterTimeClocks, TimeClockModelViewCollection);
                }
                return timeClockModelViewCollectionWithoutVacationMode;
            }
        }

        public OccupancyGroupModelViewCollection OccupancyGroupModelViewCollection
        {
            get
            {
                if (occupancyGroupModelViewCollection == null)
                {
                    occupancyGroupModelViewCollection = new OccupancyGroupModelViewCollection(ProcessorSystem.ObservableOccupancyGroups, this);
                }
                return occupancyGroupModelViewCollection;
            }
        }

        public PresetModelViewCollection PresetModelViewCollection
        {
            get
            {
                if (presetModelViewCollection == null)
                {
                    presetModelViewCollection = new PresetModelViewCollection(ProcessorSystem.ObservablePresets, this);
                }
                return presetModelViewCollection;
            }
        }

        public ObservableCollection<PresetModelView> SharedPresetModelViewCollection
        {
            get
            {
                if (sharedScenedModelViewCollection == null)
                {
                    // First filters the presets to those with IsShared set. The sorted layer then
                    // orders them through SortPresets, with "Name" passed as its property
                    // argument.
                    var sharedPresets = new ObservableFilteredCollection<PresetModelView>(preset => preset.IsShared , PresetModelViewCollection);

                    sharedScenedModelViewCollection = new ObservableSortedCollection<PresetModelView>(sharedPresets, SortPresets, "Name");
                }

                return sharedScenedModelViewCollection;
            }
        }

        public VariableModelViewCollection VariableModelViewCollection
        {
            get
            {
                if (variableModelViewCollection == null)
                {
                    variableModelViewCollection = new VariableModelViewCollection(ProcessorSystem.ObservableVariables, this);
                }
                return variableModelViewCollection;
            }
        }

        public FilteredCollection<VariableModelView> VariableModelViewCollectionWithoutVacationMode
        {
            get
            {
                if (variableModelViewCollectionWithoutVacationMode == null)
                {
                    // Applies the FilterVariable rule and orders the result with
                    // VariableModelView.SortVariables on top of the full variable collection.
                    variableModelViewCollectionWithoutVacationMode = new FilteredCollection<VariableModelView>(FilterVariable, VariableModelView.SortVariables, VariableModelViewCollection);
                }
                return variableModelViewCollectionWithoutVacationMode;
            }
        }

        /// <summary>
        /// An empty value means the name has not been fetched. The getter then reads
        /// ProcessorSystem.NextSharedSceneName and caches it. Setting the property to empty makes
        /// the next read fetch it again.
        /// </summary>
        private string nextSharedSceneName = string.Empty;
        public string NextSharedSceneName
        {
            get
            {
                if (String.IsNullOrEmpty(nextSharedSceneName))
                {
                    nextSharedSceneName = ProcessorSystem.NextSharedSceneName;
                }
                return nextSharedSceneName;
            }
            set
            {
                if (value != nextSharedSceneName)
                {
                    nextSharedSceneName = value;
                    OnPropertyChanged("NextSharedSceneName");
                }
            }
        }
        public SequenceModelViewCollection SequenceModelViewCollection
        {
            get
            {
                if (sequenceModelViewCollection == null)
                {
                    sequenceModelViewCollection = new SequenceModelViewCollection(ProcessorSystem.ObservableSequences, this);
                }
                return sequenceModelViewCollection;
            }
        }

        public bool IsSelectedForTransfer
        {
            get
            {
                // All returns true for an empty collection, so a system with no processors reads
                // as selected for transfer.
                return processorModelViewCollection.All(p => p.IsSelectedForTransfer);
            }

            set
            {
                // Pushes the value to every processor first, then raises a single change event for
                // this aggregate property.
                ToggleAllProcessorSelectedState(value);
                RaisePropertyChangedEvent("IsSelectedForTransfer");
            }
        }

        public TelnetPortModelViewCollection TelnetPortModelViewCollection
        {
            get
            {
                if (telnetPortModelViewCollection == null)
                {
                    telnetPortModelViewCollection = new TelnetPortModelViewCollection(ProcessorSystem.ObservableTelnetPorts, this);
                }
                return telnetPortModelViewCollection;
            }
        }

        public IntegrationCommandSetModelViewCollection IntegrationCommandSetModelViewCollection
        {
            get
            {
                if (integrationCommandSetModelViewCollection == null)
                {
                    integrationCommandSetModelViewCollection = new IntegrationCommandSetModelViewCollection(ProcessorSystem.ObservableIntegrationCommandSets, this);
                }
                return integrationCommandSetModelViewCollection;
            }
        }

        public RentableSpaceModelViewCollection RentableSpaceModelViewCollection
        {
            get
            {
                if (rentableSpaceModelViewCollection == null)
                {
                    rentableSpaceModelViewCollection = new RentableSpaceModelViewCollection(ProcessorSystem.ObservableRentableSpaces, this);
                }
                return rentableSpaceModelViewCollection;
            }
        }

        public FilteredCollection<IntegrationCommandSetModelView> EditableIntegrationCommandSetModelViewCollection
        {
            get
            {
                if (editableIntegrationCommandSetModelViewCollection == null)
                {
                    editableIntegrationCommandSetModelViewCollection = new FilteredCollection<IntegrationCommandSetModelView>(EditableIntegrationCommandSetModelViewFilter, IntegrationCommandSetModelViewCollection);
                }

                return editableIntegrationCommandSetModelViewCollection;
            }
        }

        public ObservableCollection<AreaModelView> AreaModelViewCollection
        {
            get
            {
                // Seeded once with the RootAreaModelView current at first read. Later assignments
                // to RootAreaModelView do not replace the item already added.
                if (areaModelViewCollection == null)
                {
                    areaModelViewCollection = new ObservableCollection<AreaModelView>();
                    areaModelViewCollection.Add(RootAreaModelView);
                }
                return areaModelViewCollection;
            }
        }

        #endregion

        public ProcessorSystemActivationStatus SubsystemActivationStatus
        {
            get
            {
                return ProcessorSystem.SubsystemActivationStatus;
            }
            set
            {
                // The domain value is written and the event raised on every set, even when the
                // value is unchanged.
                ProcessorSystem.SubsystemActivationStatus = value;
                OnPropertyChanged("SubsystemActivationStatus");
            }
        }

        public ProcessorModelView MasterProcessor
        {
            get
            {
                ProcessorModelView processor = null;

                // Without a TCP connection the result is always null. With one, it is the first
                // processor whose IP address text matches TcpAddress, compared case-insensitively,
                // or null if none match or the address is unset.
                if (UseTcpConnection)
                {
                    processor = ProcessorModelViewCollection.FirstOrDefault(proc => proc.IPAddress != null && string.Compare(proc.IPAddress.ToString(), TcpAddress, true) == 0 
                    );
                }

                return processor;
            }
        }

        #region AddressManagement

        public IPAddress NextAvailableSystemAddress
        {
            get
            {
                // The domain object computes the address on every read, so the value can change as
                // other systems take addresses.
                return ProcessorSystem.GetNextAvailableSystemAddress();
            }
        }

        #endregion

        #endregion

        #region Methods

        #region RootAreaParent object model

        public void InsertNewParentRegion()
        {
            InsertNewParentRegion(string.Empty);
        }

        public void InsertNewParentRegion(string name)
        {
            // The root area's index in its parent's list is read before the domain call. After the
            // insertion, ParentModelView is treated as the new region. That region is then moved
            // into the root area's old index in its own parent's list. For example, if the root
            // area sat at index 2, the new region ends up at index 2.
            var index = (ParentModelView as AreaModelView).AreaModelViewCollection.IndexOf(RootAreaModelView);
            ProcessorSystem.InsertNewParentRegion(name);
            var newAreaModelView = ParentModelView as AreaModelView;
            var areaModelViewCollection = newAreaModelView.ParentAreaModelView.AreaModelViewCollection;
            areaModelViewCollection.Move(areaModelViewCollection.IndexOf(newAreaModelView), index);
        }

        public void AssignProcessor(ProcessorModelView processorModelView)
        {
            ProcessorSystem.AssignProcessor(processorModelView.Processor);
        }

        public void AssignProcessorWithNextAvailableProcessorNumber(ProcessorModelView processorModelView)
        {
            // The next free processor number is fetched from the domain first and passed into the
            // assignment, rather than letting the one-argument overload choose.
            uint processorNumber = ProcessorSystem.GetNextAvailableProcessorNumberInSystem();
            ProcessorSystem.AssignProcessor(processorModelView.Processor, processorNumber);
        }

        public void UnassignProcessor(ProcessorModelView processorModelView)
        {
            ProcessorSystem.UnassignProcessor(processorModelView.Processor);
        }

        #endregion

        #region Communications

        public void UpdateSystemCommunicationInfo()
        {
            // Does nothing when offline, or when the address already matches the
            // processor-to-system map. Otherwise it records the new address in the map, resets
            // communication and saves the project, in that order.
            if (GulliverConfiguration.Instance.IsCommunicationModeOnline)
            {
                if (IsTcpAdressChanged())
                {
                    ProcessorToSystemMap.Instance.SetSystemValue(ProcessorSystem, "TcpAddress", this.TcpAddress);
                    CommunicationHelper.ResetCommunication();
                    ProjectModelView.SaveProject(true);
                }
            }
        }

        public bool IsTcpAdressChanged()
        {
            // Uses the culture-aware, case-sensitive string.Compare. Two nulls count as unchanged.
            // A null against a non-null address counts as changed.
            return string.Compare(this.TcpAddress, ProcessorToSystemMap.Instance.GetTcpAddressForSystem(ProcessorSystem)) != 0;
        }

        #endregion

        #region AddNew ObjectModel

        public TelnetPortModelView AddNewTelnetPort()
        {
            // Creates the port on the domain object, then fetches its view from the collection.
            // Each AddNew method below follows this same create-then-look-up order.
            return TelnetPortModelViewCollection.GetModelView(ProcessorSystem.AddNewTelnetPort());
        }

        public TelnetPortModelView AddNewTelnetPort(string userName, string password)
        {
            // The credentials go to the domain object's overload that creates the port with them.
            return TelnetPortModelViewCollection.GetModelView(ProcessorSystem.AddNewTelnetPort(userName, password));
        }

        public LinkModelView AddNewLink(LinkInfo linkInfo)
        {
            // LinkModelViewCollection has a private setter and is not lazily built here, so it
            // must already be assigned before links are added.
            return LinkModelViewCollection.GetModelView(ProcessorSystem.AddNewLink(linkInfo));
        }

        public OccupancyGroupModelView AddNewOccupancyGroup()
        {
            return OccupancyGroupModelViewCollection.GetModelView(ProcessorSystem.AddNewOccupancyGroup());
        }

        public OccupancyGroupModelView AddNewOccupancyGroup(string groupName)
        {
            return OccupancyGroupModelViewCollection.GetModelView(ProcessorSystem.AddNewOccupancyGroup(groupName));
        }

        public TimeClockModelView AddNewTimeClock()
        {
            return TimeClockModelViewCollection.GetModelView(ProcessorSystem.AddNewTimeClock());
        }

        public PresetModelView AddNewPreset()
        {
            return PresetModelViewCollection.GetModelView(ProcessorSystem.AddNewPreset());
        }

        public PresetModelView AddNewPreset(string name)
        {
            return PresetModelViewCollection.GetModelView(ProcessorSystem.AddNewPreset(name));
        }

        public PresetModelView AddNewSharedScenePreset()
        {
            // Passes PresetType.SharedScene to the domain so that the new preset is created as a
            // shared scene instead of a regular one.
            return PresetModelViewCollection.GetModelView(ProcessorSystem.AddNewPreset(Belridor.Gulliver.DomainObjects.PresetType.SharedScene));
        }

        public VariableModelView AddNewVariable()
        {
            return VariableModelViewCollection.GetModelView(ProcessorSystem.AddNewVariable());
        }

        public VariableModelView AddNewVariable(string name)
        {
            return VariableModelViewCollection.GetModelView(ProcessorSystem.AddNewVariable(name));
        }

        public SequenceModelView AddNewSequence()
        {
            return SequenceModelViewCollection.GetModelView(ProcessorSystem.AddNewSequence());
        }

        public void ResetDefaultGatewayAndSubnetMask()
        {
            // Both values go through this class's setters, which write straight to the domain
            // object.
            DefaultGateway = IPAddress.Parse("192.168.1.1");
            SubnetMask = IPAddress.Parse("255.255.255.0");
        }

        public IntegrationCommandSetModelView AddNewIntegrationCommandSet()
        {
            return IntegrationCommandSetModelViewCollection.GetModelView(ProcessorSystem.AddNewIntegrationCommandSet());
        }

        /// <summary>
        /// Checks if there is a panel controller in the project that is not a network one
        /// </summary>
        /// <returns></returns> 
        public bool IsQSMInProject()
        {
            // Walks every enclosure in every leaf area. It matches panel-controller and
            // photo-sensor panel-controller enclosures whose first device's model is not of the
            // NWK system type. Only the first device of each enclosure is inspected.
            return RootAreaModelView.GetAllLeafAreas(false).SelectMany(p => p.EnclosureModelViewCollection).Any(enclosure => (enclosure.EnclosureType == EnclosureType.PanelController || enclosure.EnclosureType == EnclosureType.PhotoSensorPanelController)  && enclosure.DeviceModelViewCollection[0].ModelInfo.SystemTypes != Belridor.Gulliver.InfoObjects.ModelInfo.SystemTypes.NWK);
        }

        /// <summary>
        /// Checks of there is a Ballast control device in the project
        /// </summary>
        /// <returns></returns>
        public bool IsBallastInProject()
        {
            // Flattens leaf areas to enclosures and then to devices. It is true as soon as one
            // device's enclosure device type counts as ballast-controlling.
            return RootAreaModelView.GetAllLeafAreas(false).SelectMany(p => p.EnclosureModelViewCollection).SelectMany(q => q.DeviceModelViewCollection).Any(device => device.EnclosureDeviceInfo.EnclosureDeviceType.IsBallastControllingDevice());

        }

        public bool IsDaylightingAreaInProject()
        {
            // Any leaf area whose DaylightingType is nonzero counts as a daylighting area.
            return RootAreaModelView.GetAllLeafAreas(false).Any(area => area.DaylightingType != 0);
        }

        public bool IsDaylightingSensorProject()
        {
            // True when any leaf area has at least one descendant daylighting sensor.
            return RootAreaModelView.GetAllLeafAreas(false).Any(p => p.DescendantDaylightingSensors.Count > 0);
        }

        #endregion

        public void AddNewStandaloneLinkAndAssignDevices()
        {
            ProcessorSystem.AddNewStandaloneLinkAndAssignDevices();
        }

        public bool IsInLocalTcpMode()
        {
            // if local mode is turned on via UseTcpConnection property in ProcessorSystem then AND at least one is connected via IP Address

            var isInLocalTcpMode = false;

            // Requires UseTcpConnection and a non-empty TcpAddress. It is then true only if some
            // processor's IP address text equals TcpAddress exactly, a case-sensitive match unlike
            // the one in MasterProcessor.
            if (UseTcpConnection && (!string.IsNullOrEmpty(TcpAddress)))
            {
                isInLocalTcpMode = ProcessorModelViewCollection.Any(processor => processor.IPAddress != null &&
                    processor.IPAddress.ToString().Equals(TcpAddress.ToString()));
            }

            return isInLocalTcpMode;
        }

        public TimeClockModelView PasteTimeClock(TimeClockModelView source)
        {
            // Pastes the source clock's domain object into this system, then finds the new view by
            // Id. Single throws unless exactly one view has that Id.
            TimeClock newTimeClock = source.TimeClock.PasteObjectIn(DomainObject) as TimeClock;
            return TimeClockModelViewCollection.Single(val => val.DomainObject.Id == newTimeClock.Id);
        }

        public SequenceModelView PasteSequence(SequenceModelView source)
        {
            // Same paste-then-look-up-by-Id order as PasteTimeClock, here for sequences.
            Sequence newSequence = source.Sequence.PasteObjectIn(DomainObject) as Sequence;
            return SequenceModelViewCollection.Single(val => val.DomainObject.Id == newSequence.Id);
        }

        public void PingActivatedProcessors(CancellationTokenSource cancellationTokenSource)
        {
            // Only activated processors are pinged. They are pinged one after another in
            // collection order, and all share the one cancellation source.
            var processors = ProcessorModelViewCollection.Where(processor => processor.IsActivated);
            foreach (ProcessorModelView processor in processors)
            {
                processor.PingProcessorAndUpdateStatus(cancellationTokenSource);
            }
        }

        public bool Ping()
        {
            var pingResult = false;
            try
            {
                // Any exception, including a failed cast of the runtime object, becomes false.
                // CancellationToken.None is passed, so this ping cannot be cancelled.
                pingResult = ((ProcessorSystemRuntimeDomainObject)ProcessorSystem.RuntimeDomainObject).Ping(CancellationToken.None);
            }
            catch (Exception)
            {
                pingResult = false;
            }
            return pingResult;
        }

        public bool PingWithSave()
        {
            var pingResult = false;
            try
            {
                // Same exception-to-false handling as Ping, but calls the runtime object's
                // PingWithSave variant.
                pingResult = ((ProcessorSystemRuntimeDomainObject)ProcessorSystem.RuntimeDomainObject).PingWithSave();
            }
            catch (Exception)
            {
                pingResult = false;
            }
            return pingResult;
        }

        public void UpdateActivationStateOfTransferredSystem(ObjectActivationState objectActivationState)
        {
            ProcessorSystem.UpdateActivationStateOfTransferredSystem(objectActivationState);
        }

        public static ProcessorModelView GetFirstProcessor(IEnumerable<ProcessorModelView> processorCollection)
        {
           // Orders by one-based address in the system and takes the lowest, or null for an empty
           // sequence. For example, processors at addresses 3, 1 and 2 give the one at 1.
           return processorCollection.OrderBy(processor => processor.AddressOfProcessorInSystemOneBased).FirstOrDefault();
        }

        public ProcessorModelView GetFirstProcessor()
        {
            return GetFirstProcessor(ProcessorModelViewCollection); 
        }

        /// <summary> 
        /// Resets the Status of one or more ProcessorModelView if they are set to NotResponding in a TCP connection
        /// </summary>
        public void UpdateProcessorStatusForTCPConnection()
        {
            // Does nothing unless TCP is in use. If a master is found and is NotResponding, every
            // other processor is set to Unknown whatever its status, while the master keeps
            // NotResponding. With no master, only processors already NotResponding are reset to
            // Unknown.
            if (UseTcpConnection)
            {
                var masterProcessor = MasterProcessor;
                if (masterProcessor != null)
                {
                    if (masterProcessor.Status == ProcessorStatus.NotResponding)
                    {
                        foreach (ProcessorModelView processorModelView in ProcessorModelViewCollection)
                        {
                            if (!masterProcessor.Equals(processorModelView))
                            {
                                processorModelView.UpdateProcessorStatus(ProcessorStatus.Unknown);
                            }
                        }
                    }
                }
                else
                {
                    foreach (ProcessorModelView processorModelView in ProcessorModelViewCollection)
                    {
                        if (processorModelView.Status == ProcessorStatus.NotResponding)
                        {
                            processorModelView.UpdateProcessorStatus(ProcessorStatus.Unknown);
                        }
                    }
                }
            }
        }
        /// <summary> 
        /// Checks and Updates the Status of one or more ProcessorModelView active processors by pinging 
        /// This is required when the Master processor IP address is changed by the user and we know that the Master processor is not responding
        /// </summary>
        public Task UpdateProcessorsStatus(CancellationTokenSource cancellationTokenSource)
        {
            // Creates one status-check task per activated processor. Deactivated processors are
            // set to Unknown at once and add no task.
            List<Task> checkProcessorStatusTasks = new List<Task>();
            // Ping each activated processor to ret the status of the processor Response or NotResponding
            // Deactivated processors will have to be set to Unknown
            foreach (ProcessorModelView processorModelView in ProcessorModelViewCollection)
            {
                if (processorModelView.IsActivated)
                {
                    checkProcessorStatusTasks.Add(processorModelView.CheckProcessorStatus(cancellationTokenSource));
                }
                else
                {
                    processorModelView.UpdateProcessorStatus(ProcessorStatus.Unknown);
                }
            }
            // The tasks are combined through a WaitAll extension that takes the cancellation
            // source, and the resulting task goes back to the caller.
            return checkProcessorStatusTasks.ToArray().WaitAll( cancellationTokenSource);
        }

        public override string GetFullPath()
        {
            // Starts from this system's name and prepends each ancestor area while that area
            // itself has an area parent, then prepends the project name. Tracing project P with
            // areas Top, Floor, Room and this system under Room gives P, Floor, Room, Name joined
            // by the separator. Top is left out because its parent is not an area.
            string path = Name;
            AreaModelView parent = ParentModelView as AreaModelView;
            if (parent.ParentModelView is AreaModelView)
            {
                do
                {
                    path = parent.Name + PathProvider.Separator + path;
                    parent = parent.ParentAreaModelView;
                } while (parent.ParentModelView is AreaModelView);
            }
            path = ProjectModelView.GetInstance.Name + PathProvider.Separator + path;
            return path;
        }

        #endregion

        #region EventHandler

        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.DomainObject_PropertyChanged(sender, e);

            // Maps domain property names to the view properties that depend on them. A change to
            // either TCP setting can change which processor is the master. The GPD group and
            // connect bridge changes refresh their wrapped views.
            switch (e.PropertyName)
            {
                case "UseTcpConnection":
                case "TcpAddress":
                    OnPropertyChanged("MasterProcessor");
                    break;

                case "GPDGroup":
                    OnPropertyChanged("GPDGroupModelView");
                    break;
                case "AssignedConnectBridge":
                    OnPropertyChanged("AssignedConnectBridge");
                    break;
            }
        }

        #endregion

        #region ProcessorSystemModelView
        /// <summary>
        /// KEEP IT PRIVATE: otherwise .Count property will give wrong result while we fire System.Collections.Specialized.NotifyCollectionChangedAction.Remove event
        /// </summary>
        private void processorModelViewCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // On Add, the selected domain is notified only when the count reaches 1, meaning the
            // first processor arrived. On Remove, the removed processor is deactivated if it was
            // activated. When the count reaches 0, subsystem certificates are reset, the domain is
            // notified and IPv6 properties are reset.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:

                    if(ProcessorModelViewCollection.Count == 1)
                    {
                        ProjectModelView.GetInstance.SelectedDomainModelView.OnPropertyChanged("IsProcessorAssignedOnAnyProcessorSystem");
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:

                    var processorModelView = e.OldItems[0] as ProcessorModelView;

                    if (processorModelView.IsActivated)
                    {
                        processorModelView.DeactivateDevice();
                    }

                    if (ProcessorModelViewCollection.Count == 0)
                    {
                        ResetSubSystemCertificates();
                        ProjectModelView.GetInstance.SelectedDomainModelView.OnPropertyChanged("IsProcessorAssignedOnAnyProcessorSystem");
                        ResetIPv6Properties();
                    }
                    break;
            }
            // Update the EthernetAssignedItems for all the Processors so that the inactive/unassigned items are updated
            ProcessorModelViewCollection.ToList().ForEach(processor =>
            {
                processor.OnPropertyChanged("EthernetAssignedItems");
                processor.OnPropertyChanged("MaxNumberOfThirdPartyDevicesCanBeAssigned");
                processor.OnPropertyChanged("IsFirstProcessor");
                processor.OnPropertyChanged("IsSystemObjectInstance");
            });
        }

        private void ToggleAllProcessorSelectedState(bool value)
        {
            // ToList takes a snapshot, so the loop does not enumerate the live collection while
            // each processor's setter runs.
            foreach (ProcessorModelView processormodelView in ProcessorModelViewCollection.ToList())
            {
                processormodelView.IsSelectedForTransfer = value;
            }
        }

        private bool EditableIntegrationCommandSetModelViewFilter(object integrationCommandSetModelView)
        {
            // Only sets marked IsEditable pass. The cast throws if an item of another type reaches
            // the filter.
            return ((IntegrationCommandSetModelView)integrationCommandSetModelView).IsEditable;
        }

        private bool FilterTimeClocks(object timeClockModelView)
        {
            // Keeps every time clock except those of the Vacation type.
            return !(((TimeClockModelView)timeClockModelView).TimeClock.TimeClockType == TimeClockType.VacationMode);
        }

        private bool FilterVariable(object timeClockModelView)
        {
            // Excludes logic variables, and variables that have an assigned sensor event handler.
            var varimore = timeClockModelView as VariableModelView;
            return varimore.Type != VariableType.Logic && !varimore.HasAssignedSensorEventHandler;
        }

        private void SortPresets(ObservableCollection<PresetModelView> presetsToSort)
        {
            // Zero or one item needs no sorting. Otherwise a copy is sorted by Name with the
            // default string comparer, and the helper reorders the observable collection to match
            // the copy.
            if (presetsToSort.Count > 1)
            {
                List<PresetModelView> presets = presetsToSort.ToList();
                presets.Sort((x, y) => Comparer<string>.Default.Compare(x.Name, y.Name));
                SharedSceneSortHelper.SortObservableCollectionBasedOnSortedList(presets, presetsToSort);
            }
        }


        #endregion

        public  void ResetSubSystemCertificates()
        {
            ProcessorSystem.ResetSubSystemCertificates();
        }

        protected override bool CanAddToParentList()
        {
            // Returning false keeps this view out of its parent's list. The next override likewise
            // keeps it out of the where-programmed tree.
            return false;
        }

        protected override bool IsSupportedInWhereProgrammedTree()
        {
            return false;
        }

        public override void Delete()
        {
            // Deactivate all activated processors

            foreach (ProcessorModelView processorModelView in ProcessorModelViewCollection.Where(proc => proc.IsActivated))
            {
                processorModelView.DeactivateDevice();
            }

            base.Delete();
        }

        public void ExportIntegrationCommandSets(string filePath)
        {
            // Export and import both go through DomainUtilityFunctions. The import returns its
            // error code unchanged.
            DomainUtilityFunctions.ExportIntegrationCommandSets(ProcessorSystem, filePath);
        }

        public ImportErrorCodeType ImportIntegrationCommandSets(string filePath)
        {
            return DomainUtilityFunctions.ImportIntegrationCommandSets(filePath, ProcessorSystem);
        }
        /// <summary>
        /// Goes through all the defined Processors and validates the DeviceInformationMinor
        /// Parallel Task are created for each processor to ensure better performance.
        /// </summary>
        public bool ValidateLeapVersionOfActivatedProcessors(int compatibleLeapMinorVersion)
        {
            // Starts true and is only ever set to false, by any parallel iteration that sees
            // FirmwareUpgradeRequired. Parallel.ForEach returns after all iterations finish, so
            // every processor is considered. With no activated processor that has a communication
            // client, the result stays true.
            bool isLeapVersionValid = true;
            var processors = ProcessorModelViewCollection.Where(proc => proc.IsActivated && proc.DoesCommunicationClientExist).ToList();
            Parallel.ForEach(processors, processor =>
            {
                if (processor.CheckLeapVersionCompatiblity(compatibleLeapMinorVersion) == ProcessorStatus.FirmwareUpgradeRequired)
                {
                    isLeapVersionValid = false;
                }
            });
            return isLeapVersionValid;
        }

        public void ResetIPv6Properties()
        {
            ProcessorSystem.ResetIPv6Properties();
        }

        public MasterDeviceList GetMasterDeviceList(bool generateNew, bool allowEmpty = false)
        {
            // A deferred query. It is enumerated by Any and again by the Select below, so it
            // reflects the collection at each of those points.
            IEnumerable<ProcessorModelView> processors = GetProcessorsValidForMasterDeviceListUpdate();
            // Without allowEmpty, a missing or empty processor set returns null, and no
            // certificate or allow-list work is done.
            if (!allowEmpty)
            {
                if (processors == null || !processors.Any())
                {
                    return null;
                }
            }

            // Runs before either SetAllowList call, which signs with SubSystemPrivateKeyV2.
            ProcessorSystem.GenerateSubSystemCertificateV2();

            // generateNew always re-signs, with the schema version included. Otherwise an
            // allow-list is signed only when none is stored yet, and that one has no schema
            // version.
            if (generateNew)
            {
                SetAllowList(true);
            }
            else if (ProcessorSystem.ProcWhiteListDuringLastEsclation == null)
            {
                SetAllowList(false);
            }

            // Wraps whatever JWT is stored. That can be one from an earlier call when neither
            // branch above ran.
            SignedWhiteList signedWhiteListDuringLastEscalation = new SignedWhiteList { JWT = ProcessorSystem.ProcWhiteListDuringLastEsclation };
            return new MasterDeviceList
            {
                Devices = processors.Select(proc => proc.GetDeviceDataForMasterDeviceList()).ToList(),
                SignedWhiteList = signedWhiteListDuringLastEscalation
            };
        }

        public IEnumerable<ProcessorModelView> GetProcessorsValidForMasterDeviceListUpdate()
        {
            return ProcessorModelViewCollection.Where(proc => proc.IsValidForMasterDeviceListUpdate);
        }

        private void SetAllowList(bool upconvertingFromLD21)
        {
            // The payload lists the public key of each processor valid for the master device list,
            // plus the issue time in Unix seconds. The schema version is included only when the
            // flag is true.
            WhiteListSignatureJWTPayload whiteListSignaturePayload = new WhiteListSignatureJWTPayload
            {
                WhiteListPublicKeys = ProcessorModelViewCollection.Where(proc => proc.IsValidForMasterDeviceListUpdate).Select(proc => proc.GetWhiteListPublicKey()).ToList(),
                iat = DateTime.UtcNow.ToUnixTimeSeconds(),
                SchemaVersion = upconvertingFromLD21 ? SchemaVersion : null
            };
            // Signed with the subsystem V2 private key. The JWT replaces the one stored on the
            // domain object, and GetMasterDeviceList later reads it back from there.
            ProcessorSystem.ProcWhiteListDuringLastEsclation = JWTUtilities.CreateES384SignedJWT(whiteListSignaturePayload, ProcessorSystem.SubSystemPrivateKeyV2);
        }

        public System.Security.Cryptography.X509Certificates.X509Certificate2 GetSubSystemCertificateV2()
        {
            // Returns the certificate held by the domain object. The next method does the same for
            // the private key that signs the allow-list.
            return ProcessorSystem.SubSystemCertificateV2;
        }

        public byte[] GetSubSystemPrivateKeyV2()
        {
            return ProcessorSystem.SubSystemPrivateKeyV2;
        }
    }
}
