/*
 * Wraps one Link domain object for WPF binding. Most properties read straight from Link, but
 * several things are cached here and then kept current by small deltas: the assigned device nodes,
 * the assigned zones, the activation-summary dictionaries, the firmware-status list, and the
 * activation, ballast and sensor counters. Changes arrive through
 * LinkNodeModelViewCollection_CollectionChanged, when the link node list gains or loses a node,
 * and through DomainObject_PropertyChanged, for response, failure, power and deletion notices.
 * Both handlers route through AddAssignedLinkNode or RemoveUnassignedLinkNode and pass the same
 * deltas up to the owning ProcessorModelView, the owner device's controlling processor, or
 * enclosure and area views. The assign and unassign methods only change Link, so the view-side
 * lists catch up when the collection events arrive. UpdateStatus and UpdateStatusWithoutBallasts
 * layer not-in-database devices and firmware-tool access on top of the base response state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using static Belridor.Gulliver.Infrastructure.CommunicationFramework.Action.ProcessorProtocolActions.EventType.DeviceUploadProgressEvent;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.ModelViews
{
    public partial class LinkModelView : ExtendedRuntimeDomainObjectModelViewBase,
        IParentModelViewType<DomainModelView, Domain>,
        IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>
    {
        /// <summary>
        /// Filled lazily by LinkRefreshRates and only for ColorChase links; for every other link
        /// type it stays null.
        /// </summary>
        private List<LinkRefreshRate> linkRefreshRates;
        /// <summary>
        /// Created on first read from Link.ObservableAssignedLinkNodes. It includes the owner node,
        /// so most consumers in this class skip that node through IsLinkOwner.
        /// </summary>
        private LinkNodeModelViewCollection linkNodeModelViewCollection;
        private ShortFormPropertyAddressMapModelViewCollection shortFormPropertyAddressMapModelViewCollection;
        /// <summary>
        /// Set by SubscribeToLinkTelemetryData and cleared by UnsubscribeToLinkTelemetryData, so an
        /// unsubscribe with no earlier subscribe does nothing.
        /// </summary>
        private bool isTelemetryDataSubscriptionActive;
        private bool isAnyESNDALIAssignedOnLink;

        /// <summary>
        /// Null means the link has not been counted yet. The getter counts once; after that,
        /// UpdateActivatedDevicesCount and RecalculateBallast change it only by deltas.
        /// </summary>
        private int? numberOfActivatedDevices;
        /// <summary>
        /// Starts at zero and changes only through deltas from UpdateActivatedBallastsCount.
        /// RecalculateBallast brings it back in line with the addressed ballasts by applying the
        /// difference.
        /// </summary>
        private int numberOfActivatedBallasts;
        /// <summary>
        /// Null marks the value as stale. Several unassignment paths set it to null so that the
        /// next read recounts it through GetNumberOfAssignedBallastsForLink.
        /// </summary>
        private int? numberOfAssignedBallasts;
        /// <summary>
        /// These two sensor counters move only by deltas, and only when a ProcessorModelView
        /// exists, so the link and processor totals change together.
        /// </summary>
        private int numberOfSensorsActivatedOnQSM;
        private int numberOfSensorsAssignedOnQSM;
        /// <summary>
        /// Cached after the first lookup through OwnerLinkNode that returns a processor; a non-null
        /// value is never looked up again.
        /// </summary>
        private ProcessorModelView processorModelView;
        /// <summary>
        /// Lazily built list of the non-owner nodes that pass CanAssignDeviceNode. Its collection
        /// changes drive the count notices raised in assignedDeviceNodes_CollectionChanged.
        /// </summary>
        private ObservableCollection<LinkNodeModelView> assignedDeviceNodes;
        private ObservableCollection<DeviceNotInDatabaseModelView> notInDatabaseDevices;
        /// <summary>
        /// Created on first read together with a handler that clears the firmware list whenever
        /// this collection changes.
        /// </summary>
        private AssignedAndNotInDatabaseDeviceModelViewCollection devicesAssignedAndNotInDatabase;
        /// <summary>
        /// Zones used by the assigned nodes. It is kept free of duplicates and null entries, and
        /// each zone in it is watched for deletion through zoneModelView_PropertyChanged.
        /// </summary>
        private ObservableList<ZoneModelView> assignedZoneNodes;
        /// <summary>
        /// Cached owner node. It stays null, and the lookup is retried, while Link reports no
        /// owner.
        /// </summary>
        private LinkNodeModelView ownerLinkNode;
        /// <summary>
        /// Summary counts per category. Both dictionaries are created and filled together by
        /// GetDiffrentTypesOfDevices and later adjusted by UpdateDevicesDictionaries; while they
        /// are null, deltas are skipped because the first read counts everything.
        /// </summary>
        private ObservableDictionary<DeviceTypesForActivationSummary, int> numberOfDifferentTypesOfDevicesDictionary;
        private ObservableDictionary<DeviceTypesForActivationSummary, int> numberOfDifferentTypesOfActivatedDevicesDictionary;
        /// <summary>
        /// Built on demand and reset to null by DevicesAssignedAndNotInDatabase_CollectionChanged,
        /// so it always reflects the current assigned and not-in-database list.
        /// </summary>
        private ObservableCollection<DeviceWithStatusForFirmwareUpdates> devicesAssignedAndNotInDatabaseWithFirmwareUpdates;
        private PowerSupplyLinkAssociationModelViewCollection powerSupplyLinkAssociations;
        /// <summary>
        /// Last failure count copied from the runtime object in DomainObject_PropertyChanged;
        /// NumberOfDeviceFailure adds the not-in-database devices to it.
        /// </summary>
        private uint numberOfDeviceFailure;
        /// <summary>
        /// Overwritten with a fresh snapshot on every read of DevicesOnLink.
        /// </summary>
        private LinkAssignableModelViewCollection devicesOnLink;
        /// <summary>
        /// Typed access to the wrapped domain object; every forwarding property below goes through
        /// this cast.
        /// </summary>
        internal Link Link
        {
            get { return (Link)DomainObject; }
        }

        /// <summary>
        /// The power supplies associated with the link, built on first read over its observable associations.
        /// </summary>
        public PowerSupplyLinkAssociationModelViewCollection PowerSupplyLinkAssociations
        {
            get
            {
                if (this.powerSupplyLinkAssociations == null)
                {
                    this.powerSupplyLinkAssociations = new PowerSupplyLinkAssociationModelViewCollection(this.Link.PowerSupplyLinkAssociations, this);
                    this.powerSupplyLinkAssociations.CollectionChanged += powerSupplyLinkAssociations_CollectionChanged;
                }
                return this.powerSupplyLinkAssociations;
            }
        }

        /// <summary>
        /// These limits are read from Link or its LinkInfo on every access; nothing is cached here
        /// and no change notice is raised for them.
        /// </summary>
        public uint MaximumNumberOfSwitchlegs
        {
            get { return Link.MaximumNumberOfLoads; }
        }

        public uint MaximumNumberOfOccVacSensors
        {
            get { return Link.MaximumNumberOfOccVacSensors; }
        }

        public uint MaximumNumberOfDaylightSensors
        {
            get { return Link.MaximumNumberOfDaylightSensors; }
        }

        public uint MaximumNumberOfWallCtrlsAndIRSensors
        {
            get { return Link.MaximumNumberOfWallCtrlsAndIRSensors; }
        }

        public string LinkNameWithArea
        {
            get
            {
                // Example: an area whose FullPath is "Building>Floor 1" and a link named "Link 1"
                // give "Building>Floor 1", then PathProvider.Separator, then "Link 1". The
                // AssociatedArea setter raises a change notice for this value as well.
                return this.Link.AssociatedArea.FullPath + PathProvider.Separator + this.Name;
            }
        }

        public LinkType LinkType
        {
            get
            {
                return Link.LinkInfo.LinkType;
            }
        }

        /// <summary>
        /// Starts from Link.GetMaximumNumberOfLinkNodes, subtracts 1 on shade power or RF links,
        /// and subtracts 4 more when a processor exists whose device class does not allow
        /// repeaters. Example: a base of 100 on an RF link under such a processor gives 100 − 1 − 4
        /// = 95. The arithmetic is unsigned, so the base must be at least the total deducted.
        /// </summary>
        public virtual uint MaximumNumberOfDevices
        {
            get
            {
                uint maxNumberOfDevices = Link.GetMaximumNumberOfLinkNodes();
                //Since in other areas shade link maximum number of devices = 63 is being used, we want this to remain as 63 in Constant class. 
                //Thus using 62 for H22 and KDD shades only. 
                if (this.IsShadePowerLink || this.IsRFLink)
                {
                    maxNumberOfDevices -= 1;
                }

                //Decrementing by 4 because first 4 devices will be considered as repeaters in all rest link.
                if (this.ProcessorModelView != null && !DeviceClassUtility.IsRepeatersAllowed(this.ProcessorModelView.DeviceClassType))
                {
                    maxNumberOfDevices -= 4;
                }
                return maxNumberOfDevices;
            }
        }

        public uint MaximumNumberOfPropertyAddresses
        {
            get { return Link.LinkInfo.MaximumNumberOfPropertyAddresses; }
        }

        public uint MaximumNumberOfZones
        {
            get { return Link.MaximumNumberOfZones; }
        }

        public uint MaximumNumberOfDMXInterface
        {
            get { return Link.MaximumNumberOfDMXInterface; }
        }

        /// <summary>
        /// Writes straight through to Link; this view raises no change notice, so bindings depend
        /// on the domain object's own notifications.
        /// </summary>
        public ushort? SubnetAddress
        {
            get { return Link.SubnetAddress; }
            set { Link.SubnetAddress = value; }
        }

        /// <summary>
        /// Same pass-through rule as SubnetAddress: the value is stored on Link and no change
        /// notice is raised here.
        /// </summary>
        public byte? SystemRFChannel
        {
            get { return Link.SystemRFChannel; }
            set { Link.SystemRFChannel = value; }
        }

        /// <summary>
        /// Read-only here; the repeater count is owned by Link.
        /// </summary>
        public byte? NumberOfRepeaters
        {
            get { return this.Link.NumberOfRepeaters; }
        }

        /// <summary>
        /// Gets Link RuntimeDomainObject
        /// </summary>
        internal Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.LinkRuntimeDomainObject LinkRuntimeDomainObject
        {
            get
            {
                // Assumes the runtime object is a LinkRuntimeDomainObject. Telemetry subscription,
                // state refresh and the failure count all go through this cast.
                return (LinkRuntimeDomainObject)RuntimeDomainObject;
            }
        }

        /// <summary>
        /// Gets UpdateProgress
        /// </summary>
        public byte UpdateProgress
        {
            get
            {
                // Read from the runtime object on each access; callers that want change notices
                // attach through SubscribeToLinkTelemetryData.
                return LinkRuntimeDomainObject.UpdateProgress;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [is rf link].
        /// </summary>
        /// <value><c>true</c> if [is rf link]; otherwise, <c>false</c>.</value>
        public bool IsRFLink
        {
            get { return Link.IsRFLink; }
        }

        /// <summary>
        /// Gets a value indicating whether [is shade power link].
        /// </summary>
        /// <value><c>true</c> if [is shade power link]; otherwise, <c>false</c>.</value>
        public bool IsShadePowerLink
        {
            get { return Link.IsShadePowerLink; }
        }

        /// <summary>
        /// Gets a value indicating whether is din rail processor first link.
        /// </summary>
        /// <value><c>true</c> if is din rail processor first link; otherwise, <c>false</c>.</value>
        public bool IsDinRailProcessorFirstLink
        {
            get { return Link.IsDinRailProcessorFirstLink; }
        }

        /// <summary>
        /// Gets a value indicating whether is first link of QP2.
        /// </summary>
        /// <value><c>true</c> if is first link of QP2; otherwise, <c>false</c>.</value>
        public bool IsFirstLinkOfQP2
        {
            get { return Link.IsFirstLinkOfQP2; }
        }

        /// <summary>
        /// Gets a value indicating whether [is dbi link].
        /// </summary>
        /// <value><c>true</c> if [is dbi link]; otherwise, <c>false</c>.</value>
        public bool IsDbiLink
        {
            get { return Link.IsDbiLink; }
        }

        /// <summary>
        /// Gets a value indicating whether [is DMX link].
        /// </summary>
        /// <value><c>true</c> if [is DMX link]; otherwise, <c>false</c>.</value>
        public bool IsDMXLink
        {
            get { return Link.IsDMXLink; }
        }

        /// <summary>
        /// Gets a value indicating whether [is DMX input link].
        /// </summary>
        /// <value><c>true</c> if [is DMX input link]; otherwise, <c>false</c>.</value>
        public bool IsDMXInputLink
        {
            get { return Link.IsDMXInputLink; }
        }

        public uint MaxDaylightSensorsProgrammedOnEcoLoop
        {
            get { return Link.LinkInfo.MaxDaylightSensorsProgrammedOnEcoLoop; }
        }

        /// <summary>
        /// Gets or sets the related <see cref="Area"/> of this <see cref="Link"/>.
        /// </summary>
        /// <value>associated <see cref="Area"/></value>
        public Area AssociatedArea
        {
            get
            {
                return Link.AssociatedArea;
            }

            set
            {
                // Acts only when the area really changes. CanUpdateAssociatedArea may ask the user
                // and unassign every device on the link first.
                if (AssociatedArea != value)
                {
                    // If the user declines, the area is not moved. The notices below still fire,
                    // so bound controls re-read and show the unchanged area.
                    if (CanUpdateAssociatedArea())
                    {
                        // The new area's AssignLink performs the move; this view only raises the
                        // notices afterwards.
                        value.AssignLink(this.Link);
                    }

                    this.OnPropertyChanged("AssociatedArea");
                    this.OnPropertyChanged("LinkNameWithArea");
                }
            }
        }

        public AreaModelView AssociatedAreaModelView
        {
            get
            {
                // Looked up in ModelViewCache on every read and not stored, so the result always
                // follows Link.AssociatedArea.
                return ModelViewCache.GetModelView<AreaModelView>(Link.AssociatedArea);
            }
        }

        public bool CanHaveSameRFFrequency
        {
            get { return this.Link.CanHaveSameRFFrequency; }
        }

        public bool CanAssignRepeater(LinkNodeModelView linkNodeModel)
        {
            // These checks forward the wrapped LinkNode to Link, which decides whether the
            // repeater or wireless shade may be assigned.
            return Link.CanAssignRepeater(linkNodeModel.LinkNode);
        }

        public bool CanAssignQSWirelessShade(LinkNodeModelView linkNodeModel)
        {
            return Link.CanAssignQSWirelessShade(linkNodeModel.LinkNode);
        }

        /// <summary>
        /// determines whether any activatables are assigned on link
        /// for e.g. keypads, HU
        /// </summary>
        /// <returns></returns>
        public bool IsAnyActivatedActivatablesAssignedOnLink()
        {

            return Link.IsAnyActivatedActivatablesAssignedOnLink();
        }

        private bool CanUpdateAssociatedArea()
        {
            // Returns true at once when the link has no devices. Otherwise the user is asked
            // through the message dialog service: a Close result is taken as consent, and every
            // device is unassigned before true is returned. Any other result returns false and
            // leaves all assignments untouched.
            bool result = true;

            // If this link have any devices assigned to it
            if (this.DevicesOnLink.Count > 0)
            {
                string message = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DoYouWantToChangeTheAreaOfLink);
                if (Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowContinueCancel(message, null, CustomDialogProminentButton.Second, CustomDialogIcons.Question) == CustomDialogResults.Continue)
                {
                    // Copied into a fixed list so the loop walks stable items while the
                    // unassignments below change what the link holds.
                    List<DeviceModelViewBase> devices = this.DevicesOnLink.OfType<DeviceModelViewBase>().ToList();
                    foreach (DeviceModelViewBase deviceModelView in devices)
                    {
                        if (devices.Contains(deviceModelView))
                        {
                            // Power supplies are attached through AssignPowerSupplyDevice rather
                            // than as link nodes, so they are detached with the matching power
                            // supply call.
                            if ((deviceModelView.EnclosureDeviceInfo != null) && (deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType.IsPowerSupply()))
                            {
                                this.UnassignPowerSupplyDevice(deviceModelView);
                            }
                            else
                            {
                                // Goes through the node responsible for link assignment, so the
                                // enclosure rules in UnassignLinkNode, such as whole-enclosure or
                                // sibling unassignment, still apply.
                                this.UnassignLinkNode(deviceModelView.LinkNodeResponsibleForLinkAssignment);
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the owner link node.
        /// </summary>
        public LinkNodeModelView OwnerLinkNode
        {
            get
            {
                // Only a successful lookup is cached. While the link has no owner, every read asks
                // Link again.
                if (this.ownerLinkNode == null)
                {
                    LinkNode linkNode = this.Link.GetOwnerLinkNode();
                    if (linkNode != null)
                    {
                        this.ownerLinkNode = LinkNodeModelView.GetModelView(linkNode);
                    }
                }

                return this.ownerLinkNode;
            }
        }

        public ObservableDictionary<DeviceTypesForActivationSummary, int> NumberOfDifferentTypesOfDevicesDictionary
        {
            get
            {
                // The first read of either dictionary builds both of them in one pass.
                if (this.numberOfDifferentTypesOfDevicesDictionary == null)
                {
                    this.GetDiffrentTypesOfDevices();
                }

                return this.numberOfDifferentTypesOfDevicesDictionary;
            }
        }

        public ObservableDictionary<DeviceTypesForActivationSummary, int> NumberOfDifferentTypesOfActivatedDevicesDictionary
        {
            get
            {
                if (this.numberOfDifferentTypesOfActivatedDevicesDictionary == null)
                {
                    this.GetDiffrentTypesOfDevices();
                }

                return this.numberOfDifferentTypesOfActivatedDevicesDictionary;
            }
        }

        /// <summary>
        /// Gets the assigned device node models on link.
        /// </summary>
        public ObservableCollection<LinkNodeModelView> AssignedDeviceNodes
        {
            get
            {
                // Built once and then kept current by add and remove calls from the
                // collection-change handlers instead of being rebuilt.
                if (this.assignedDeviceNodes == null)
                {
                    this.assignedDeviceNodes = this.GetAssignedDeviceNodes();
                    this.assignedDeviceNodes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.assignedDeviceNodes_CollectionChanged);
                    // The first build also asks the processor to re-read its assigned device
                    // counts, which depend on this list.
                    if (this.ProcessorModelView != null)
                    {
                        this.ProcessorModelView.OnPropertyChanged("AssignedDeviceCount");
                        this.ProcessorModelView.OnPropertyChanged("AssignedNonRepeaterDevicesCount");
                    }
                }

                return this.assignedDeviceNodes;
            }
        }

        public ObservableCollection<LinkNodeModelView> AssignedDeviceNodesOnH48Q96Link
        {
            get
            {
                // Returns a new collection on every read, so it does not follow later changes;
                // RaisePropertyChangeForH48Link tells bindings when to read it again. Other link
                // types get an empty collection.
                ObservableCollection<LinkNodeModelView> LinkNodeModelViews = new ObservableCollection<LinkNodeModelView>();

                // Only QuantumHighBayLink gathers nodes: it takes this link's nodes whose device
                // is a WiredDimmer or QEDWiredInterface enclosure device.
                if (this.LinkType == LinkType.QuantumHighBayLink)
                {
                    List<LinkNodeModelView> QEDWiredDimmerLinkNodeModelViews = this.LinkNodeModelViewCollection.Where(p => (p.DeviceModelView is EnclosureDeviceModelView) &&
                                                                                                  ((p.DeviceModelView as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.WiredDimmer ||
                                                                                                  (p.DeviceModelView as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.QEDWiredInterface)).ToList();

                    if (QEDWiredDimmerLinkNodeModelViews != null)
                    {
                        foreach (LinkNodeModelView QEDWiredDimmerLinkNodeModelView in QEDWiredDimmerLinkNodeModelViews)
                        {
                            // For each such device, follows the links its owner nodes own and
                            // keeps the nodes there that report IsH48LinkSupportedDevice. Example:
                            // two wired dimmers whose own links hold 3 and 2 supported devices
                            // give 5 entries.
                            foreach (LinkNodeModelView currentLinkNodeModelView in QEDWiredDimmerLinkNodeModelView.DeviceModelView.LinkNodeModelViewCollection.Where(deviceLinkNode => deviceLinkNode.IsLinkOwner).SelectMany(p => p.DeviceNodesOnAssignedLink).Where(p => p.IsH48LinkSupportedDevice).ToList())
                            {
                                LinkNodeModelViews.Add(currentLinkNodeModelView);
                            }
                        }
                    }
                }

                return LinkNodeModelViews;
            }
        }

        /// <summary>
        /// Gets the assigned device node models on link.
        /// </summary>
        public ObservableCollection<LinkNodeModelView> AssignedQEDShadeNodesOnH48Q96Link
        {
            get
            {
                // Narrows the H48/Q96 set to nodes whose own link type is
                // QuantumEnclosedDriverWiredLink; it is rebuilt on every read like its source.
                ObservableCollection<LinkNodeModelView> LinkNodeModelViews = new ObservableCollection<LinkNodeModelView>();

                foreach (LinkNodeModelView linkNode in this.AssignedDeviceNodesOnH48Q96Link.Where(linkNode => linkNode.LinkType == LinkType.QuantumEnclosedDriverWiredLink).ToList())
                {
                    LinkNodeModelViews.Add(linkNode);
                }

                return LinkNodeModelViews;
            }
        }

        /// <summary>
        /// Gets the assigned device node models on link.
        /// </summary>
        public ObservableCollection<LinkNodeModelView> AssignedQEDInterfaceNodesOnH48Q96Link
        {
            get
            {
                // Unlike the two filters beside it, this returns this link's own QEDWiredInterface
                // nodes, not the nodes on the links those devices own.
                ObservableCollection<LinkNodeModelView> LinkNodeModelViews = new ObservableCollection<LinkNodeModelView>();

                if (this.LinkType == LinkType.QuantumHighBayLink)
                {
                    List<LinkNodeModelView> QEDWiredDimmerLinkNodeModelViews = this.LinkNodeModelViewCollection.Where(p => (p.DeviceModelView is EnclosureDeviceModelView) &&
                                                                                                  ((p.DeviceModelView as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.QEDWiredInterface)).ToList();

                    if (QEDWiredDimmerLinkNodeModelViews != null)
                    {
                        foreach (LinkNodeModelView QEDWiredDimmerLinkNodeModelView in QEDWiredDimmerLinkNodeModelViews)
                        {
                            LinkNodeModelViews.Add(QEDWiredDimmerLinkNodeModelView);
                        }
                    }
                }

                return LinkNodeModelViews;
            }
        }

        /// <summary>
        /// Gets the assigned device node models on link.
        /// </summary>
        public ObservableCollection<LinkNodeModelView> AssignedWiredDimmerNodesOnH48Q96Link
        {
            get
            {
                // Narrows the H48/Q96 set to nodes whose own link type is WiredDimmerLink.
                ObservableCollection<LinkNodeModelView> LinkNodeModelViews = new ObservableCollection<LinkNodeModelView>();

                foreach (LinkNodeModelView linkNode in this.AssignedDeviceNodesOnH48Q96Link.Where(linkNode => linkNode.LinkType == LinkType.WiredDimmer).ToList())
                {
                    LinkNodeModelViews.Add(linkNode);
                }

                return LinkNodeModelViews;
            }
        }

        public int NumberOfActivatedDevicesOnH48Q96Link
        {
            get
            {
                // Each of these counts rebuilds AssignedDeviceNodesOnH48Q96Link, so the cost grows
                // with the number of nodes on every sub-link.
                return this.AssignedDeviceNodesOnH48Q96Link.Count(p => p.DeviceModelView.IsActivated);
            }
        }

        public int NumberOfActivatedWiredDimmerOnH48Q96Link
        {
            get
            {
                return this.AssignedDeviceNodesOnH48Q96Link.Count(p => p.LinkType == LinkType.WiredDimmer && p.DeviceModelView.IsActivated);
            }
        }

        public int NumberOfActivatedQEDShadesOnH48Q96Link
        {
            get
            {
                return this.AssignedDeviceNodesOnH48Q96Link.Count(p => p.LinkType == LinkType.QuantumEnclosedDriverWiredLink && p.DeviceModelView.IsActivated);
            }
        }

        /// <summary>
        /// Gets devices assigned to this link
        /// </summary>
        public LinkAssignableModelViewCollection DevicesOnLink
        {
            get
            {
                // Makes a new snapshot of Link.DevicesOnLink on every read. Reading Count and then
                // iterating therefore uses two separate snapshots.
                this.devicesOnLink = new LinkAssignableModelViewCollection(new BelridorObservableReadOnlyCollection<ILinkAssignable>(this.Link.DevicesOnLink.ToList(), this.Link, "DevicesAssignedOnLink"), this);
                return this.devicesOnLink;
            }
        }

        public ObservableCollection<ILinkAssignableModelView> FilteredDeviceOnLink
        {
            get
            {
                // TrimShade devices are always left out. On shade power links and on the first
                // link of QP2, processors are removed as well.
                var filteredlist = DevicesOnLink.Where(device => device.ObjectType != ObjectType.TrimShade).ToList();
                if (IsShadePowerLink || IsFirstLinkOfQP2)
                {
                    filteredlist.RemoveAll(device => device.IsProcessor);
                }
                return new ObservableCollection<ILinkAssignableModelView>(filteredlist);
            }
        }

        /// <summary>
        /// Gets ObservableCollection devices not in database.
        /// </summary>
        public ObservableCollection<DeviceNotInDatabaseModelView> NotInDatabaseDevices
        {
            get
            {
                // Created empty on first read. BuildNotInDataBaseCollection refills this same
                // instance in place, so bound controls keep their reference.
                if (this.notInDatabaseDevices == null)
                {
                    this.notInDatabaseDevices = new ObservableCollection<DeviceNotInDatabaseModelView>();
                }

                return this.notInDatabaseDevices;
            }
        }

        /// <summary>
        /// Gets or sets Observable collection of devices assigned and not in database
        /// </summary>
        public AssignedAndNotInDatabaseDeviceModelViewCollection DevicesAssignedAndNotInDatabase
        {
            get
            {
                if (this.devicesAssignedAndNotInDatabase == null)
                {
                    this.devicesAssignedAndNotInDatabase = new AssignedAndNotInDatabaseDeviceModelViewCollection(this);
                    // Detaching before attaching leaves at most one subscription of the handler on
                    // the collection.
                    this.devicesAssignedAndNotInDatabase.CollectionChanged -= this.DevicesAssignedAndNotInDatabase_CollectionChanged;
                    this.devicesAssignedAndNotInDatabase.CollectionChanged += this.DevicesAssignedAndNotInDatabase_CollectionChanged;
                }

                return this.devicesAssignedAndNotInDatabase;
            }
        }

        private void DevicesAssignedAndNotInDatabase_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Dropping the cached list makes the next read rebuild it from the collection's
            // current contents.
            this.devicesAssignedAndNotInDatabaseWithFirmwareUpdates = null;
            this.RaisePropertyChangedEvent("DevicesAssignedAndNotInDatabaseWithFirmwareUpdates");
        }

        /// <summary>
        /// Gets or sets Observable collection of devices assigned and not in database
        /// </summary>
        public ObservableCollection<DeviceWithStatusForFirmwareUpdates> DevicesAssignedAndNotInDatabaseWithFirmwareUpdates
        {
            get
            {
                if (this.devicesAssignedAndNotInDatabaseWithFirmwareUpdates == null)
                {
                    // Every item gets an Undefined entry. A LinkNodeModelView whose device is
                    // activated also gets a second, FirmwareToolAccess entry right after it.
                    // Example: three items, one of them an activated link node, produce four
                    // entries.
                    this.devicesAssignedAndNotInDatabaseWithFirmwareUpdates = new ObservableCollection<DeviceWithStatusForFirmwareUpdates>();
                    foreach (ModelViewBase item in this.DevicesAssignedAndNotInDatabase)
                    {
                        this.devicesAssignedAndNotInDatabaseWithFirmwareUpdates.Add(new DeviceWithStatusForFirmwareUpdates(item, DeviceResponseStateEnum.Undefined));
                        LinkNodeModelView linkNodeModelView = item as LinkNodeModelView;
                        if (linkNodeModelView != null && linkNodeModelView.DeviceModelView != null && linkNodeModelView.DeviceModelView.IsActivated)
                        {
                            this.devicesAssignedAndNotInDatabaseWithFirmwareUpdates.Add(new DeviceWithStatusForFirmwareUpdates(item, DeviceResponseStateEnum.FirmwareToolAccess));
                        }
                    }
                }

                return this.devicesAssignedAndNotInDatabaseWithFirmwareUpdates;
            }
        }

        public double TotalPowerSupplyAvailableOnLink
        {
            get
            {
                double totalPowerSupply = 0;
                // On shade power links and on the first link of QP2, the remaining supply of every
                // processor associated with the link is taken off the link total. Example: a link
                // total of 10 and one processor association with 3 remaining gives 7. Other links
                // return the link total unchanged.
                if (this.IsShadePowerLink || IsFirstLinkOfQP2)
                {
                    // Get the total power suppy of links
                    totalPowerSupply = this.Link.TotalPowerSupplyAvailableOnLink - this.Link.PowerSupplyLinkAssociations.Where(psla => (psla.BelridorParent as DomainDeviceBase).IsProcessor == true).Sum(psla => (psla.BelridorParent as DomainDeviceBase).GetRemainingPowerSupply(this.Link));
                }
                else
                {
                    totalPowerSupply = this.Link.TotalPowerSupplyAvailableOnLink;
                }

                return totalPowerSupply;
            }
        }

        public double TotalPowerConsumedOnLink
        {
            get
            {
                return this.Link.TotalPowerConsumedOnLink;
            }
        }

        public double TotalPowerRequiredByDevicesOnLink
        {
            get
            {
                return this.Link.TotalPowerRequiredByDevicesOnLink;
            }
        }

        public bool IsAnyPowerSupplyExceededLimit
        {
            get
            {
                return this.Link.IsAnyPowerSupplyExceededLimit;
            }
        }

        public bool RequiresTTapLink
        {
            get
            {
                return this.Link.RequiresTTapLink;
            }
        }

        public int DevicesNotAssignedToPowerSupply
        {
            get
            {
                // Counts the non-owner nodes that are assigned to a link and whose parent is a
                // DomainDeviceBase that draws power from the link (PowerDrawFromLink > 0) but has
                // no power supply output. DomainObject_PropertyChanged re-raises this value when
                // either power total changes.
                return this.Link.ObservableAssignedLinkNodes.Where(linkNode => linkNode.LinkNodeInfo.IsLinkOwner == false && linkNode.LinkAssignedTo != null)
                    .Select(p => p.BelridorParent)
                    .OfType<DomainDeviceBase>()
                    .Count(p => p.PowerDrawFromLink > 0 && p.PowerSupplyOutputAssignedTo == null);
            }
        }

        public override string FullPathWithoutAreaWithAngleSeparator
        {
            get
            {
                // Example: a grandparent view named "P1" and a link named "Link 1" give "P1 > Link
                // 1", formatted with the current culture.
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0} >" + " {1}", this.ParentModelView.ParentModelView.Name, this.Name);
            }
        }

        /// <summary>
        /// Gets devices assigned from the link.
        /// </summary>
        private ObservableCollection<LinkNodeModelView> GetAssignedDeviceNodes()
        {
            // Keeps the order of LinkNodeModelViewCollection. It skips the owner node and every
            // node that CanAssignDeviceNode rejects, which is the same rule AddAssignedLinkNode
            // and RemoveUnassignedLinkNode follow.
            ObservableCollection<LinkNodeModelView> linkNodeModelViews = new ObservableCollection<LinkNodeModelView>();

            foreach (LinkNodeModelView currentLinkNodeModelView in this.LinkNodeModelViewCollection)
            {
                if (!currentLinkNodeModelView.IsLinkOwner)
                {
                    if (CanAssignDeviceNode(currentLinkNodeModelView))
                    {
                        linkNodeModelViews.Add(currentLinkNodeModelView);
                    }
                }
            }

            return linkNodeModelViews;
        }

        private void assignedDeviceNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The link's own count notices are always raised; the H48/Q96 collection notice is
            // raised only for QuantumHighBayLink.
            this.OnPropertyChanged("NumberOfAssignedDevices");
            this.OnPropertyChanged("NumberOfAssignedZones");
            this.OnPropertyChanged("NumberOfOccupiedZoneSlotsOnLink");
            this.OnPropertyChanged("NumberOfAssignedLoads");
            this.OnPropertyChanged("NumberOfAssignedDevicesFiltered");
            this.OnPropertyChanged("SystemRFChannel");
            if (this.LinkType == LinkType.QuantumHighBayLink)
            {
                this.OnPropertyChanged("AssignedDeviceNodesOnH48Q96Link");
            }

            // In the Designer product the handler stops here, so owner-node and processor notices
            // are raised only in other products.
            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                return;
            }

            LinkNodeModelView ownerLinkNodeModelView = this.OwnerLinkNode;
            if (ownerLinkNodeModelView != null)
            {
                ownerLinkNodeModelView.OnPropertyChanged("DeviceNodesOnAssignedLink");
                ownerLinkNodeModelView.OnPropertyChanged("DeviceNodesOnAssignedLinkFiltered");

            }
            if (this.ProcessorModelView != null)
            {
                this.ProcessorModelView.OnPropertyChanged("NumberOfAssignedDevices");
                this.ProcessorModelView.OnPropertyChanged("AssignedDeviceCount");
                this.ProcessorModelView.OnPropertyChanged("AssignedNonRepeaterDevicesCount");
            }
        }

        private void powerSupplyLinkAssociations_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset raise nothing. For each
            // added or removed association, the parent of its power supply device is told to
            // re-read AssignedTo and AreAllContainedDevicesAssigned.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                this.RaisePropertyChangedEvent("DeviceCountOnLink");
                if (e.NewItems != null)
                {
                    foreach (PowerSupplyLinkAssociationModelView newPowerSupplyLinkAssociation in e.NewItems)
                    {
                        newPowerSupplyLinkAssociation.ParentPowerSupplyDevice.ParentModelView.OnPropertyChanged("AssignedTo");
                        newPowerSupplyLinkAssociation.ParentPowerSupplyDevice.ParentModelView.OnPropertyChanged("AreAllContainedDevicesAssigned");
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.RaisePropertyChangedEvent("DeviceCountOnLink");
                if (e.OldItems != null)
                {
                    foreach (PowerSupplyLinkAssociationModelView newPowerSupplyLinkAssociation in e.OldItems)
                    {
                        newPowerSupplyLinkAssociation.ParentPowerSupplyDevice.ParentModelView.OnPropertyChanged("AssignedTo");
                        newPowerSupplyLinkAssociation.ParentPowerSupplyDevice.ParentModelView.OnPropertyChanged("AreAllContainedDevicesAssigned");
                    }
                }
            }
        }

        /// <summary>
        /// Gets the link info from DomainObject
        /// </summary>
        /// <value>The link info.</value>
        public LinkInfo LinkInfo
        {
            get
            {
                return this.Link.LinkInfo;
            }
        }

        /// <summary>
        /// Gets the assigned zone node models from link.
        /// </summary>
        public ObservableList<ZoneModelView> AssignedZoneNodes
        {
            get
            {
                // Built once and then kept current by adds and removes from the node and zone
                // handlers; ReCalculateAssignedZones clears and refills it.
                if (this.assignedZoneNodes == null)
                {
                    this.assignedZoneNodes = this.GetAssignedZoneNodes();
                    this.assignedZoneNodes.CollectionChanged += new NotifyCollectionChangedEventHandler(this.assignedZoneNodes_CollectionChanged);
                }

                return this.assignedZoneNodes;
            }
        }

        /// <summary>
        /// Gets zones assigned to the link.
        /// </summary>
        private ObservableList<ZoneModelView> GetAssignedZoneNodes()
        {
            // Starts from an empty list, so the duplicate checks in AddZonesToCollection only
            // guard against zones shared by several nodes.
            ObservableList<ZoneModelView> zoneCollection = new ObservableList<ZoneModelView>();
            this.AddZonesToCollection(zoneCollection);
            return zoneCollection;
        }

        private void AddZonesToCollection(ObservableList<ZoneModelView> zoneCollection)
        {
            // For each non-owner node, takes the emitter zone of a smart lamp parent or the
            // device's non-shade zones. Each non-null zone not already in the target is queued,
            // and all queued zones are added in one AddRange at the end.
            int linkNodeModelViewCount = this.LinkNodeModelViewCollection.Count;
            List<ZoneModelView> zonesToBeAdded = new List<ZoneModelView>();
            for (int linkNodeIndex = 0; linkNodeIndex < linkNodeModelViewCount; linkNodeIndex++)
            {
                LinkNodeModelView currentLinkNodeModelView = this.LinkNodeModelViewCollection[linkNodeIndex];

                if (!currentLinkNodeModelView.IsLinkOwner)
                {
                    List<ZoneModelView> zoneList = new List<ZoneModelView>();
                    SmartLampModelView smartLampModelView = currentLinkNodeModelView.ParentModelView as SmartLampModelView;
                    if (smartLampModelView != null)
                    {
                        zoneList.Add(smartLampModelView.EmitterModelView.AssociatedZone);
                    }
                    else
                    {
                        DeviceModelViewBase deviceModelViewBase = currentLinkNodeModelView.DeviceModelView as DeviceModelViewBase;

                        if (deviceModelViewBase != null)
                        {
                            zoneList.AddRange(deviceModelViewBase.AssignedNonShadeZones);
                        }
                    }

                    foreach (ZoneModelView zoneModelView in zoneList)
                    {
                        // Checking both the target and the queue keeps a zone shared by several
                        // nodes from being listed twice.
                        if (zoneModelView != null && !zoneCollection.Contains(zoneModelView) && !zonesToBeAdded.Contains(zoneModelView))
                        {
                            zonesToBeAdded.Add(zoneModelView);
                            // Detaching before attaching keeps a single subscription even when the
                            // same zone is collected again by ReCalculateAssignedZones.
                            zoneModelView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                            zoneModelView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                            foreach (IZonableModelView zoneNode in zoneModelView.AssociatedZonableModelViewCollection)
                            {
                                // Every zonable in the zone is detached first, and only those
                                // whose AssociatedBallastLink is this link are watched again, so
                                // loads on other links raise nothing here.
                                zoneNode.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.Zonable_PropertyChanged);
                                if (zoneNode.AssociatedBallastLink == this)
                                {
                                    zoneNode.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Zonable_PropertyChanged);
                                }
                            }
                        }
                    }
                }
            }

            zoneCollection.AddRange(zonesToBeAdded);
        }

        private void Zonable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles loads moving between zones and loads being deleted; other property changes
            // are ignored.
            IZonableModelView zoneNode = sender as IZonableModelView;
            switch (e.PropertyName)
            {
                case "AssociatedZone":
                    // Removes at most one zone per change: the first listed zone that no longer
                    // has any load on this link. Example: a load moves from zone A to zone B and
                    // was A's only load on this link, so A is removed and B is added.
                    ZoneModelView previousZoneModelView = this.AssignedZoneNodes.FirstOrDefault(zoneNode => zoneNode.AssociatedZonableModelViewCollection.All(load => load.AssociatedBallastLink != this));
                    if (previousZoneModelView != null)
                    {
                        this.AssignedZoneNodes.Remove(previousZoneModelView);
                    }

                    ZoneModelView zoneModelView = zoneNode.AssociatedZone;
                    if (zoneModelView != null)
                    {
                        // Matches by Id rather than by reference, so a second view object for an
                        // already listed zone is not added.
                        if (!this.AssignedZoneNodes.Any(zoneNode => zoneNode.Id == zoneModelView.Id))
                        {
                            this.AssignedZoneNodes.Add(zoneModelView);
                            zoneModelView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                            zoneModelView.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                        }
                    }

                    break;
                case "IsDeleted":
                    // A deleted load is only detached; the zone lists are left to the zone and
                    // node handlers.
                    zoneNode.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.Zonable_PropertyChanged);
                    break;
            }
        }

        private void zoneModelView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A deleted zone is dropped from the list and detached, and the list notice is raised
            // explicitly.
            if (e.PropertyName == "IsDeleted")
            {
                ZoneModelView zoneModelView = (ZoneModelView)sender;
                this.AssignedZoneNodes.Remove(zoneModelView);
                zoneModelView.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                this.OnPropertyChanged("AssignedZoneNodes");
            }
        }

        private void assignedZoneNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Zone counts are re-raised on every change; the owner-node and processor notices
            // below are skipped in the Designer product.
            this.OnPropertyChanged("NumberOfAssignedZones");
            this.OnPropertyChanged("NumberOfOccupiedZoneSlotsOnLink");
            this.OnPropertyChanged("NumberOfAssignedLoads");

            if (GulliverConfiguration.Instance.ProductType == ProductType.Designer)
            {
                return;
            }

            LinkNodeModelView ownerLinkNodeModelView = this.OwnerLinkNode;
            if (ownerLinkNodeModelView != null)
            {
                ownerLinkNodeModelView.OnPropertyChanged("ZoneNodesOnAssignedLink");
            }
            if (this.ProcessorModelView != null)
            {
                this.ProcessorModelView.OnPropertyChanged("NumberOfAssignedZones");
            }

            // The list notice is raised only for Add and Remove. The Clear in
            // ReCalculateAssignedZones produces a Reset, which does not raise it here.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove)
            {
                this.OnPropertyChanged("AssignedZoneNodes");
            }
        }

        internal void ReCalculateAssignedZones()
        {
            // For the product types checked here and with no processor above this link, the
            // recount is handed to the link of the first owner node's communications master, and
            // this link's list is left as it is.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3() && this.ProcessorModelView == null)
            {
                foreach (LinkNodeModelView linkNodeModelView in this.LinkNodeModelViewCollection)
                {
                    if (linkNodeModelView.IsLinkOwner)
                    {
                        if (linkNodeModelView.DeviceModelView?.LinkToCommunicationsMasterDevice != null)
                        {
                            linkNodeModelView.DeviceModelView.LinkToCommunicationsMasterDevice.ReCalculateAssignedZones();
                            break;
                        }
                    }
                }
            }
            else
            {
                // Clearing first means AddZonesToCollection's Contains checks see an empty list,
                // so every current zone is collected again.
                this.AssignedZoneNodes.Clear();
                this.AddZonesToCollection(this.AssignedZoneNodes);
            }

            // The project-level flag depends on link types across the project, so it is re-raised
            // after every recount in the product types checked here.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                ProjectModelView.GetInstance.OnPropertyChanged("IsQSDbiOrPowerPanelLinkTypesInProject");
            }
        }

        public LinkNodeModelViewCollection LinkNodeModelViewCollection
        {
            get
            {
                if (this.linkNodeModelViewCollection == null)
                {
                    // Wraps Link.ObservableAssignedLinkNodes once; later changes reach this class
                    // through the collection-change handler.
                    this.linkNodeModelViewCollection = new LinkNodeModelViewCollection(this.Link.ObservableAssignedLinkNodes, this);
                }

                return this.linkNodeModelViewCollection;
            }
        }

        public ShortFormPropertyAddressMapModelViewCollection ShortFormPropertyAddressMapModelViewCollection
        {
            get
            {
                if (this.shortFormPropertyAddressMapModelViewCollection == null)
                {
                    // Wraps Link.ObservableAssignedShortFormPropertyAddressMaps once, like
                    // LinkNodeModelViewCollection.
                    this.shortFormPropertyAddressMapModelViewCollection = new ShortFormPropertyAddressMapModelViewCollection(this.Link.ObservableAssignedShortFormPropertyAddressMaps, this);
                }

                return this.shortFormPropertyAddressMapModelViewCollection;
            }
        }

        /// <summary>
        /// Gets the number of assigned devices on link.
        /// </summary>
        public int NumberOfAssignedDevices
        {
            get
            {
                // Counts AssignedDeviceNodes, so the owner node and any node rejected by
                // CanAssignDeviceNode are excluded.
                return this.AssignedDeviceNodes.Count;
            }
        }

        /// <summary>
        /// Gets the number of assigned devices on link for storing in .dat file.
        /// </summary>
        public int NumberOfAssignedDevicesFiltered
        {
            get
            {
                // Only nodes whose activatable parent supports activation are counted, which is
                // the same filter the summary dictionaries use.
                return this.AssignedDeviceNodes.Count(deviceLinkNode => deviceLinkNode.ActivatableParentModelView.IsActivationSupported);
            }
        }

        /// <summary>
        /// Gets the number of assigned zones on link.
        /// </summary>
        public int NumberOfAssignedZones
        {
            get
            {
                return this.AssignedZoneNodes.Count;
            }
        }

        /// <summary>
        /// Gets the number of occupied zone slots on link.
        /// </summary>
        public int NumberOfOccupiedZoneSlotsOnLink
        {
            get
            {
                return this.Link.NumberOfOccupiedZoneSlotsOnLink;
            }
        }

        public uint MaximumChannels
        {
            get
            {
                // Only ColorChase links with devices report channels: the first device that is a
                // DMX output device supplies the NumberOfSwitchLegControllers of its first switch
                // leg controller info entry. Such a link must contain a DMX output device, because
                // First throws when nothing matches.
                if (this.LinkType == LinkType.ColorChase && this.DevicesOnLink.Count != 0)
                {
                    return (this.DevicesOnLink.Where(d => d.ModelInfo.IsDMXOutputDevice()).First().ModelInfo.SwitchLegControllerInfoList).First().NumberOfSwitchLegControllers;
                }
                else
                {
                    return 0;
                }
            }
        }

        public List<LinkRefreshRate> LinkRefreshRates
        {
            get
            {
                // Lists every LinkRefreshRate value except Undefined, in the order Enum.GetValues
                // returns. Non-ColorChase links get null.
                if (this.linkRefreshRates == null && this.Link.LinkInfo.LinkType == LinkType.ColorChase)
                {
                    this.linkRefreshRates = Enum.GetValues(typeof(LinkRefreshRate)).Cast<LinkRefreshRate>().ToList();
                    this.linkRefreshRates.Remove(LinkRefreshRate.Undefined);
                }

                return this.linkRefreshRates;
            }
        }

        public LinkRefreshRate SelectedRefreshRate
        {
            get
            {
                return this.Link.RefreshRate;
            }

            set
            {
                // The setter always raises the notice, even when the value does not change.
                this.Link.RefreshRate = value;
                this.OnPropertyChanged("SelectedRefreshRate");
            }
        }

        public uint AssignedChannelCount
        {
            get
            {
                // Sums the assigned channels over the switch leg controllers of the first
                // ColorDMXReceiver enclosure device on a ColorChase link. A ColorChase link with
                // devices must contain such a receiver, because First throws otherwise; all other
                // links return 0.
                uint assignedSwitchLegControllerCount = 0;

                if (this.LinkType == LinkType.ColorChase && this.DevicesOnLink.Count != 0)
                {
                    foreach (ChannelSwitchLegControllerModelView switchLegCtrlModelView in ((this.DevicesOnLink.Where(d => d.ModelInfo.EnclosureDeviceInfo != null && d.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.ColorDMXReceiver).First() as EnclosureDeviceModelView).SwitchLegControllerModelViewCollection))
                    {
                        assignedSwitchLegControllerCount += switchLegCtrlModelView.AssignedChannelCount;
                    }
                }

                return assignedSwitchLegControllerCount;
            }
        }

        public void RaiseChannelPropertyChange()
        {
            // Called from outside when channel assignments change, since neither value raises its
            // own notice.
            this.RaisePropertyChangedEvent("MaximumChannels");
            this.RaisePropertyChangedEvent("AssignedChannelCount");
        }

        public int NumberOfAssignedLoads
        {
            get
            {
                return this.Link.NumberOfAssignedLoads;
            }
        }

        public ProcessorModelView ProcessorModelView
        {
            get
            {
                // Only a processor parent of the owner node is used; links owned by other devices
                // return null, and most processor updates in this class are skipped in that case.
                if (this.processorModelView == null && this.OwnerLinkNode != null)
                {
                    this.processorModelView = this.OwnerLinkNode.ParentModelView as ProcessorModelView;
                }

                return this.processorModelView;
            }
        }

        /// <summary>
        /// Gets the count of activated devices in the current Link        
        /// </summary>
        public int NumberOfActivatedDevices
        {
            get
            {
                // Counted on first read as the non-owner nodes whose activatable parent is
                // activated or that are addressed ballasts, the same rule the decrements in
                // RemoveUnassignedLinkNode follow.
                if (!this.numberOfActivatedDevices.HasValue)
                {
                    // Update the numberOfActivatedDevices with the activated devices and emergency systems
                    // count with the same logic used by addressing
                    this.numberOfActivatedDevices = this.LinkNodeModelViewCollection.Count(linkNode => !linkNode.LinkNodeInfo.IsLinkOwner && (linkNode.ActivatableParentModelView.IsActivated || linkNode.IsBallastAddressed));
                }

                return this.numberOfActivatedDevices.Value;
            }

            private set
            {
                // A negative total is not stored. The notice still fires whenever the new value
                // differs from the current one.
                if (this.numberOfActivatedDevices != value)
                {
                    if (value >= 0)
                    {
                        this.numberOfActivatedDevices = value;
                    }

                    this.OnPropertyChanged("NumberOfActivatedDevices");
                }
            }
        }

        public int NumberOfActivatedBallasts
        {
            get
            {
                return this.numberOfActivatedBallasts;
            }

            private set
            {
                if (this.numberOfActivatedBallasts != value)
                {
                    this.numberOfActivatedBallasts = value;
                    this.OnPropertyChanged("NumberOfActivatedBallasts");
                }
            }
        }

        public int? NumberOfAssignedBallasts
        {
            get
            {
                // A null field is recounted here, so after any read the getter always returns a
                // value. Because UpdateAssignedBallastsCount reads through this getter, a stale
                // count is recounted before its delta is added. Example: the field is null, the
                // ballast link has 5 assigned nodes, and a delta of −1 stores 4.
                if (!this.numberOfAssignedBallasts.HasValue)
                {
                    this.numberOfAssignedBallasts = this.GetNumberOfAssignedBallastsForLink();
                }

                return new Nullable<int>(this.numberOfAssignedBallasts.Value);
            }

            private set
            {
                if (this.numberOfAssignedBallasts != value)
                {
                    // Accepts null; unassignment paths use that to force the next read to recount.
                    this.numberOfAssignedBallasts = value;
                    this.OnPropertyChanged("NumberOfAssignedBallasts");
                }
            }
        }

        /// <summary>
        /// Gets the count of activated sensors in the current QSM Link        
        /// </summary>
        public int NumberOfSensorsActivatedOnQSM
        {
            get
            {
                // Changed only through UpdateTheNumberOfSensorsActivatedOnQSM, which skips the
                // change when there is no processor.
                return this.numberOfSensorsActivatedOnQSM;
            }

            private set
            {
                if (this.numberOfSensorsActivatedOnQSM != value)
                {
                    this.numberOfSensorsActivatedOnQSM = value;
                    this.OnPropertyChanged("NumberOfSensorsActivatedOnQSM");
                }
            }
        }

        /// <summary>
        /// Gets the count sensors assigned in the current QSM Link        
        /// </summary>
        public int NumberOfSensorsAssignedOnQSM
        {
            get
            {
                // Changed only through UpdateTheNumberOfSensorsAssignedOnQSM, under the same
                // processor condition.
                return this.numberOfSensorsAssignedOnQSM;
            }

            private set
            {
                if (this.numberOfSensorsAssignedOnQSM != value)
                {
                    this.numberOfSensorsAssignedOnQSM = value;
                    this.OnPropertyChanged("NumberOfSensorsAssignedOnQSM");
                }
            }
        }

        public uint NumberOfDeviceFailure
        {
            // Example: the runtime reported 2 failures and 3 devices are not in the database, so
            // the result is 5.
            get { return this.numberOfDeviceFailure + (uint)this.NotInDatabaseDevices.Count; }
        }

        public int NumberOfAssignedDMX
        {
            get
            {
                // These counts are read from Link on every access; this view raises no change
                // notices for them.
                return this.Link.NumberOfAssignedDMX;
            }
        }

        public int NumberOfAssignedNWK
        {
            get
            {
                return this.Link.NumberOfAssignedNWK;
            }
        }

        public int NumberOfAssignedDaylightSensors
        {
            get
            {
                return this.Link.NumberOfAssignedDaylightSensors;
            }
        }

        public int NumberOfAssignedOccVacSensors
        {
            get
            {
                return this.Link.NumberOfAssignedOccVacSensors;
            }
        }

        public int NumberOfAssignedWallIRSensors
        {
            get
            {
                return this.Link.NumberOfAssignedWallIRSensors;
            }
        }

        public int NumberOfAssignedEmergencyLightingInterfaces
        {
            get
            {
                return this.Link.NumberOfAssignedEmergencyLightingInterfaces;
            }
        }

        public bool SkipReordering
        {
            // Stored on Link with no change notice raised here.
            get { return this.Link.SkipReordering; }
            set { this.Link.SkipReordering = value; }
        }

        public UploadStatus TransferStatus { get; set; }

        private TLinkModelView rootTLinkModelView;
        public TLinkModelView RootTLinkModelView
        {
            get
            {
                // Cached once Link.TLink exists; while TLink is null, the getter returns null and
                // tries again on the next read.
                if (this.rootTLinkModelView == null && this.Link.TLink != null)
                {
                    this.rootTLinkModelView = ModelViewCache.GetModelView<TLinkModelView>(this.Link.TLink);
                }

                return this.rootTLinkModelView;
            }
        }

        /// <summary>
        /// Determines whether any WORD assigned on link
        /// </summary>
        /// <returns></returns>
        public bool IsAnyWordAssignedOnLink()
        {
            bool currentStatus = false;
            // Checks every node of LinkNodeModelViewCollection, including the owner node, unlike
            // the assigned-node counts.
            if (this.LinkNodeModelViewCollection.Any(p => p.DeviceModelView != null && (p.DeviceModelView as DeviceModelViewBase) != null && (p.DeviceModelView as DeviceModelViewBase).IsWORD))
            {
                currentStatus = true;
            }

            return currentStatus;
        }

        const int maxRepeatersAllowed = 4;

        /// <summary>
        /// Cans the assign device node.
        /// </summary>
        /// <param name="linkNodeModelView">The link node model view.</param>
        /// <returns></returns>
        public bool CanAssignDeviceNode(LinkNodeModelView linkNodeModelView)
        {
            // Rejects only a QP4 device on a shade power link; nodes without a device, and every
            // other combination, are accepted. The assigned list build and its add and remove
            // paths all use this rule, so the view list differs from Link exactly in these nodes.
            bool condition = true;

            if (linkNodeModelView.DeviceModelView != null)
            {
                var trimShadeModelView = linkNodeModelView.DeviceModelView as DeviceModelViewBase;

                if (trimShadeModelView != null && trimShadeModelView.IsQP4Device && this.IsShadePowerLink)
                {
                    condition = false;
                }
            }

            return condition;
        }

        /// <summary>
        /// Gets the first free addresss on link for the linknodemodelview to be assigned.
        /// </summary>
        /// <param name="linkNodeToBeAssigned">The linknode to be assigned.</param>
        /// <returns>return the fiest free addresss on link for the linknodemodelview to be assigned </returns>
        public uint GetFirstFreeAddress(LinkNodeModelView linkNodeToBeAssigned)
        {
            // Link chooses the address from the wrapped LinkNode's own requirements.
            return this.Link.GetFirstFreeAddress(linkNodeToBeAssigned.LinkNode);
        }

        /// <summary>
        /// Gets the first free zone address on link.
        /// </summary>
        /// <value>The first free zone address on link.</value>
        public uint FirstFreeZoneAddressOnLink
        {
            get
            {
                // Asked of Link on every read.
                return this.Link.GetFirstFreeZoneAddress();
            }
        }

        public void RearrangeAllDevices()
        {
            // Link recomputes the sort orders first, because the view lists are ordered by
            // CalculatedSortOrder.
            this.Link.ReShuffleCalculatedSortOderOfDevicesOnLink();

            // Reorder devices
            List<LinkNodeModelView> sortedCalculatedList = this.AssignedDeviceNodes.ToList();
            // Each item is moved to its index in the sorted copy, walking from first to last, so
            // places already filled are not disturbed. Example: [C, A, B] becomes [A, C, B], then
            // [A, B, C], and C stays put. Move keeps the same instances and raises Move notices
            // instead of a rebuild.
            sortedCalculatedList.Sort(new SortAssignedLinkNodesByCalculatedSortOrder());
            foreach (LinkNodeModelView deviceToMove in sortedCalculatedList)
            {
                this.AssignedDeviceNodes.Move(this.AssignedDeviceNodes.IndexOf(deviceToMove), sortedCalculatedList.IndexOf(deviceToMove));
            }

            // Reorder PowerSupplyLinkAssociation
            List<PowerSupplyLinkAssociationModelView> psla = this.PowerSupplyLinkAssociations.ToList();
            // Power supply associations are put in the same calculated order, using the same
            // in-place moves.
            psla.Sort(new SortPowerSupplyAssociationspsByCalculatedSortOrder());
            foreach (PowerSupplyLinkAssociationModelView power in psla)
            {
                this.PowerSupplyLinkAssociations.Move(this.PowerSupplyLinkAssociations.IndexOf(power), psla.IndexOf(power));
            }
        }

        /// <summary>
        /// Assigns linknode to link.
        /// </summary>
        /// <param name="linkNodeModelView">The linknodemodelview to be assigned.</param>
        /// <param name="assignAllUnassignedSiblingsDevices">do update assignment of all the unassigned devices which belongs to same enclosure as the linknodemodelview</param>
        public virtual void AssignLinkNode(LinkNodeModelView linkNodeModelView, bool assignAllUnassignedSiblingsDevices = true)
        {
            int cachedAssignedDeviceNodesCount = this.AssignedDeviceNodes.Count;
            int cachedAssignedZoneNodesCount = this.AssignedZoneNodes.Count;

            // There are three paths. An enclosure that must be assigned as a single unit goes to
            // Link.AssignEnclosure. An LV DIN rail panel, when siblings are requested, assigns its
            // eligible devices together. Anything else assigns only the given node. In every case
            // the view lists catch up later through the collection-change handler.
            EnclosureModelView enclosureModelView = linkNodeModelView.ParentModelView.ParentModelView as EnclosureModelView;
            if (enclosureModelView != null && enclosureModelView.Enclosure.ShouldBeAssignedAsSingleUnit())
            {
                this.Link.AssignEnclosure(enclosureModelView.Enclosure);
            }
            else if (assignAllUnassignedSiblingsDevices && enclosureModelView != null && enclosureModelView.IsLVDinRailPanel)
            {
                // Unassigned devices of the panel are picked up, except processors and wire
                // landing boards.
                foreach (DeviceModelViewBase device in enclosureModelView.DeviceModelViewCollection.Where(device => !device.IsAssignedToLink && !device.IsProcessor && !device.ModelInfo.IsWireLandingBoard()))
                {
                    LinkNode deviceLinkNode = device.LinkNodeToCommunicationsMasterDevice;
                    // A device without a communications node cannot join as a link node. Among
                    // these, only a QS panel power supply with no existing association, on a
                    // non-processor enclosure, is attached, and it goes through the power supply
                    // path.
                    if (deviceLinkNode == null)
                    {
                        if (device.ModelInfo.IsPowerSupplyForQSPanel() && !enclosureModelView.IsProcessor && (device.PowerSupplyLinkAssociationModelViewCollection == null || !device.PowerSupplyLinkAssociationModelViewCollection.Any()))
                        {
                            this.AssignPowerSupplyDevice(device);
                        }

                        continue;
                    }

                    // A device whose node does not fit this link type is left unassigned while the
                    // rest of the panel still proceeds.
                    if (!deviceLinkNode.IsCompatibleWithLinkType(this.LinkType))
                    {
                        continue;
                    }

                    this.Link.AssignLinkNodeAndReArrange(deviceLinkNode, null, false);
                }
            }
            else
            {
                ControlStationDeviceModelView controlStationDeviceModelView = linkNodeModelView.ParentModelView as ControlStationDeviceModelView;
                // On an RF link, a control station whose sensor type is wireless goes through
                // AssignWirelessSensorToRFLink, except for the two occupancy sensor classes
                // listed. All other nodes use the normal assign-and-rearrange call.
                if (this.IsRFLink && controlStationDeviceModelView != null && controlStationDeviceModelView.SensorModelView != null && SensorTypesExtensionMethods.IsWireless(controlStationDeviceModelView.SensorModelView.SensorTypes) && controlStationDeviceModelView.DeviceClassType != DeviceClass.DEVICE_CLASS_PALLADIOM_STD_WIRELESS_OCCUPANCY_SENSORS && controlStationDeviceModelView.DeviceClassType != DeviceClass.DEVICE_CLASS_PALLADIOM_ADV_WIRELESS_OCCUPANCY_SENSORS)
                {
                    this.Link.AssignWirelessSensorToRFLink(linkNodeModelView.LinkNode);
                }
                else
                {
                    this.Link.AssignLinkNodeAndReArrange(linkNodeModelView.LinkNode, null, false);
                }
            }

            // To update automatic selection of power supplies on an enclosure
            if (linkNodeModelView.DeviceModelView is EnclosureDeviceModelView && (linkNodeModelView.DeviceModelView as EnclosureDeviceModelView).EnclosureDeviceType == EnclosureDeviceType.HWQSPanel)
            {
                // For an HWQSPanel device, an Auto power supply choice is applied again so the
                // automatic selection is evaluated against the new assignment.
                RecalculateAssignedPowerSupply((EnclosureDeviceModelView)linkNodeModelView.DeviceModelView);
            }
        }

        public void AssignLinkNode(LinkNodeModelView linkNodeModelView, uint addressOnLink)
        {
            int cachedAssignedDeviceNodesCount = this.AssignedDeviceNodes.Count;
            int cachedAssignedZoneNodesCount = this.AssignedZoneNodes.Count;

            // Assigns at an explicit address, without the enclosure or sibling handling of the
            // main overload and without H48 notices.
            this.Link.AssignLinkNode(linkNodeModelView.LinkNode, addressOnLink);

        }

        public void AssignLinkNode(LinkNodeModelView linkNodeModelView, uint addressOnLink, int sortOrder)
        {
            int cachedAssignedDeviceNodesCount = this.AssignedDeviceNodes.Count;
            int cachedAssignedZoneNodesCount = this.AssignedZoneNodes.Count;

            // The sort order is passed to Link, and the H48/Q96 notices are raised because
            // QuantumHighBayLink views are rebuilt on read.
            this.Link.AssignLinkNode(linkNodeModelView.LinkNode, addressOnLink, sortOrder);
            this.RaisePropertyChangeForH48Link();
        }

        /// <summary>
        /// Unassigns the link node.
        /// </summary>
        /// <param name="linkNodeModelView">The link node model view.</param>
        /// <param name="unassignAllAssignedSiblingsDevices">do update unassignment of all the assigned devices which belongs to same enclosure as the linknodemodelview</param>
        public void UnassignLinkNode(LinkNodeModelView linkNodeModelView, bool unassignAllAssignedSiblingsDevices = true)
        {
            // Mirrors AssignLinkNode: a single-unit enclosure is removed as a whole, an LV DIN
            // rail panel removes its siblings when asked, and otherwise only the given node is
            // removed.
            EnclosureModelView enclosureModelView = linkNodeModelView.ParentModelView.ParentModelView as EnclosureModelView;
            if (enclosureModelView != null && enclosureModelView.Enclosure.ShouldBeAssignedAsSingleUnit())
            {
                this.Link.UnassignEnclosure(enclosureModelView.Enclosure);
            }
            else if (unassignAllAssignedSiblingsDevices && enclosureModelView != null && enclosureModelView.IsLVDinRailPanel)
            {
                // Update the link assignment
                foreach (EnclosureDevice deviceOnEnclosure in enclosureModelView.Enclosure.ObservableEnclosureDevices.Where(device => device.LinkNodeToCommunicationsMasterDevice != null && device.GetLinksAssignedTo().Any(link => link == this.Link)))
                {
                    this.Link.UnassignLinkNode(deviceOnEnclosure.LinkNodeToCommunicationsMasterDevice);
                }

                // Unassign power supply assignment
                foreach (DeviceModelViewBase powerSupplyModelView in enclosureModelView.DeviceModelViewCollection.Where(device => device.ModelInfo.IsPowerSupplyForQSPanel()))
                {
                    this.UnassignPowerSupplyDevice(powerSupplyModelView);
                }
            }
            else
            {
                this.Link.UnassignLinkNode(linkNodeModelView.LinkNode);
            }

            // To update automatic selection of power supplies on an enclosure
            if (linkNodeModelView.DeviceModelView is EnclosureDeviceModelView)
            {
                // An HWQSPanel device evaluates its Auto power supply choice again. Any other
                // enclosure device powered from a PowerSupplyFor24VPowerBoard output, except the
                // QS main power meter class, is taken off that output.
                if (((EnclosureDeviceModelView)linkNodeModelView.DeviceModelView).EnclosureDeviceType == EnclosureDeviceType.HWQSPanel)
                {
                    RecalculateAssignedPowerSupply((EnclosureDeviceModelView)linkNodeModelView.DeviceModelView);
                }
                else
                {
                    if (linkNodeModelView.DeviceModelView.PowerSupplyOutputAssignedTo != null &&
                        linkNodeModelView.DeviceModelView.DeviceClassType != DeviceClass.DeviceClassPowerMeterQSMain &&
                        ((EnclosureDeviceModelView)linkNodeModelView.DeviceModelView.PowerSupplyOutputAssignedTo.PowerSupplyDevice).EnclosureDeviceType == EnclosureDeviceType.PowerSupplyFor24VPowerBoard)
                    {
                        linkNodeModelView.DeviceModelView.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(linkNodeModelView.DeviceModelView as DeviceModelViewBase);
                    }
                }

                // Enclosure accessors and the link power totals depend on what is assigned, so
                // they are re-raised after any enclosure device change.
                enclosureModelView.OnPropertyChanged("Accessors");
                this.OnPropertyChanged("TotalPowerSupplyAvailableOnLink");
                this.OnPropertyChanged("TotalPowerConsumedOnLink");
            }

            this.RaisePropertyChangeForH48Link();
        }

        /// <summary>
        /// Assigns the  short form property address map.
        /// </summary>
        /// <param name="shortFormPropertyAddressMapModelView">The short form property address map model view.</param>
        /// <param name="propertyAddress">The property address.</param>
        public void AssignShortFormPropertyAddressMap(ShortFormPropertyAddressMapModelView shortFormPropertyAddressMapModelView, byte propertyAddress)
        {
            // The view only forwards the wrapped map and the address; Link decides where the map
            // lands.
            this.Link.AssignShortFormPropertyAddressMap(shortFormPropertyAddressMapModelView.ShortFormPropertyAddressMap, propertyAddress);
        }

        /// <summary>
        /// Unassigns the  short form property address map.
        /// </summary>
        /// <param name="shortFormPropertyAddressMapModelView">The short form property address map model view.</param>
        public void UnassignShortFormPropertyAddressMap(ShortFormPropertyAddressMapModelView shortFormPropertyAddressMapModelView)
        {
            this.Link.UnassignShortFormPropertyAddressMap(shortFormPropertyAddressMapModelView.ShortFormPropertyAddressMap);
        }

        /// <summary>
        /// Subscribe to Link Properties from Transceiver Telemetry Data
        /// </summary>
        public void SubscribeToLinkTelemetryData(System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler)
        {
            byte link = this.LinkRuntimeDomainObject.UpdateProgress;

            // Detaching before attaching keeps exactly one subscription of the given handler, even
            // after repeated calls.
            this.LinkRuntimeDomainObject.PropertyChanged -= propertyChangedEventHandler;
            this.LinkRuntimeDomainObject.PropertyChanged += propertyChangedEventHandler;
            this.isTelemetryDataSubscriptionActive = true;
        }

        /// <summary>
        /// Unsubscribe to Link Properties from Transceiver Telemetry Data
        /// </summary>
        public void UnsubscribeToLinkTelemetryData(System.ComponentModel.PropertyChangedEventHandler propertyChangedEventHandler)
        {
            // Acts only after a subscribe. It detaches the handler and unregisters the
            // LinkUpdateProgress telnet property on the runtime object. The flag is a single bool
            // rather than per handler, so after one unsubscribe, later calls do nothing until the
            // next subscribe.
            if (this.isTelemetryDataSubscriptionActive)
            {
                this.LinkRuntimeDomainObject.PropertyChanged -= propertyChangedEventHandler;
                this.LinkRuntimeDomainObject.UnregisterProperty((ushort)Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework.RuntimePropertyNumberEnum.UpdateProgress, true);
                this.isTelemetryDataSubscriptionActive = false;
            }
        }

        /// <summary>
        /// Updates activated device count in UI.
        /// </summary>
        /// <param name="count">Count to be updated.</param>
        public virtual void UpdateActivatedDevicesCount(int count)
        {
            // Applies a delta: positive on activation, negative on removal. The compound
            // assignment reads the getter first, so an uncounted link is counted before the delta
            // is applied; the same delta then goes to the processor when one exists.
            this.NumberOfActivatedDevices += count;
            if (this.ProcessorModelView != null)
            {
                this.ProcessorModelView.UpdateActivatedDevicesCount(count);
            }
        }

        /// <summary>
        /// Updates activated ballasts count in UI.
        /// </summary>
        /// <param name="count">Count to be updated.</param>
        public void UpdateActivatedBallastsCount(int count)
        {
            // Zero deltas are ignored. On ballast link types the delta goes to the owner's
            // enclosure device: ESN classes update their enclosure's ESN counts, and the interface
            // device type checked here passes it to the link it sits on at the controlling
            // processor. On QS, MyRoom plus QS and DigitalBallast links it goes to the processor.
            if (count != 0)
            {
                this.NumberOfActivatedBallasts += count;

                if (this.LinkType.IsLinkTypeBallast())
                {
                    // Ballast links must have an owner node, because First throws when none
                    // exists.
                    EnclosureDeviceModelView enclosureDeviceModelView = this.LinkNodeModelViewCollection.First(p => p.IsLinkOwner).DeviceModelView as EnclosureDeviceModelView;
                    if (enclosureDeviceModelView != null)
                    {
                        if (enclosureDeviceModelView.DeviceClassType.IsDeviceClassForESN())
                        {
                            enclosureDeviceModelView.EnclosureModelView.UpdateActivatedBallastsCountForESN(count, enclosureDeviceModelView);
                        }

                        if (enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CrestronInterface && enclosureDeviceModelView.LinkNodeOnControllingProcessor != null)
                        {
                            enclosureDeviceModelView.LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateActivatedBallastsCount(count);
                        }
                    }
                }
                else if (this.LinkType.IsQSOrMyRoomPlusQSLink() || this.LinkType == LinkType.DigitalBallast)
                {
                    this.ProcessorModelView.UpdateActivatedBallastsCount(count);
                }
            }
        }

        /// <summary>
        /// Updates assigned ballasts count in UI.
        /// </summary>
        /// <param name="count">Count to be updated.</param>
        public void UpdateAssignedBallastsCount(int count)
        {
            // Follows the same routing rules as UpdateActivatedBallastsCount, but for the
            // assigned-ballast counter and the ESN assigned counts.
            if (count != 0)
            {
                this.NumberOfAssignedBallasts += count;

                if (this.LinkType.IsLinkTypeBallast())
                {
                    EnclosureDeviceModelView enclosureDeviceModelView = this.LinkNodeModelViewCollection.First(p => p.IsLinkOwner).DeviceModelView as EnclosureDeviceModelView;
                    if (enclosureDeviceModelView != null)
                    {
                        if (enclosureDeviceModelView.DeviceClassType.IsDeviceClassForESN())
                        {
                            enclosureDeviceModelView.EnclosureModelView.UpdateAssignedBallastsCountForESN(count, enclosureDeviceModelView);
                        }

                        if (enclosureDeviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CrestronInterface
                            && enclosureDeviceModelView.LinkNodeOnControllingProcessor != null)
                        {
                            enclosureDeviceModelView.LinkNodeOnControllingProcessor.LinkAssignedTo.UpdateAssignedBallastsCount(count);
                        }
                    }
                }
                else if (this.LinkType.IsQSOrMyRoomPlusQSLink() || this.LinkType == LinkType.DigitalBallast)
                {
                    this.ProcessorModelView.UpdateAssignedBallastsCount(count);
                }
            }
        }

        /// <summary>
        /// Updates the number of sensors activated on QSM
        /// </summary>
        /// <param name="count">Count to be updated.</param>
        public void UpdateTheNumberOfSensorsActivatedOnQSM(int count)
        {
            // Skipped when the delta is zero or there is no processor, so the link and processor
            // counts only ever move together.
            if (count != 0 && this.ProcessorModelView != null)
            {
                this.NumberOfSensorsActivatedOnQSM += count;
                this.ProcessorModelView.UpdateTheNumberOfSensorsActivatedOnQSM(count);
            }
        }

        /// <summary>
        /// Updates the number of sensors assigned on QSM
        /// </summary>
        /// <param name="count">Count to be updated.</param>
        public void UpdateTheNumberOfSensorsAssignedOnQSM(int count)
        {
            if (count != 0 && this.ProcessorModelView != null)
            {
                this.NumberOfSensorsAssignedOnQSM += count;
                this.ProcessorModelView.UpdateTheNumberOfSensorsAssignedOnQSM(count);
            }
        }

        /// <summary>
        /// Updates dictionary and collections for devices on activation progress.
        /// </summary>
        /// <param name="linkNodeModelView">Link node model view.</param>
        /// <param name="activatedCount">Activated count to be updated.</param>
        /// <param name="assignedCount">Assigned count to be updated.</param>
        public void UpdateActivatedDeviceDictionaryOnActivationProgress(LinkNodeModelView linkNodeModelView, int activatedCount, int assignedCount)
        {
            // Maps the node to one summary category and applies the assigned and activated deltas
            // to both dictionaries. Shade and repeater enclosure types are checked first, then
            // control station families and the thermostat class check, then a fallback. Nodes with
            // no device, or whose parent does not support activation, are ignored, matching the
            // initial count.
            if (linkNodeModelView.DeviceModelView != null && linkNodeModelView.ActivatableParentModelView.IsActivationSupported)
            {
                bool isDeviceUpdated = false;
                DeviceModelViewBase deviceModelViewBase = linkNodeModelView.DeviceModelView as DeviceModelViewBase;

                if (deviceModelViewBase != null && deviceModelViewBase.EnclosureDeviceInfo != null)
                {
                    switch (deviceModelViewBase.EnclosureDeviceInfo.EnclosureDeviceType)
                    {
                        case EnclosureDeviceType.Shade:
                        case EnclosureDeviceType.SerenaShade:
                        case EnclosureDeviceType.QuantumSunshade:
                        case EnclosureDeviceType.QuantumClimateShade:
                            this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Shades, assignedCount, activatedCount);
                            isDeviceUpdated = true;
                            break;

                        case EnclosureDeviceType.Repeater:
                            this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Repeaters, assignedCount, activatedCount);
                            isDeviceUpdated = true;
                            break;

                        default:
                            break;
                    }
                }

                if (!isDeviceUpdated)
                {
                    DeviceModelViewBase controlStationDeviceModelView = linkNodeModelView.DeviceModelView as DeviceModelViewBase;
                    if (controlStationDeviceModelView != null && controlStationDeviceModelView.ControlStationDeviceInfo != null)
                    {
                        switch (controlStationDeviceModelView.ControlStationDeviceInfo.DeviceFamilyType)
                        {
                            case DeviceFamily.Shade:
                                this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Shades, assignedCount, activatedCount);
                                isDeviceUpdated = true;
                                break;
                            case DeviceFamily.Repeater:
                                this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Repeaters, assignedCount, activatedCount);
                                isDeviceUpdated = true;
                                break;
                            case DeviceFamily.Keypad:
                            case DeviceFamily.WirelessDevice:
                            case DeviceFamily.HomeAutomationWirelessDevices:
                            case DeviceFamily.KeypadSensor:
                                // A keypad-like node counts as a wall control when its link is not
                                // RF, or, on a removal, whenever a WallControls entry already
                                // exists. Otherwise it falls through to the fallback.
                                if ((linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.IsRFLink == false) || (assignedCount < 0 && this.NumberOfDifferentTypesOfDevicesDictionary.ContainsKey(DeviceTypesForActivationSummary.WallControls)))
                                {
                                    this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.WallControls, assignedCount, activatedCount);
                                    isDeviceUpdated = true;
                                }

                                break;
                            case DeviceFamily.WireControl:
                                break;
                        }

                        // The thermostat class check runs after the family switch and always books
                        // the node under WallControls.
                        if (linkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                        {
                            this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.WallControls, assignedCount, activatedCount);
                            isDeviceUpdated = true;
                        }
                    }
                }

                if (!isDeviceUpdated)
                {
                    // Adding uses Devices on RF links and Equipment elsewhere. A removal, or a
                    // zero assigned delta, uses Devices when that entry exists and Equipment
                    // otherwise.
                    if (assignedCount > 0)
                    {
                        if (linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.IsRFLink)
                        {
                            this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Devices, assignedCount, activatedCount);
                        }
                        else
                        {
                            this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Equipment, assignedCount, activatedCount);
                        }
                    }
                    else if (this.NumberOfDifferentTypesOfDevicesDictionary.ContainsKey(DeviceTypesForActivationSummary.Devices))
                    {
                        this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Devices, assignedCount, activatedCount);
                    }
                    else
                    {
                        this.UpdateDevicesDictionaries(DeviceTypesForActivationSummary.Equipment, assignedCount, activatedCount);
                    }
                }
            }
        }

        public void RefreshDeviceStateWithoutBallasts(System.Threading.CancellationToken cancellationToken)
        {
            // ActivateRuntime is called before every refresh; the cancellation token is passed on
            // unchanged to the runtime object.
            this.ActivateRuntime();
            this.LinkRuntimeDomainObject.RefreshDeviceStateWithoutBallasts(cancellationToken);
        }

        public void RefreshBallastState(System.Threading.CancellationToken cancellationToken)
        {
            this.ActivateRuntime();
            this.LinkRuntimeDomainObject.RefreshBallastState(cancellationToken);
        }

        #region Power Supply

        public void AssignPowerSupplyDevice(DeviceModelViewBase powerSupplyDevice)
        {
            // Power supplies are attached to the link through the device itself rather than
            // through a link node.
            this.Link.AssignPowerSupplyDevice(powerSupplyDevice.Device);
        }

        public void UnassignPowerSupplyDevice(DeviceModelViewBase powerSupplyDevice)
        {
            this.Link.UnassignPowerSupplyDevice(powerSupplyDevice.Device);
        }
        #endregion

        public ReadOnlyCollection<SensorModelView> GetAssignedSensorsOnLink(SensorTypes sensorTypes)
        {
            // Turns each sensor Link returns for the given types (the true flag is passed as is)
            // into its cached view, keeps Link's order, and returns a read-only wrapper.
            List<SensorModelView> sensorModelViewList = new List<SensorModelView>();
            var sensorCollection = this.Link.GetAssignedSensorsOnLink(sensorTypes, true);
            foreach (Sensor sensor in sensorCollection)
            {
                sensorModelViewList.Add(SensorModelView.GetSensorModelViewFromCache(sensor));
            }

            return sensorModelViewList.AsReadOnly();
        }

        public int NumberOfDevicesOnViveLink
        {
            get
            {
                // Counted by Link on every read.
                return Link.GetNumberOfDevicesOnViveLink();
            }
        }

        public bool HasMoreThan16DaylightSensorsProgrammed(SensorTypes sensorTypes)
        {
            // These sensor checks forward to Link, and the overloads unwrap the view to its Sensor
            // or SensorBase.
            return this.Link.HasMoreThan16DaylightSensorsProgrammed(sensorTypes);
        }

        public bool HasMoreThan16DaylightSensorsProgrammed(SensorTypes sensorTypes, SensorModelView sensorModelView)
        {
            return this.Link.HasMoreThan16DaylightSensorsProgrammed(sensorTypes, sensorModelView.Sensor);
        }

        public int CountDaylightSensorsProgrammedOnEcoSystemLoop(SensorTypes sensorTypes)
        {
            return this.Link.CountDaylightSensorsProgrammedOnEcoSystemLoop(sensorTypes);
        }

        public bool IsIncompatibleSensorAssigningOnLink(SensorBaseModelView sensorBaseModelView)
        {
            return this.Link.IsIncompatibleSensorAssigningOnLink(sensorBaseModelView.SensorBase);
        }

        /// <summary>
        /// Recalculate the power supply
        /// </summary>
        /// <param name="enclosure">Enclosure for which power supply needs to be recalculated.</param>
        private static void RecalculateAssignedPowerSupply(EnclosureDeviceModelView enclosure)
        {
            // Acts only when the current selection is Auto, and then sets the Auto entry of
            // AvailablePowerPacks again. Exactly one Auto entry must exist, because Single throws
            // otherwise.
            PowerPacksInfoModelView powerSupply = enclosure.SelectedPowerSupply;
            if (powerSupply != null && powerSupply.PowerSupplyType == PowerSupplyType.Auto)
            {
                enclosure.SelectedPowerSupply = enclosure.AvailablePowerPacks.Single(p => p.PowerSupplyType == PowerSupplyType.Auto);
            }
        }

        /// <summary>
        /// Gets the number of assigned ballast links
        /// </summary>
        /// <returns>Returns number of assigned ballast links</returns>
        private int GetNumberOfAssignedBallastsForLink()
        {
            // On a ballast link, every assigned device node is counted as a ballast; all other
            // link types report 0.
            if (!this.LinkType.IsLinkTypeBallast())
            {
                return 0;
            }

            return this.AssignedDeviceNodes.Count;
        }

        public bool IsAnyESNDALIAssignedOnLink
        {
            get
            {
                return this.isAnyESNDALIAssignedOnLink;
            }
            set
            {
                // Only a real change raises the notice and asks the processor to recompute its own
                // flag, which keeps the two in step.
                if (this.isAnyESNDALIAssignedOnLink != value)
                {
                    this.isAnyESNDALIAssignedOnLink = value;
                    this.OnPropertyChanged("IsAnyESNDALIAssignedOnLink");
                    this.RefreshESNDALIDeviceStateForParent();
                }
            }
        }

        public void RefreshESNDALIDeviceState()
        {
            // True when any non-owner node's device is an ESN DALI device. Because it assigns
            // through the property, the processor is updated only when the value changes.
            this.IsAnyESNDALIAssignedOnLink = this.LinkNodeModelViewCollection.Any(linkNode =>
            {
                if (!linkNode.IsLinkOwner && linkNode.DeviceModelView != null)
                {
                    DeviceModelViewBase device = linkNode.DeviceModelView as DeviceModelViewBase;
                    if (device != null)
                    {
                        return device.IsESNDALIDevice;
                    }
                }

                return false;
            });
        }

        private void RefreshESNDALIDeviceStateForParent()
        {
            if (this.ProcessorModelView != null)
            {
                this.ProcessorModelView.RefreshESNDALIDeviceState();
            }
        }

        protected virtual void LinkNodeModelViewCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first item of e.NewItems or e.OldItems is handled, so changes are expected
            // as single-item events. An added non-owner node enters the view lists, and counters
            // above this link get increments that depend on the link type. A removed node reverses
            // them, including deactivating serial numbers. Every action except on QuantumTenZone
            // links ends with a zone recount.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (!(e.NewItems[0] as LinkNodeModelView).IsLinkOwner)
                    {
                        LinkNodeModelView currentLinkNode = e.NewItems[0] as LinkNodeModelView;
                        // Updates the assigned list, the summary dictionaries and the zones before
                        // the processor counters, because those counters are raised from the
                        // updated lists.
                        this.AddAssignedLinkNode(currentLinkNode);

                        if (this.LinkType == LinkType.QuantumHighBayLink)
                        {
                            // A new node on a QuantumHighBayLink brings all supported devices on
                            // the links its device owns. Example: a wired dimmer whose own link
                            // holds 3 such devices adds 3 to both processor counters.
                            var deviceLinks = currentLinkNode.DeviceModelView.LinkNodeModelViewCollection.SelectMany(p => p.DeviceNodesOnAssignedLink).Where(p => p.IsH48LinkSupportedDevice).ToList();

                            this.ProcessorModelView.UpdateAssignedDevicesCount(deviceLinks.Count);
                            this.ProcessorModelView.UpdateAssignedDevicesNeedsActivationCount(deviceLinks.Count);
                        }
                        else if (!ProcessorModelView.IgnoreLinkType(this.LinkType) && this.ProcessorModelView != null)
                        {
                            this.ProcessorModelView.UpdateAssignedDevicesCount(1);

                            // Every new node raises the processor's assigned count, but the
                            // needs-activation count rises only when its parent supports
                            // activation.
                            if (currentLinkNode.ActivatableParentModelView.IsActivationSupported)
                            {
                                this.ProcessorModelView.UpdateAssignedDevicesNeedsActivationCount(1);
                            }

                            ILinkAssignableModelView deviceModelView = currentLinkNode.DeviceModelView;
                            if (deviceModelView != null)
                            {
                                DeviceModelViewBase deviceModelViewBase = deviceModelView as DeviceModelViewBase;
                                if (deviceModelViewBase != null)
                                {
                                    if (deviceModelViewBase.DeviceClassType.IsDeviceClassForESN())
                                    {
                                        // For an ESN device, the assigned ballasts over all of its
                                        // ballast links are summed and handed to its enclosure. On
                                        // HWQS QS links, an ESN DALI device also sets the link
                                        // flag.
                                        int ballastCount = 0;
                                        foreach (LinkNodeModelView linkNode in deviceModelView.LinkNodeModelViewCollection)
                                        {
                                            if (linkNode.IsLinkTypeBallast)
                                            {
                                                ballastCount += (int)linkNode.LinkAssignedTo.NumberOfAssignedBallasts;
                                            }
                                        }

                                        ((EnclosureModelView)deviceModelViewBase.ParentModelView).UpdateAssignedBallastsCountForESN(ballastCount, deviceModelViewBase);
                                        if (this.LinkType.IsHWQSQSLink() && deviceModelViewBase.IsESNDALIDevice)
                                        {
                                            this.IsAnyESNDALIAssignedOnLink = true;
                                        }
                                    }
                                    else if (deviceModelViewBase.DeviceClassType.IsDeviceClassForQSM())
                                    {
                                        // Assigned sensors are counted from the first device of
                                        // the QSM's enclosure, and activated sensors from the QSM
                                        // itself; both counts go to the link of the QSM's first
                                        // node.
                                        LinkNodeModelView firstLinkNode = deviceModelView.LinkNodeModelViewCollection.FirstOrDefault();

                                        if (firstLinkNode != null && firstLinkNode.LinkAssignedTo != null)
                                        {
                                            int sensorsCount = ((EnclosureDeviceModelView)(deviceModelViewBase.ParentModelView as EnclosureModelView).DeviceModelViewCollection[0]).WirelessSensorsList.Count;
                                            firstLinkNode.LinkAssignedTo.UpdateTheNumberOfSensorsAssignedOnQSM(sensorsCount);

                                            int sensorsCountActivated = ((EnclosureDeviceModelView)deviceModelViewBase).WirelessSensorsList.Count(sensor => sensor.IsActivated);
                                            firstLinkNode.LinkAssignedTo.UpdateTheNumberOfSensorsActivatedOnQSM(sensorsCountActivated);
                                        }
                                    }
                                }
                            }
                        }
                        else if (this.LinkType == LinkType.DigitalBallast)
                        {
                            EnclosureDeviceModelView enclosureDeviceModelView = currentLinkNode.ParentModelView as EnclosureDeviceModelView;
                            // On a DigitalBallast link, the whole ballast count of the new
                            // interface device's ballast link is added to this link in one step.
                            this.UpdateAssignedBallastsCount(enclosureDeviceModelView.LinkNodeModelViewCollection.First(p => p.IsLinkTypeBallast).LinkAssignedTo.NumberOfAssignedBallasts.Value);
                        }
                        else if (this.LinkType.IsLinkTypeBallast())
                        {
                            // On other ballast links, each new ballast counts once, but only when
                            // the owner device has a controlling processor. A QuantumDinRail
                            // device also makes its first switch leg refresh its interfaces and
                            // collections.
                            if (this.OwnerLinkNode.DeviceModelView.ControllingProcessor != null)
                            {
                                this.UpdateAssignedBallastsCount(1);
                            }

                            EnclosureDeviceModelView enclosureDeviceModelView = currentLinkNode.ParentModelView as EnclosureDeviceModelView;
                            if (enclosureDeviceModelView != null && enclosureDeviceModelView.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QuantumDinRail)
                            {
                                enclosureDeviceModelView.SwitchLegControllerModelViewCollection[0].AssignedSwitchLeg.RefreshInterfacesAndCollections();
                            }
                        }
                        else if (this.LinkType == LinkType.WiredDimmer)
                        {
                            // A new control station on a wired dimmer link raises its area's wired
                            // dimmer count by 1 before the processor counts are updated.
                            ControlStationDeviceModelView controlStationDeviceModelView = currentLinkNode.ParentModelView as ControlStationDeviceModelView;

                            if (controlStationDeviceModelView != null)
                            {
                                ((controlStationDeviceModelView.ParentModelView as ControlStationModelView).ParentModelView as AreaModelView).UpdateAssignedWiredDimmerCount(1);
                            }

                            this.UpdateCountPropertiesOnAddingDeviceForH48Link();
                        }
                        else if (this.LinkType == LinkType.QuantumEnclosedDriverWiredLink)
                        {
                            this.UpdateCountPropertiesOnAddingDeviceForH48Link();
                        }
                        else if (this.LinkType == LinkType.QuantumInterface && currentLinkNode.DeviceModelView.ModelInfo.IsQSIODevice())
                        {
                            (currentLinkNode.DeviceModelView as EnclosureDeviceModelView).EnclosureModelView.UpdateAccessors();
                        }
                    }

                    // Raised for owner-node adds too, since the device count bound to the link may
                    // include it.
                    this.RaisePropertyChangedEvent("DeviceCountOnLink");

                    break;
                case NotifyCollectionChangedAction.Remove:
                    LinkNodeModelView oldLinkNodeModelView = e.OldItems[0] as LinkNodeModelView;

                    // The view lists and counters are updated first; only then is the node told
                    // that it left this link.
                    this.RemoveUnassignedLinkNode(oldLinkNodeModelView);
                    oldLinkNodeModelView.OnLinkNodeUnassignedFromLink(this);

                    if (this.LinkType == LinkType.QuantumHighBayLink)
                    {
                        // Collects the devices on links owned by the removed node's device and
                        // subtracts them from the processor, deactivating each activated one.
                        // Example: 3 devices, 1 of them activated, lower both the assigned and
                        // needs-activation counts by 3 and the activated count by 1.
                        var deviceLinks = oldLinkNodeModelView.DeviceModelView.LinkNodeModelViewCollection.Where(p => p.IsLinkOwner && p.DeviceNodesOnAssignedLink != null && p.DeviceNodesOnAssignedLink.Count > 0).ToList().SelectMany(p => p.DeviceNodesOnAssignedLink).ToList();

                        this.ProcessorModelView.UpdateAssignedDevicesCount(-deviceLinks.Count);
                        this.ProcessorModelView.UpdateAssignedDevicesNeedsActivationCount(-deviceLinks.Count);

                        foreach (LinkNodeModelView currentLinkNodeModelView in deviceLinks)
                        {
                            if (currentLinkNodeModelView.DeviceModelView.IsActivated)
                            {
                                currentLinkNodeModelView.DeviceModelView.DeactivateSerialNumberOnUnassignment();
                                this.ProcessorModelView.UpdateActivatedDevicesCount(-1);
                            }
                        }

                        this.RaisePropertyChangeForH48Link();
                    }
                    else if (!ProcessorModelView.IgnoreLinkType(this.LinkType) && this.ProcessorModelView != null)
                    {
                        // The needs-activation count drops only when the removed node's parent
                        // supports activation, mirroring the add path.
                        this.ProcessorModelView.UpdateAssignedDevicesCount(-1);
                        if (oldLinkNodeModelView.ActivatableParentModelView.IsActivationSupported)
                        {
                            this.ProcessorModelView.UpdateAssignedDevicesNeedsActivationCount(-1);
                        }
                    }
                    else if (this.LinkType == LinkType.WiredDimmer)
                    {
                        // A removed control station lowers its area's wired dimmer count by 1,
                        // then the H48 helper updates the controlling processor.
                        var controlStationDeviceModelView = oldLinkNodeModelView.ParentModelView as ControlStationDeviceModelView;

                        if (controlStationDeviceModelView != null)
                        {
                            ((controlStationDeviceModelView.ParentModelView as ControlStationModelView).ParentModelView as AreaModelView).UpdateAssignedWiredDimmerCount(-1);
                        }

                        this.UpdateCountPropertiesOnRemomvingDeviceForH48Link(oldLinkNodeModelView);
                    }
                    else if (this.LinkType == LinkType.QuantumEnclosedDriverWiredLink)
                    {
                        this.UpdateCountPropertiesOnRemomvingDeviceForH48Link(oldLinkNodeModelView);
                    }
                    else if (this.LinkType == LinkType.QuantumInterface && oldLinkNodeModelView.DeviceModelView.ModelInfo.IsQSIODevice())
                    {
                        (oldLinkNodeModelView.DeviceModelView as EnclosureDeviceModelView).EnclosureModelView.UpdateAccessors();
                    }

                    if (oldLinkNodeModelView.DeviceModelView != null)
                    {
                        DeviceModelViewBase deviceModelViewBase = oldLinkNodeModelView.DeviceModelView as DeviceModelViewBase;
                        // The ESN DALI flag is recomputed from the remaining nodes only when the
                        // removed device was such a device and the flag was set.
                        if (deviceModelViewBase != null && deviceModelViewBase.IsESNDALIDevice && this.IsAnyESNDALIAssignedOnLink)
                        {
                            this.RefreshESNDALIDeviceState();
                        }
                    }

                    this.RaisePropertyChangedEvent("DeviceCountOnLink");
                    break;
            }

            if (this.LinkType != LinkType.QuantumTenZone)
            {
                // Zones are recounted after every change except on QuantumTenZone links.
                this.ReCalculateAssignedZones();
            }
        }

        private void UpdateCountPropertiesOnAddingDeviceForH48Link()
        {
            // Counts the new device on the controlling processor of the owner's device, adding 1
            // to both the assigned and needs-activation counts. It then asks the link that owner
            // device sits on at the processor to raise its H48 notices. Nothing happens without an
            // owner node or a controlling processor.
            if (this.OwnerLinkNode != null)
            {
                if (this.OwnerLinkNode.DeviceModelView.ControllingProcessor != null)
                {
                    if (this.OwnerLinkNode.DeviceModelView.ControllingProcessor != null)
                    {
                        this.OwnerLinkNode.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesCount(1);
                        this.OwnerLinkNode.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesNeedsActivationCount(1);
                    }

                    if ((this.OwnerLinkNode.DeviceModelView.LinkNodeOnControllingProcessor != null && this.OwnerLinkNode.DeviceModelView.LinkNodeOnControllingProcessor.LinkAssignedTo != null))
                    {
                        this.OwnerLinkNode.DeviceModelView.LinkNodeOnControllingProcessor.LinkAssignedTo.RaisePropertyChangeForH48Link();
                    }
                }
            }
        }

        private void UpdateCountPropertiesOnRemomvingDeviceForH48Link(LinkNodeModelView oldLinkNodeModelView)
        {
            // Reverses UpdateCountPropertiesOnAddingDeviceForH48Link, and also deactivates the
            // removed device's serial number and lowers the activated count when it was activated.
            if (this.OwnerLinkNode != null)
            {
                if (this.OwnerLinkNode.DeviceModelView.ControllingProcessor != null)
                {
                    this.OwnerLinkNode.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesCount(-1);
                    this.OwnerLinkNode.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesNeedsActivationCount(-1);

                    if (oldLinkNodeModelView.DeviceModelView.IsActivated)
                    {
                        oldLinkNodeModelView.DeviceModelView.DeactivateSerialNumberOnUnassignment();
                        this.OwnerLinkNode.DeviceModelView.ControllingProcessor.UpdateActivatedDevicesCount(-1);
                    }
                    if (this.OwnerLinkNode.DeviceModelView.LinkNodeOnControllingProcessor != null && this.OwnerLinkNode.DeviceModelView.LinkNodeOnControllingProcessor.LinkAssignedTo != null)
                    {
                        this.OwnerLinkNode.DeviceModelView.LinkNodeOnControllingProcessor.LinkAssignedTo.RaisePropertyChangeForH48Link();
                    }
                }
            }
        }
        private void RemoveUnassignedLinkNode(LinkNodeModelView oldLinkNodeModelView)
        {
            // Removes the node from the assigned list under the same CanAssignDeviceNode rule used
            // to add it.
            if (this.CanAssignDeviceNode(oldLinkNodeModelView))
            {
                this.AssignedDeviceNodes.Remove(oldLinkNodeModelView);
            }

            foreach (ZoneModelView zoneAssignment in this.GetAssignedZones(oldLinkNodeModelView))
            {
                if (this.AssignedZoneNodes.Contains(zoneAssignment))
                {
                    // A zone is dropped only if no remaining assigned node still maps to it.
                    // Example: N1 and N2 are both in zone Z; removing N1 keeps Z, and removing N2
                    // afterwards drops it.
                    bool isLinkContainingLinkNodesOnAssignedZone = this.AssignedDeviceNodes.Any(p => this.GetAssignedZones(p).Any(z => z == zoneAssignment));
                    if (!isLinkContainingLinkNodesOnAssignedZone)
                    {
                        this.AssignedZoneNodes.Remove(zoneAssignment);
                    }
                }
            }

            if (oldLinkNodeModelView.AssignedLoadModelView != null)
            {
                // The load stops reporting zone moves to this link once its node is gone.
                oldLinkNodeModelView.AssignedLoadModelView.PropertyChanged -= this.Zonable_PropertyChanged;
            }

            // Nodes that were activated, or are addressed ballasts, take this branch. It lowers
            // the activated count, the ballast counts on ballast links and the area shade count,
            // books −1 assigned and −1 activated in the summary, then clears ESN or QSM state.
            // Other nodes take the second branch.
            if ((oldLinkNodeModelView.DeviceModelView != null && oldLinkNodeModelView.DeviceModelView.IsActivated) || oldLinkNodeModelView.IsBallastAddressed)
            {
                this.UpdateActivatedDevicesCount(-1);
                if (this.LinkType.IsLinkTypeBallast())
                {
                    this.UpdateAssignedBallastsCount(-1);
                    this.UpdateActivatedBallastsCount(-1);
                }

                DeviceModelViewBase shadeDeviceModelView = oldLinkNodeModelView.DeviceModelView as DeviceModelViewBase;
                if (shadeDeviceModelView != null && shadeDeviceModelView.IsShade)
                {
                    oldLinkNodeModelView.DeviceModelView.AreaModelView.UpdateTheNumberOfActivatedShades(-1);
                }

                this.UpdateActivatedDeviceDictionaryOnActivationProgress(oldLinkNodeModelView, -1, -1);

                // Sometimes after unsetting a ballast to a different type, we are unable to reduct the count either on esn area or processor level
                // Hence using a brute-force approach.
                if (oldLinkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForESN())
                {
                    // For each ballast link of the ESN device, addressing is cleared on every
                    // addressed ballast. That link's assigned and activated ballast counts are
                    // subtracted from it and from this link, and it is marked for recount with
                    // null. Example: 8 assigned and 5 activated give −8 and −5 to both.
                    foreach (LinkNodeModelView currentLinkNodeModel in oldLinkNodeModelView.DeviceModelView.LinkNodeModelViewCollection)
                    {
                        if (currentLinkNodeModel.IsLinkTypeBallast)
                        {
                            foreach (LinkNodeModelView linkNode in currentLinkNodeModel.LinkAssignedTo.LinkNodeModelViewCollection)
                            {
                                DeviceModelViewBase deviceModelViewBase = linkNode.DeviceModelView as DeviceModelViewBase;
                                if (deviceModelViewBase != null && deviceModelViewBase.IsBallast && linkNode.IsBallastAddressed)
                                {
                                    linkNode.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                                }
                            }

                            int currentAssignedBallastsCount = (int)currentLinkNodeModel.LinkAssignedTo.NumberOfAssignedBallasts;
                            currentLinkNodeModel.LinkAssignedTo.UpdateAssignedBallastsCount(-currentAssignedBallastsCount);
                            this.UpdateAssignedBallastsCount(-currentAssignedBallastsCount);

                            // Null forces that link to recount its assigned ballasts on the next
                            // read instead of keeping a subtracted value.
                            currentLinkNodeModel.LinkAssignedTo.NumberOfAssignedBallasts = null;

                            int currentActivatedBallastsCount = -(currentLinkNodeModel.LinkAssignedTo.NumberOfActivatedBallasts);
                            currentLinkNodeModel.LinkAssignedTo.UpdateActivatedBallastsCount(currentActivatedBallastsCount);
                            this.UpdateActivatedBallastsCount(currentActivatedBallastsCount);
                        }
                    }
                }
                else if (oldLinkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForQSM())
                {
                    List<SensorModelView> sensors = ((EnclosureDeviceModelView)oldLinkNodeModelView.DeviceModelView).WirelessSensorsList;
                    int updatedCountForActivatedSensors = 0;
                    // Activated sensors are deactivated unless the node's link is a
                    // FiveZoneSgRLink, but every activated sensor is counted for the subtraction
                    // either way.
                    foreach (SensorModelView sensor in sensors)
                    {
                        if (sensor.IsActivated)
                        {
                            if (oldLinkNodeModelView.LinkType != LinkType.FiveZoneSgRLink)
                            {
                                sensor.DeactivateDevice(null);
                            }

                            updatedCountForActivatedSensors++;
                        }
                    }

                    int sensorsCount = sensors.Count;

                    this.UpdateTheNumberOfSensorsAssignedOnQSM(-sensorsCount);
                    this.UpdateTheNumberOfSensorsActivatedOnQSM(-updatedCountForActivatedSensors);
                }
            }
            else
            {
                // Nodes that are neither activated nor addressed book only −1 assigned in the
                // summary, then clear counts that depend on the device class.
                DeviceModelViewBase deviceModelViewBase = oldLinkNodeModelView.DeviceModelView as DeviceModelViewBase;
                if (deviceModelViewBase != null)
                {
                    this.UpdateActivatedDeviceDictionaryOnActivationProgress(oldLinkNodeModelView, 0, -1);

                    // A ballast only lowers the assigned ballast count when the owner device has a
                    // controlling processor, matching the add path.
                    if (this.LinkType.IsLinkTypeBallast() && this.OwnerLinkNode.DeviceModelView.ControllingProcessor != null)
                    {
                        this.UpdateAssignedBallastsCount(-1);
                    }

                    if (deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QUANTUM_DIN_RAIL_DIMMING_MODULE ||
                        deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QUANTUM_DIN_RAIL_NON_DIMMING_MODULE ||
                        deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QP2_DIN_RAIL_DIMMING_MODULE ||
                        deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QP2_DIN_RAIL_NON_DIMMING_MODULE ||
                        deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QUANTUM_DIN_RAIL_SOLA_DRIVER ||
                        deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QP2_DIN_RAIL_SOLA_DRIVER ||
                        deviceModelViewBase.DeviceClassType == DeviceClass.DEVICE_CLASS_QUANTUM_DIN_RAIL_TEMPERATURE_SENSOR)
                    {
                        // For the listed DIN rail module classes, the assigned ballast counts of
                        // the device's own ballast links are summed and each of those links is
                        // marked for recount.
                        int currentAssignedBallastsCount = 0;
                        foreach (LinkNodeModelView linkNodeModelView in deviceModelViewBase.LinkNodeModelViewCollection)
                        {
                            if (linkNodeModelView.IsLinkTypeBallast)
                            {
                                currentAssignedBallastsCount += (int)linkNodeModelView.LinkAssignedTo.NumberOfAssignedBallasts;
                                linkNodeModelView.LinkAssignedTo.NumberOfAssignedBallasts = null;
                            }
                        }

                        EnclosureModelView enclosureModelView = deviceModelViewBase.ParentModelView as EnclosureModelView;

                        // In the din rail cases for QP2 panels, if it is the first link and it is attached to
                        // processor, then the ballast count will be handled by the processor.
                        if (this.ProcessorModelView == null || this.ProcessorModelView.ParentModelView != enclosureModelView)
                        {
                            if (oldLinkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForESN())
                            {
                                enclosureModelView.UpdateAssignedBallastsCountForESN(-currentAssignedBallastsCount, deviceModelViewBase);
                            }
                        }

                        // The summed ballasts are always subtracted from this link, whether or not
                        // the ESN enclosure update above ran.
                        this.UpdateAssignedBallastsCount(-currentAssignedBallastsCount);
                    }
                    else if (deviceModelViewBase.DeviceClassType.IsDeviceClassForQSM())
                    {
                        // The QSM's assigned and activated sensor totals are removed from this
                        // link and, through it, from the processor.
                        List<SensorModelView> sensors = ((EnclosureDeviceModelView)deviceModelViewBase).WirelessSensorsList;
                        int currentAssignedSensorsCount = sensors.Count;
                        int currentActivatedSensorsCount = sensors.Count(sensor => sensor.IsActivated);

                        this.UpdateTheNumberOfSensorsActivatedOnQSM(-currentActivatedSensorsCount);
                        this.UpdateTheNumberOfSensorsAssignedOnQSM(-currentAssignedSensorsCount);
                    }
                    else if (deviceModelViewBase.EnclosureDeviceInfo != null && deviceModelViewBase.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CrestronInterface)
                    {
                        // The interface device type checked here clears its ballast links through
                        // the dedicated helper.
                        this.UpdateAssignedActivatedBallastsCountForDBILinkOnUnassignment(oldLinkNodeModelView);
                    }
                }
                else if (oldLinkNodeModelView.ActivatableParentModelView is SmartLampModelView && oldLinkNodeModelView.ActivatableParentModelView.IsActivated)
                {
                    // Reached when the node's device is not a DeviceModelViewBase but its smart
                    // lamp parent is activated; that activation is subtracted here.
                    this.UpdateActivatedDevicesCount(-1);
                }
            }

            // Serial numbers are released on unassignment for every link type except
            // WiredDimmerLink.
            if (oldLinkNodeModelView.LinkType != LinkType.WiredDimmer && oldLinkNodeModelView.ActivatableParentModelView != null)
            {
                oldLinkNodeModelView.ActivatableParentModelView.DeactivateSerialNumberOnUnassignment();
            }
        }

        /// <summary>
        /// Gets assigned zones.
        /// </summary>
        /// <param name="oldLinkNodeModelView">Link node model view.</param>
        /// <returns>Zones collection.</returns>
        private IEnumerable<ZoneModelView> GetAssignedZones(LinkNodeModelView oldLinkNodeModelView)
        {
            // A smart lamp parent contributes its emitter zone, which may be null; callers guard
            // against null where they add. Other devices contribute all AssignedZones, whereas
            // AddZonesToCollection uses only AssignedNonShadeZones.
            List<ZoneModelView> zones = new List<ZoneModelView>();
            SmartLampModelView smartLampModelView = oldLinkNodeModelView.ParentModelView as SmartLampModelView;
            if (smartLampModelView != null)
            {
                zones.Add(smartLampModelView.EmitterModelView.AssociatedZone);
            }
            else
            {
                DeviceModelViewBase deviceModelViewBase = oldLinkNodeModelView.DeviceModelView as DeviceModelViewBase;

                if (deviceModelViewBase != null)
                {
                    zones.AddRange(deviceModelViewBase.AssignedZones);
                }
            }

            return zones;
        }

        /// <summary>
        /// Updates assigned activated ballasts on processor level on unassignment of device for DBI link from the link
        /// </summary>
        /// <param name="oldLinkNodeModelView">The old LinkNodeModelView.</param>
        private void UpdateAssignedActivatedBallastsCountForDBILinkOnUnassignment(LinkNodeModelView oldLinkNodeModelView)
        {
            if (oldLinkNodeModelView.DeviceModelView != null)
            {
                // Sums assigned and activated ballasts over every ballast link of the removed
                // interface device, clears addressing on addressed ballasts there and marks each
                // link for recount. Both totals are then subtracted from this link. Example: two
                // ballast links with 4 and 6 assigned give −10.
                int currentAssignedBallastsCount = 0;
                int currentActivatedBallastsCount = 0;

                foreach (LinkNodeModelView linkNode in oldLinkNodeModelView.DeviceModelView.LinkNodeModelViewCollection)
                {
                    if (linkNode.IsLinkTypeBallast)
                    {
                        currentAssignedBallastsCount += (int)linkNode.LinkAssignedTo.NumberOfAssignedBallasts;

                        // Sometimes after unsetting ballasts, we are unable to reduct the activated count either on esn area or processor level
                        // Hence using a brute-force approach.
                        currentActivatedBallastsCount += linkNode.LinkAssignedTo.NumberOfActivatedBallasts;

                        foreach (LinkNodeModelView linkNodeModelView in linkNode.LinkAssignedTo.LinkNodeModelViewCollection)
                        {
                            DeviceModelViewBase deviceModelViewBase = linkNodeModelView.DeviceModelView as DeviceModelViewBase;
                            if (deviceModelViewBase != null && deviceModelViewBase.IsBallast && linkNodeModelView.IsBallastAddressed)
                            {
                                linkNodeModelView.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                            }
                        }

                        linkNode.LinkAssignedTo.NumberOfAssignedBallasts = null;
                    }
                }

                this.UpdateAssignedBallastsCount(-currentAssignedBallastsCount);
                this.UpdateActivatedBallastsCount(-currentActivatedBallastsCount);
            }
        }

        private void AddAssignedLinkNode(LinkNodeModelView linkNodeModelView)
        {
            // A node is added only if it is absent and CanAssignDeviceNode accepts it, so repeated
            // add events do not duplicate it.
            if (!this.AssignedDeviceNodes.Contains(linkNodeModelView))
            {
                if (this.CanAssignDeviceNode(linkNodeModelView))
                {
                    this.AssignedDeviceNodes.Add(linkNodeModelView);
                }
            }

            if (linkNodeModelView.DeviceModelView != null)
            {
                // A Valid serial number counts the node as both assigned and activated in the
                // summary; any other state counts it as assigned only.
                if (linkNodeModelView.DeviceModelView.SerialNumberState.IsValid())
                {
                    this.UpdateActivatedDeviceDictionaryOnActivationProgress(linkNodeModelView, 1, 1);
                }
                else
                {
                    this.UpdateActivatedDeviceDictionaryOnActivationProgress(linkNodeModelView, 0, 1);
                }
            }

            if (linkNodeModelView.AssignedLoadModelView != null)
            {
                // Detaching before attaching keeps one zone-move subscription per load.
                linkNodeModelView.AssignedLoadModelView.PropertyChanged -= this.Zonable_PropertyChanged;
                linkNodeModelView.AssignedLoadModelView.PropertyChanged += this.Zonable_PropertyChanged;
            }

            foreach (ZoneModelView zoneAssignment in this.GetAssignedZones(linkNodeModelView))
            {
                // Each zone of the node that is not yet listed is watched for deletion before it
                // is added, so a deletion cannot go unnoticed.
                if (zoneAssignment != null && !this.AssignedZoneNodes.Contains(zoneAssignment))
                {
                    zoneAssignment.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                    zoneAssignment.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.zoneModelView_PropertyChanged);
                    this.AssignedZoneNodes.Add(zoneAssignment);
                }
            }
        }

        /// <summary>
        /// Updates the number of different devices dictionary.
        /// </summary>
        /// <param name="deviceType">Device for which count needs to updated.</param>
        /// <param name="numberOfDevice">Count to be updated.</param>
        private void UpdateNumberOfDifferentTypesOfDevicesDictionary(DeviceTypesForActivationSummary deviceType, int numberOfDevice)
        {
            // Skipped while the dictionary is null, because its first read counts from scratch. A
            // missing key is created only for a positive delta, and a key whose total falls to
            // zero or below is removed. Example: Shades at 1 with −1 is removed; a missing
            // Repeaters key with −1 is ignored.
            if (this.numberOfDifferentTypesOfDevicesDictionary != null)
            {
                if (!this.numberOfDifferentTypesOfDevicesDictionary.ContainsKey(deviceType))
                {
                    if (numberOfDevice > 0)
                    {
                        this.numberOfDifferentTypesOfDevicesDictionary.Add(deviceType, numberOfDevice);
                    }
                }
                else
                {
                    this.numberOfDifferentTypesOfDevicesDictionary[deviceType] = this.numberOfDifferentTypesOfDevicesDictionary[deviceType] + numberOfDevice;
                    if (this.numberOfDifferentTypesOfDevicesDictionary[deviceType] <= 0)
                    {
                        this.numberOfDifferentTypesOfDevicesDictionary.Remove(deviceType);
                    }
                }

                this.OnPropertyChanged("NumberOfDifferentTypesOfDevicesDictionary");
            }
        }

        /// <summary>
        /// Updates the count of the number of different activated devices dictionary.
        /// </summary>
        /// <param name="deviceType">Device for which count needs to updated..</param>
        /// <param name="numberOfActivateDevices">Count to be updated.</param>
        private void UpdateNumberOfDifferentTypeOfActivatedDevicesDictionary(DeviceTypesForActivationSummary deviceType, int numberOfActivateDevices)
        {
            // Same rules as the assigned dictionary, applied to the activated counts.
            if (this.numberOfDifferentTypesOfActivatedDevicesDictionary != null)
            {
                if (!this.numberOfDifferentTypesOfActivatedDevicesDictionary.ContainsKey(deviceType))
                {
                    if (numberOfActivateDevices > 0)
                    {
                        this.numberOfDifferentTypesOfActivatedDevicesDictionary.Add(deviceType, numberOfActivateDevices);
                    }
                }
                else
                {
                    this.numberOfDifferentTypesOfActivatedDevicesDictionary[deviceType] = this.numberOfDifferentTypesOfActivatedDevicesDictionary[deviceType] + numberOfActivateDevices;
                    if (this.numberOfDifferentTypesOfActivatedDevicesDictionary[deviceType] <= 0)
                    {
                        this.numberOfDifferentTypesOfActivatedDevicesDictionary.Remove(deviceType);
                    }
                }

                this.OnPropertyChanged("NumberOfDifferentTypesOfActivatedDevicesDictionary");
            }
        }

        private void UpdateDevicesDictionaries(DeviceTypesForActivationSummary deviceType, int numberOfAssignedDevice, int numberOfActivateDevice)
        {
            // Assigned and activated deltas are always applied together so that the two
            // dictionaries use the same category for a node.
            this.UpdateNumberOfDifferentTypesOfDevicesDictionary(deviceType, numberOfAssignedDevice);
            this.UpdateNumberOfDifferentTypeOfActivatedDevicesDictionary(deviceType, numberOfActivateDevice);
        }

        private void UpdateForSelectedDictionaries(LinkNodeModelView linkNodeModelView, DeviceTypesForActivationSummary deviceTypesForActivationSummary)
        {
            // Adds one assigned entry, plus one activated entry when the device's serial number
            // state is Valid. Nodes without a DeviceModelViewBase add nothing.
            if (linkNodeModelView.DeviceModelView != null)
            {
                DeviceModelViewBase deviceModelView = linkNodeModelView.DeviceModelView as DeviceModelViewBase;
                if (deviceModelView != null)
                {
                    if (deviceModelView.GetDevice().SerialNumberState.IsValid())
                    {
                        this.UpdateDevicesDictionaries(deviceTypesForActivationSummary, 1, 1);
                    }
                    else
                    {
                        this.UpdateDevicesDictionaries(deviceTypesForActivationSummary, 1, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the dictionaries fpr actvated devices.
        /// </summary>
        /// <param name="linkNodeModelView">Link node model view.</param>
        private void UpdateActivatedSummaryDictionaries(LinkNodeModelView linkNodeModelView)
        {
            // Uses the same category rules as the add case of
            // UpdateActivatedDeviceDictionaryOnActivationProgress and serves the initial count.
            // The fallback also runs for nodes without a device, but UpdateForSelectedDictionaries
            // then adds nothing.
            bool isUpdated = false;

            if (linkNodeModelView.DeviceModelView != null)
            {
                DeviceModelViewBase deviceModelViewBase = linkNodeModelView.DeviceModelView as DeviceModelViewBase;

                if (deviceModelViewBase != null)
                {
                    if (deviceModelViewBase.EnclosureDeviceInfo != null)
                    {
                        switch (deviceModelViewBase.EnclosureDeviceInfo.EnclosureDeviceType)
                        {
                            case EnclosureDeviceType.Shade:
                            case EnclosureDeviceType.SerenaShade:
                            case EnclosureDeviceType.QuantumSunshade:
                            case EnclosureDeviceType.QuantumClimateShade:
                                this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.Shades);
                                isUpdated = true;
                                break;

                            case EnclosureDeviceType.Repeater:
                                this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.Repeaters);
                                isUpdated = true;
                                break;

                            default:
                                break;
                        }
                    }

                    // For device wall control
                    if (!isUpdated && deviceModelViewBase.ControlStationDeviceInfo != null)
                    {
                        switch (deviceModelViewBase.ControlStationDeviceInfo.DeviceFamilyType)
                        {
                            case DeviceFamily.Shade:
                                this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.Shades);
                                isUpdated = true;
                                break;
                            case DeviceFamily.Repeater:
                                this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.Repeaters);
                                isUpdated = true;
                                break;
                            case DeviceFamily.Keypad:
                            case DeviceFamily.WirelessDevice:
                            case DeviceFamily.HomeAutomationWirelessDevices:
                            case DeviceFamily.KeypadSensor:
                                if (linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.IsRFLink == false)
                                {
                                    this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.WallControls);
                                    isUpdated = true;
                                }

                                break;
                            case DeviceFamily.WireControl:
                                break;
                        }

                        if (linkNodeModelView.DeviceModelView.DeviceClassType.IsDeviceClassForPalladiomThermostat())
                        {
                            this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.WallControls);
                            isUpdated = true;
                        }
                    }
                }
            }

            if (!isUpdated)
            {
                // Dictionary for device
                if (linkNodeModelView.LinkAssignedTo != null && linkNodeModelView.LinkAssignedTo.IsRFLink)
                {
                    this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.Devices);
                }
                else
                {
                    this.UpdateForSelectedDictionaries(linkNodeModelView, DeviceTypesForActivationSummary.Equipment);
                }
            }
        }

        private void GetDiffrentTypesOfDevices()
        {
            // Creates whichever dictionary is missing, then adds every assigned node whose parent
            // supports activation. It adds to any existing entries, and both getters call it only
            // while their field is null.
            if (this.numberOfDifferentTypesOfDevicesDictionary == null)
            {
                this.numberOfDifferentTypesOfDevicesDictionary = new ObservableDictionary<DeviceTypesForActivationSummary, int>();
            }

            if (this.numberOfDifferentTypesOfActivatedDevicesDictionary == null)
            {
                this.numberOfDifferentTypesOfActivatedDevicesDictionary = new ObservableDictionary<DeviceTypesForActivationSummary, int>();
            }

            int assignedDeviceNodesCount = this.AssignedDeviceNodes.Count;
            for (int linkNodeIndex = 0; linkNodeIndex < assignedDeviceNodesCount; linkNodeIndex++)
            {
                LinkNodeModelView currentLinkNodeModelView = this.AssignedDeviceNodes[linkNodeIndex];

                // Don't do the summary if not supported on design and project.
                if (!currentLinkNodeModelView.ActivatableParentModelView.IsActivationSupported)
                {
                    continue;
                }

                this.UpdateActivatedSummaryDictionaries(currentLinkNodeModelView);
            }
        }

        /// <summary>
        /// Updates number of devices in devices not in database collection
        /// </summary>
        /// <param name="deviceNotInDatabaseCollection">Device that are assigned but not in database</param>
        public void UpdateNotInDatabaseDeviceCollection(List<DeviceNotInDatabase> deviceNotInDatabaseCollection)
        {
            // Rebuilds the list on the dispatcher thread, and Invoke waits for that to finish.
            // Afterwards the notices are raised and the response states of the link and processor
            // are recomputed; the last call requires a processor view.
            this.Dispatcher.Invoke(new Action(() => this.BuildNotInDataBaseCollection(deviceNotInDatabaseCollection)));

            this.OnPropertyChanged("NumberOfDeviceFailure");
            this.RaisePropertyChangedEvent("DevicesAssignedAndNotInDatabase");
            this.UpdateStatus();
            this.UpdateStatusWithoutBallasts();
            this.ProcessorModelView.UpdateStatusForProcessor();
        }

        private void BuildNotInDataBaseCollection(List<DeviceNotInDatabase> deviceNotInDatabaseCollection)
        {
            List<DeviceNotInDatabase> deviceNotInDatabaseCollectionLocal = deviceNotInDatabaseCollection;

            // Empties the list in place by removing index 0 as many times as it had items, then
            // adds one view per entry; a null input leaves the list empty.
            int count = this.NotInDatabaseDevices.Count;
            for (int counter = count; counter > 0; counter--)
            {
                this.NotInDatabaseDevices.RemoveAt(0);
            }

            if (deviceNotInDatabaseCollectionLocal != null)
            {
                // Recreate the ObservableCollection
                foreach (DeviceNotInDatabase currentDeviceNotInDatabase in deviceNotInDatabaseCollectionLocal)
                {
                    DeviceNotInDatabaseModelView dada = new DeviceNotInDatabaseModelView(currentDeviceNotInDatabase);
                    this.NotInDatabaseDevices.Add(dada);
                }
            }

            // The processor receives the size difference. Example: 2 items before and 5 after pass
            // +3; 4 before and a null input pass −4.
            int diff = this.NotInDatabaseDevices.Count - count;
            if (diff != 0)
            {
                this.ProcessorModelView.UpdateNotInDatabaseDevicesCount(diff);
            }
        }

        /// <summary>
        /// Device Model Proprty Change Event Handler
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">Event data</param>
        protected override void DomainObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Each of the three response notices updates this link's matching state and, except on
            // ballast link types, the processor's matching state. Power total changes refresh
            // DevicesNotAssignedToPowerSupply. IsDeleted removes this link's devices from the
            // counters they fed. The base handler always runs last.
            switch (e.PropertyName)
            {
                case "ResponseRecievedForAllConnectedDevices":
                    this.UpdateStatus();
                    if (!this.LinkType.IsLinkTypeBallast())
                    {
                        this.ProcessorModelView.UpdateStatusForProcessor();
                    }

                    break;
                case "ResponseReceivedForAllConnectedDevicesWithoutBallasts":
                    this.UpdateStatusWithoutBallasts();
                    if (!this.LinkType.IsLinkTypeBallast())
                    {
                        this.ProcessorModelView.UpdateStatusForProcessorWithoutBallasts();
                    }

                    break;
                case "ResponseReceivedForAllConnectedBallasts":
                    this.UpdateStatusForBallasts();
                    if (!this.LinkType.IsLinkTypeBallast())
                    {
                        this.ProcessorModelView.UpdateStatusForProcessorForBallasts();
                    }

                    break;
                case "NumberOfDeviceFailure":
                    // Copies the runtime value without raising a notice; NumberOfDeviceFailure is
                    // re-raised by UpdateNotInDatabaseDeviceCollection.
                    this.numberOfDeviceFailure = this.LinkRuntimeDomainObject.NumberOfDeviceFailure;
                    break;

                case "TotalPowerConsumedOnLink":
                case "TotalPowerSupplyAvailableOnLink":
                    this.OnPropertyChanged("DevicesNotAssignedToPowerSupply");
                    break;

                case "IsDeleted":
                    // When the processor still exists and counts this link type, its assigned
                    // count drops by this link's devices. Example: 6 assigned nodes give −6; a
                    // QuantumHighBayLink passes 0 here, since its own branch below removes its devices.
                    if (this.ProcessorModelView != null && !this.ProcessorModelView.IsDeleted && !ProcessorModelView.IgnoreLinkType(this.LinkType))
                    {
                        // On assigning new link, Assigned Device count doesnt get properly updated for Quantum as on deletion link gets unassigned first and hence there is no need to update the count of Assigned Device.
                        // For H48Link returing 0 as it will handle cleaning of its devices once isDeleted flag is recived.
                        int count = NumberOfAssignedDevices;
                        if (this.LinkType == LinkType.QuantumHighBayLink)
                        {
                            count = 0;
                        }

                        this.ProcessorModelView.UpdateAssignedDevicesCount(-count);
                    }

                    if (this.LinkType.IsHWQSQSLink())
                    {
                        // A deleted HWQS QS link no longer contributes to the processor's ESN DALI
                        // flag.
                        this.IsAnyESNDALIAssignedOnLink = false;
                    }

                    if (this.LinkType == LinkType.WiredDimmer)
                    {
                        // Each H48WiredDimmer control station lowers its area's wired dimmer
                        // count. When the owner device has a controlling processor, it also lowers
                        // that processor's assigned and needs-activation counts and, if activated,
                        // its activated count after releasing the serial number.
                        LinkNodeModelView ownerLinkNodeModelView = this.LinkNodeModelViewCollection.First(p => p.IsLinkOwner);
                        foreach (LinkNodeModelView deviceLinkNodeModelView in this.LinkNodeModelViewCollection.Where(p =>
                        {
                            if (!p.IsLinkOwner && p.DeviceModelView != null)
                            {
                                DeviceModelViewBase deviceModelView = p.DeviceModelView as DeviceModelViewBase;
                                if (deviceModelView != null && deviceModelView.ControlStationDeviceInfo != null)
                                {
                                    return deviceModelView.ControlStationDeviceInfo.DeviceType == DeviceType.H48WiredDimmer;
                                }
                            }

                            return false;
                        }).ToList())
                        {
                            ((deviceLinkNodeModelView.DeviceModelView.ParentModelView as ControlStationModelView).ParentModelView as AreaModelView).UpdateAssignedWiredDimmerCount(-1);

                            if (ownerLinkNodeModelView.DeviceModelView.ControllingProcessor != null)
                            {
                                ownerLinkNodeModelView.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesCount(-1);
                                ownerLinkNodeModelView.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesNeedsActivationCount(-1);

                                if (deviceLinkNodeModelView.DeviceModelView.IsActivated)
                                {
                                    deviceLinkNodeModelView.DeviceModelView.DeactivateSerialNumberOnUnassignment();
                                    ownerLinkNodeModelView.DeviceModelView.ControllingProcessor.UpdateActivatedDevicesCount(-1);
                                }
                            }
                        }
                    }
                    else if (this.LinkType == LinkType.QuantumHighBayLink)
                    {
                        //On assigning new link, Activated Device count doesnt get properly updated for Quantum as on deletion link gets unassigned first and hence there is no need to update the count of Activated Device.
                        if (this.ProcessorModelView != null)
                        {
                            // Removes every H48/Q96 device from the processor counts and releases
                            // the serial numbers of the activated ones.
                            this.ProcessorModelView.UpdateAssignedDevicesCount(-this.AssignedDeviceNodesOnH48Q96Link.Count);
                            this.ProcessorModelView.UpdateAssignedDevicesNeedsActivationCount(-this.AssignedDeviceNodesOnH48Q96Link.Count);

                            foreach (LinkNodeModelView linkNodeModelView in this.AssignedDeviceNodesOnH48Q96Link)
                            {
                                if (linkNodeModelView.DeviceModelView.IsActivated)
                                {
                                    linkNodeModelView.DeviceModelView.DeactivateSerialNumberOnUnassignment();
                                    this.ProcessorModelView.UpdateActivatedDevicesCount(-1);
                                }
                            }
                        }
                    }
                    else if (this.LinkType == LinkType.QuantumEnclosedDriverWiredLink)
                    {
                        // Devices of the QED wired interface type checked here are taken off the
                        // owner's controlling processor, following the same rules as the wired
                        // dimmer branch.
                        LinkNodeModelView ownerLinkNodeModelView = this.LinkNodeModelViewCollection.First(p => p.IsLinkOwner);
                        foreach (LinkNodeModelView deviceLinkNodeModelView in this.LinkNodeModelViewCollection.Where(p =>
                        {
                            if (!p.IsLinkOwner && p.DeviceModelView != null)
                            {
                                DeviceModelViewBase deviceModelView = p.DeviceModelView as DeviceModelViewBase;
                                if (deviceModelView != null && deviceModelView.EnclosureDeviceInfo != null)
                                {
                                    return deviceModelView.EnclosureDeviceInfo.DeviceType == DeviceType.H48QEDWiredCrestronInterface;
                                }
                            }

                            return false;
                        }).ToList())
                        {
                            if (ownerLinkNodeModelView.DeviceModelView.ControllingProcessor != null)
                            {
                                ownerLinkNodeModelView.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesCount(-1);
                                ownerLinkNodeModelView.DeviceModelView.ControllingProcessor.UpdateAssignedDevicesNeedsActivationCount(-1);

                                if (deviceLinkNodeModelView.DeviceModelView.IsActivated)
                                {
                                    deviceLinkNodeModelView.DeviceModelView.DeactivateSerialNumberOnUnassignment();
                                    ownerLinkNodeModelView.DeviceModelView.ControllingProcessor.UpdateActivatedDevicesCount(-1);
                                }
                            }
                        }
                    }
                    else if (this.LinkType == LinkType.DigitalBallast)
                    {
                        // For each interface device reached through a ballast node, addressing is
                        // cleared on the addressed ballasts of its link. That link's assigned
                        // ballast count is subtracted and the link is marked for recount.
                        foreach (LinkNodeModelView linkNodeModelView in LinkNodeModelViewCollection)
                        {
                            if (linkNodeModelView.IsLinkTypeBallast)
                            {
                                DeviceModelViewBase deviceModelView = linkNodeModelView.DeviceModelView as DeviceModelViewBase;
                                if (deviceModelView != null && deviceModelView.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.CrestronInterface)
                                {
                                    foreach (LinkNodeModelView currentLinkNode in linkNodeModelView.LinkAssignedTo.AssignedDeviceNodes)
                                    {
                                        DeviceModelViewBase currentLinkNodeDeviceModelView = currentLinkNode.DeviceModelView as DeviceModelViewBase;
                                        if (currentLinkNodeDeviceModelView != null && currentLinkNodeDeviceModelView.IsBallast && currentLinkNode.IsBallastAddressed)
                                        {
                                            currentLinkNode.SetAddressingAndDeviceStatus(false, DeviceActivationStates.None);
                                        }
                                    }

                                    linkNodeModelView.LinkAssignedTo.UpdateAssignedBallastsCount(-((int)linkNodeModelView.LinkAssignedTo.NumberOfAssignedBallasts));
                                    linkNodeModelView.LinkAssignedTo.NumberOfAssignedBallasts = null;
                                }
                            }
                        }
                    }
                    else if (this.LinkType == LinkType.QuantumInterface)
                    {
                        // Enclosures of QuantumInterface devices recompute their accessors once
                        // the link is gone.
                        foreach (LinkNodeModelView linkNodeModelView in this.LinkNodeModelViewCollection.Where(d => d.DeviceModelView.ObjectType == ObjectType.EnclosureDevice &&
                        (d.DeviceModelView as EnclosureDeviceModelView)?.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.QuantumInterface).ToList())
                        {
                            ((linkNodeModelView.DeviceModelView as EnclosureDeviceModelView).EnclosureModelView).UpdateAccessors();
                        }
                    }

                    break;
            }

            base.DomainObject_PropertyChanged(sender, e);
        }

        /// <summary>
        /// Update device status
        /// </summary>
        protected override void UpdateStatus()
        {
            // After the base computes the state, any not-in-database device lowers it to
            // PartialCompletedResponseState.
            base.UpdateStatus();

            if (this.NotInDatabaseDevices.Count > 0)
            {
                this.DeviceResponseState = DeviceResponseStateEnum.PartialCompletedResponseState;
            }
        }

        /// <summary>
        /// Update status on link
        /// </summary>
        protected override void UpdateStatusWithoutBallasts()
        {
            base.UpdateStatusWithoutBallasts();

            // Not-in-database devices turn the state into DevicesMissing unless the base already
            // set PartialCompletedResponseState.
            if (this.DeviceResponseStateWithoutBallasts != DeviceResponseStateEnum.PartialCompletedResponseState)
            {
                if (this.NotInDatabaseDevices.Count > 0)
                {
                    this.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.DevicesMissing;
                }
            }

            // Firmware access then overrides the state. Quantum and MyRoom products check
            // ShowLinkNodeInDeviceFirmwareTool on the owner node, and other products check
            // HasAnyFirmwareUpgradableDevice; both need an owner node.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
            {
                if (this.OwnerLinkNode.ShowLinkNodeInDeviceFirmwareTool)
                {
                    this.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.FirmwareToolAccess;
                }
            }
            else
            {
                if (this.OwnerLinkNode.HasAnyFirmwareUpgradableDevice)
                {
                    this.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.FirmwareToolAccess;
                }
            }

            // DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.FirmwareToolAccess so there is a response from transport.
            // now check if either devicesMissing or any of the link nodes is disconnected.
            if (this.DeviceResponseStateWithoutBallasts == DeviceResponseStateEnum.FirmwareToolAccess &&
                (this.NotInDatabaseDevices.Count > 0 || this.OwnerLinkNode.DeviceNodesOnAssignedLinkFiltered.Any(
                    device =>
                    {
                        if (device.DeviceModelView != null)
                        {
                            DeviceModelViewBase deviceModelViewBase = device.DeviceModelView as DeviceModelViewBase;
                            if (deviceModelViewBase != null)
                            {
                                return deviceModelViewBase.DeviceResponseState != DeviceResponseStateEnum.CompletedResponseState;
                            }
                        }

                        return false;
                    })))
            {
                // Example: base Completed with one missing device and firmware access allowed goes
                // to DevicesMissing, then FirmwareToolAccess, then PartialFirmwareToolAccess.
                this.DeviceResponseStateWithoutBallasts = DeviceResponseStateEnum.PartialFirmwareToolAccess;
            }
        }
        internal void UpdateStatusForDeviceFirmware()
        {
            // Recomputes the link state before asking the processor, so the processor reads the
            // updated link state.
            this.UpdateStatusWithoutBallasts();
            this.ProcessorModelView.UpdateStatusForDeviceFirmware();
        }
        /// <summary>
        /// Recalculates the number of devices with ballastAddressed on link and update link and its dependent properties on area and processor level.
        /// </summary>
        internal void RecalculateBallast()
        {
            // Counts the addressed ballast nodes and subtracts the stored activated ballast count.
            // The difference is then applied to both the ballast and device counters. Example: 7
            // addressed and 4 stored give +3 to each; 2 addressed and 4 stored give −2.
            int numberOfBallastWhichAreActivatedPreviously = this.LinkNodeModelViewCollection.Count(linkNode =>
            {
                if (linkNode.DeviceModelView != null)
                {
                    var device = linkNode.DeviceModelView as DeviceModelViewBase;
                    if (device != null && device.IsBallast)
                    {
                        return linkNode.IsBallastAddressed;
                    }
                }

                return false;
            }) - this.NumberOfActivatedBallasts;

            this.UpdateActivatedBallastsCount(numberOfBallastWhichAreActivatedPreviously);
            this.UpdateActivatedDevicesCount(numberOfBallastWhichAreActivatedPreviously);
        }

        public void ReorderDevices(DeviceModelViewBase deviceToMove, DeviceModelViewBase deviceAtTargetLocation, PowerSupplyOutputModelView powerSupplyAssignedToTargetDevice)
        {
            // may not need to check the Hardwired informaiton, since ideally a device and power s/c not be in
            // the same assignment.
            this.Link.ReArrangeDevicesOnLink((deviceToMove as DeviceModelViewBase).Device, deviceAtTargetLocation != null ? (deviceAtTargetLocation as DeviceModelViewBase).Device : null,
                powerSupplyAssignedToTargetDevice == null ? null : powerSupplyAssignedToTargetDevice.PowerSupplyOutput);
        }

        public void UpdateOrdersAfterUnpoweringPowerDrawingDevice(DeviceModelViewBase deviceRemoved)
        {
            // Link updates the device order after the device stops drawing power.
            this.Link.UpdateOrdersAfterUnpoweringPowerDrawingDevice(deviceRemoved.Device);
        }

        public void MoveAssignmentsFromLink(LinkModelView linkToMoveAssignmentsFrom)
        {
            // Moves the other link's assignments onto this link inside the domain model; the view
            // lists follow through the collection events.
            this.Link.MoveAssignmentsOnLink(linkToMoveAssignmentsFrom.Link);
        }

        public void RaisePropertyChangeForH48Link()
        {
            // Only QuantumHighBayLink raises these, since its H48/Q96 collections and counts are
            // rebuilt on every read.
            if (this.LinkType == LinkType.QuantumHighBayLink)
            {
                this.OnPropertyChanged("AssignedDeviceNodesOnH48Q96Link");
                this.OnPropertyChanged("NumberOfActivatedDevicesOnH48Q96Link");
                this.OnPropertyChanged("NumberOfActivatedQEDShadesOnH48Q96Link");
                this.OnPropertyChanged("NumberOfActivatedWiredDimmerOnH48Q96Link");
            }
        }
        public static LinkModelView GetModelView(Link link)
        {
            // Chooses the cached view type from ObjectType: Link gives LinkModelView and
            // PegasusLink gives PegasusLinkModelView. Any other object type returns null.
            LinkModelView linkModelView = null;
            switch (link.ObjectType)
            {
                case ObjectType.Link:
                    linkModelView = ModelViewCache.GetModelView<LinkModelView>(link);
                    break;

                case ObjectType.PegasusLink:
                    linkModelView = ModelViewCache.GetModelView<PegasusLinkModelView>(link);
                    break;

                default:
                    break;
            }

            return linkModelView;
        }

        #region Comparers

        /// <summary>
        /// Returns −1 when x has the lower CalculatedSortOrder, 1 when it has the higher one, and 0
        /// for equal orders.
        /// </summary>
        private class SortAssignedLinkNodesByCalculatedSortOrder : System.Collections.Generic.IComparer<LinkNodeModelView>
        {
            #region IComparer<T> Members

            int System.Collections.Generic.IComparer<LinkNodeModelView>.Compare(LinkNodeModelView x, LinkNodeModelView y)
            {
                if (x.CalculatedSortOrder < y.CalculatedSortOrder)
                {
                    return -1;
                }

                if (x.CalculatedSortOrder > y.CalculatedSortOrder)
                {
                    return 1;
                }

                return 0;
            }

            #endregion
        }

        /// <summary>
        /// Uses the same ordering rule as SortAssignedLinkNodesByCalculatedSortOrder, applied to
        /// power supply associations.
        /// </summary>
        private class SortPowerSupplyAssociationspsByCalculatedSortOrder : System.Collections.Generic.IComparer<PowerSupplyLinkAssociationModelView>
        {
            #region IComparer<T> Members

            int System.Collections.Generic.IComparer<PowerSupplyLinkAssociationModelView>.Compare(PowerSupplyLinkAssociationModelView x, PowerSupplyLinkAssociationModelView y)
            {
                if (x.CalculatedSortOrder < y.CalculatedSortOrder)
                {
                    return -1;
                }

                if (x.CalculatedSortOrder > y.CalculatedSortOrder)
                {
                    return 1;
                }

                return 0;
            }

            #endregion
        }

        #endregion
    }
}
