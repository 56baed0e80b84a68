/*
 * Keeps one communication link together with everything attached to it. Link nodes, the T-link
 * child, the graphical color association and sensor associations are each loaded from the project
 * database the first time they are read, then cached in fields. Fetch and
 * CreateNewIfNotInCacheElseReturnCachedVersion both go through FetchInternal, which checks the
 * delete manager and the shared cache before a database row becomes either a PegasusLink or a
 * plain Link. Power figures combine the group members, which are the power supply associations,
 * with the draw of devices on the assigned link nodes. DevicesOnLink keeps a 1-based
 * OrderOnCommunicationLink on every connected device, and property writes go through
 * SetPropertyInternal, which pre-validates and marks the link dirty only on a real change.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
/// <summary>
/// Represents the Link concept.
/// </summary>
namespace Belridor.Gulliver.DomainObjects
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents a <see cref="Link"/> emanated from a LP/QP.
    /// The leaf devices are connected to the link. 
    /// </summary>
    public partial class Link : DomainObjectGroupBase<PowerSupplyLinkAssociation, Link>, IConnection, IAssociationObject<Link, Area>, IInstanceDataProvider<LinkInstanceData>
    {
        #region fields

        /// <summary>
        /// Starts at ushort.MaxValue rather than null, so a new link reports that value until a
        /// subnet address is assigned or loaded. Writes go through SetPropertyInternal, which
        /// compares, stores and marks the link dirty.
        /// </summary>
        private ushort? subnetAddress = ushort.MaxValue;
        /// <summary>
        /// Devices connected to this link, in their OrderOnCommunicationLink order. DevicesOnLink
        /// refreshes this list through GetAssignedLinkNodes. It replaces the whole list when any
        /// device has no order yet.
        /// </summary>
        private List<ILinkAssignable> devicesOnLink = [];
        /// <summary>
        /// Defaults to true and is exposed through AllowRecalculatePowerAssignment.
        /// </summary>
        private bool allowRecalculatePowerAssignment = true;
        internal bool IsTLinkRearrangementForOlderDatabasesInProgress { get; set; }
        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> class.
        /// </summary>
        protected Link() : base()
        {
            // Set the correct value
            ObjectType = ObjectType.Link;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="linkInfo">The link info.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        protected Link(string name, LinkInfo linkInfo, ProjectDomainObjectBase belridorParent)
            : this(name, ObjectType.Link, linkInfo, belridorParent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="objectType">The object type.</param>
        /// <param name="linkInfo">The link info.</param>
        /// <param name="belridorParent">The belridor parent.</param>
        protected Link(string name, ObjectType objectType, LinkInfo linkInfo, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            // linkInfo must be stored before RequiresTTapLink is read, because that property reads
            // LinkInfo.LinkType. Swapping these two steps would read a link info that has not been
            // set yet.
            this.linkInfo = linkInfo;
            if (this.RequiresTTapLink)
            {
                // When both the configured product and this link type support T-tap, the T-link
                // child is created during construction, named with the localized TLink string.
                // Such a link therefore has its T-link from the moment it is built.
                this.AddTLink(ObjectType.ObjectTLink, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TLink));
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// shold not be expected to return null.
        /// </summary>
        private TLinkSingleChild TLinkSingleChild
        {
            get
            {
                // The holder is created and fetched on first use, then cached in the field. Later
                // reads return the same holder whether or not its Value is null.
                if (tLinkSingleChild == null)
                {
                    tLinkSingleChild = new TLinkSingleChild(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.TLink));
                    tLinkSingleChild.Fetch();
                }
                return tLinkSingleChild;
            }
        }

        /// <summary>
        /// Gets or sets the name of the link.
        /// </summary>
        /// <value>The name of the link.</value>
        public override string Name
        {
            get
            {
                // A graphical color association, when present, supplies the displayed name; the
                // stored name is used only when there is none. The getter can therefore return
                // something other than the value just passed to the setter.
                return this.AssociatedGraphicalLinkColorAssociation != null
                    ? this.AssociatedGraphicalLinkColorAssociation.Name
                    : this.name;
            }

            set
            {
                // placed in sync with Area
                SetProperty("Name", value);
            }
        }

        public TLink TLink
        {
            get
            {
                // tLink is cached once a non-null value is found, so the missing-number check
                // below runs only on the first successful load. While TLinkSingleChild.Value stays
                // null, every read retries and returns null.
                if (tLink is null && this.TLinkSingleChild.Value != null)
                {
                    tLink = this.TLinkSingleChild.Value;
                    // Old Db where device numbering not happened
                    if (tLink.ObservableChildTLinkNodes.Any(tLinkNode => tLinkNode.DeviceNumber == -1))
                    {
                        // A DeviceNumber of -1 on any child node means numbering was never done.
                        // Numbers are assigned for this link and its T-link before the T-link is
                        // returned.
                        DeviceNumberManager.AssignDeviceNumbersForOlderDatabase(this, tLink);
                    }
                }
                return tLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the link requires T-Tap link.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the link requires T-Tap link; otherwise, <c>false</c>.
        /// </value>
        public bool RequiresTTapLink
        {
            // Both checks must pass: the configured product type and this link's type must each
            // report T-tap support. If either is false, no T-link is created at construction and
            // none is updated after reordering.
            get { return GulliverConfiguration.Instance.ProductType.IsTTapSupported() && this.LinkInfo.LinkType.IsTTapSupported(); }
        }

        /// <summary>
        /// Determines whether this instance is TLink already exists.
        /// </summary>
        /// <returns></returns>
        internal bool IsTLinkAlreadyExists()
        {
            bool isExists = false;
            // Reading TLinkSingleChild fetches the child from the database on first use, so this
            // check may cause a load. It returns true exactly when a T-link value is present.
            if (this.TLinkSingleChild.Value != null)
            {
                isExists = true;
            }
            return isExists;
        }

        /// <summary>
        /// List of devices connected to the link ordered by the PS priority.
        /// </summary>
        public ReadOnlyCollection<ILinkAssignable> DevicesOnLink
        {
            get
            {
                // Refreshes devicesOnLink first, so the order checks below see the current set of
                // devices.
                GetAssignedLinkNodes();

                // check if any object is connected without an order number - GetAssignedLinkNodes() does not add it onto devicesOnLink
                if (this.devicesOnLink.Any(device => device.OrderOnCommunicationLink == -1))
                {
                    // Any device with order -1 makes the whole list rebuild in power supply order,
                    // which renumbers every device from 1.
                    this.AssignPowerAndRearrangeDevicesOnLink();
                }
                else if (this.devicesOnLink
                                .GroupBy(device => device.OrderOnCommunicationLink)
                                .Any(group => group.Count() > 1) || (this.devicesOnLink.Count() > 1 && this.devicesOnLink.Any(device => device.OrderOnCommunicationLink == 0)))
                {
                    // first time after opening the project file, need to reset some devices order
                    this.devicesOnLink
                        .Select((device, index) => device.OrderOnCommunicationLink = index + 1)
                        .ToList();
                }
                // Repeated orders, or a zero order in a list of two or more, are renumbered in
                // current list order. Orders [1, 1, 3] become 1, 2, 3, and [0, 2] becomes 1, 2,
                // while a single device with order 0 is left as it is. ToList forces the lazy
                // Select to run, since the assignments happen inside it. The read-only wrapper
                // views the list object held now; a later rebuild replaces that object rather than
                // changing it.
                return this.devicesOnLink.AsReadOnly();
            }
        }

        private void UpdateTLinkAfterRearrangingOrderOnCommunicationLink()
        {
            // Only links that need a T-link have one to update. The T-link's own method handles
            // databases that lack order numbers.
            if (this.RequiresTTapLink)
            {
                this.TLink.ManageTLinkForDatabaseWithoutOrderOnCommunicationLink();
            }
        }

        /// <summary>
        /// Gets all connected devices ordered by power supply and the order in which they were added. 
        /// </summary>
        /// <remarks>
        /// This method assigns only the power supply to any device that was added without any. 
        /// It doesnt generate the required power supply or the renegotiate. 
        /// This method is invoked on save or on open.
        /// </remarks>
        private void AssignPowerAndRearrangeDevicesOnLink()
        {
            // Replaces the list with the ordering from GetAllConnectedDevicesOrderedByPowerSupply,
            // then numbers the devices 1, 2, 3 and so on in that order. Three devices get orders
            // 1, 2 and 3 whatever they held before. ToList is what makes the assignments inside
            // Select actually run.
            this.devicesOnLink = this.GetAllConnectedDevicesOrderedByPowerSupply().ToList();
            this.devicesOnLink
                .Select((device, index) => device.OrderOnCommunicationLink = index + 1)
                .ToList();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the assigned link nodes.
        /// </summary>
        /// <value>The assigned link nodes.</value>
        private AssociationList<LinkNode, Link> AssignedLinkNodes
        {
            get
            {
                // The field is filled by CreateAssociatedLinkNodeList on first access. Later reads
                // return the cached list without reloading.
                if (this.assignedLinkNodes == null)
                {
                    //load device on link as well at that time.
                    this.CreateAssociatedLinkNodeList();
                }

                return this.assignedLinkNodes;
            }
        }

        /// <summary>
        /// Gets the assigned short form property address maps.
        /// </summary>
        /// <value>The assigned short form property address maps.</value>
        private AssociationList<ShortFormPropertyAddressMap, Link> AssignedShortFormPropertyAddressMaps
        {
            get
            {
                // Fetched once by FetchAssignedShortFormPropertyAddressMapsForThisLink and reused
                // on later reads.
                if (this.assignedShortFormPropertyAddressMaps == null)
                {
                    this.FetchAssignedShortFormPropertyAddressMapsForThisLink();
                }

                return this.assignedShortFormPropertyAddressMaps;
            }
        }

        /// <summary>
        /// Gets the graphical link color association single child.
        /// </summary>
        /// <value>The graphical link color association single child.</value>
        private GraphicalLinkColorAssociationSingleChild GraphicalLinkColorAssociationSingleChild
        {
            get
            {
                if (this.graphicalLinkColorAssociationSingleChild == null)
                {
                    // Created and fetched on the first read and cached afterwards, so the color
                    // association is loaded at most once through this property.
                    this.graphicalLinkColorAssociationSingleChild = new GraphicalLinkColorAssociationSingleChild(this, "GraphicalLinkColorAssociation");
                    this.graphicalLinkColorAssociationSingleChild.Fetch();
                }

                return this.graphicalLinkColorAssociationSingleChild;
            }
        }

        /// <summary>
        /// Gets the child sensor link associations.
        /// </summary>
        /// <value>The child sensor link associations.</value>
        public SensorLinkAssociationList ChildSensorLinkAssociations
        {
            get
            {
                if (this.childSensorLinkAssociations == null)
                {
                    // Loaded on first read and kept in the field, so repeated reads do not query
                    // the database again.
                    this.childSensorLinkAssociations = new SensorLinkAssociationList(this, "ChildSensorLinkAssociations");
                    this.childSensorLinkAssociations.Fetch();
                }

                return this.childSensorLinkAssociations;
            }
        }

        /// <summary>
        /// Gets the information about the link.
        /// </summary>
        /// <value>The link info.</value>
        public LinkInfo LinkInfo
        {
            // There is no setter. The value stored in the constructor is what the link type checks
            // below read.
            get { return this.linkInfo; }
        }

        /// <summary>
        /// Gets the runtime domain object.
        /// </summary>
        /// <value>The runtime domain object.</value>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Created on first read and cached, so the same runtime object is returned for the
                // life of this link.
                return this.runtimeLink ?? (this.runtimeLink = new LinkRuntimeDomainObject(this));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is an RF link.
        /// </summary>
        /// <value><c>true</c> if this instance is RF link; otherwise, <c>false</c>.</value>
        public bool IsRFLink
        {
            get { return this.LinkInfo.IsRFLink; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is CCA link.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is CCA link; otherwise, <c>false</c>.
        /// </value>
        public bool IsCcaLink
        {
            get
            {
                return this.LinkInfo.IsCcaLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is an QS link.
        /// </summary>
        /// <value><c>true</c> if this instance is QS link; otherwise, <c>false</c>.</value>
        public bool IsQSLink
        {
            get { return this.LinkInfo.IsQSLink; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is DMX link.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is DMX link; otherwise, <c>false</c>.
        /// </value>
        public bool IsDMXLink
        {
            // DMX is checked through the link type's extension method. The DMX input check below
            // compares against one specific link type.
            get { return this.LinkInfo.LinkType.IsDMXLink(); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is DMX input link.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is DMX input link; otherwise, <c>false</c>.
        /// </value>
        public bool IsDMXInputLink
        {
            get { return this.LinkInfo.LinkType == LinkType.DMXInput; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is dbi.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is dbi; otherwise, <c>false</c>.
        /// </value>
        public bool IsDbiLink
        {
            get { return this.LinkInfo.LinkType == LinkType.Xx10BusInterface; }
        }

        /// <summary>
        /// Gets a value indicating whether this link is power output link.
        /// </summary>
        /// <value><c>true</c> if this instance is power link; otherwise, <c>false</c>.</value>
        public bool IsShadePowerLink
        {
            get
            {
                // True when the owner link node has LinkNodeInfoNumber 1 and the enclosure two
                // parent levels above it is a MyroomPhoenix. With no owner node the result is
                // false.
                LinkNode ownerLinkNode = this.GetOwnerLinkNode();
                bool isShadePowerLink = false;
                if (ownerLinkNode != null &&
                    ownerLinkNode.LinkNodeInfo.LinkNodeInfoNumber == 1)
                {
                    Enclosure phoenixEnclosure = ownerLinkNode.BelridorParent.BelridorParent as Enclosure;
                    if (phoenixEnclosure != null && phoenixEnclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.MyroomPhoenix)
                    {
                        isShadePowerLink = true;
                    }
                }
                return isShadePowerLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is a din rail processor first link.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is new myroom first link; otherwise, <c>false</c>.
        /// </value>
        public bool IsDinRailProcessorFirstLink
        {
            get
            {
                // Same shape as IsShadePowerLink, except the enclosure type must pass
                // IsQSDinRailPanel instead of equalling MyroomPhoenix.
                LinkNode ownerLinkNode = this.GetOwnerLinkNode();
                bool isMyRoomFirstLink = false;
                if (ownerLinkNode != null &&
                    ownerLinkNode.LinkNodeInfo.LinkNodeInfoNumber == 1)
                {
                    Enclosure phoenixEnclosure = ownerLinkNode.BelridorParent.BelridorParent as Enclosure;
                    if (phoenixEnclosure.ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
                    {
                        isMyRoomFirstLink = true;
                    }
                }
                return isMyRoomFirstLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this is the first link of QP2.
        /// </summary>
        /// <value>
        /// The first link of QP2; otherwise, false.
        /// </value>
        public bool IsFirstLinkOfQP2
        {
            get
            {
                // All four conditions must hold. The owner node's parent is a Processor, and the
                // enclosure above it is HomeProcessorWith2Links. The node's LinkNodeInfoNumber is
                // 2, and the processor's own model reports a HomeProcessor enclosure. A missing
                // owner node gives a null processor and false before the cast is reached.
                LinkNode ownerLinkNode = this.GetOwnerLinkNode();
                Processor owningProcessor = ownerLinkNode?.BelridorParent as Processor;

                return owningProcessor != null &&
                       ((Enclosure)ownerLinkNode.BelridorParent.BelridorParent).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HomeProcessorWith2Links &&
                       ownerLinkNode.LinkNodeInfo.LinkNodeInfoNumber == 2 &&
                       owningProcessor.ModelInfo.EnclosureInfo != null &&
                       owningProcessor.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.HomeProcessor;
            }
        }

        /// <summary>
        /// If the value is true and the ownerlink is whether <see cref="CommonDatabaseConstants.QSToDimmerLinkNodeOnLPQPInfoID"/> or <see cref="PegasusInfoDatabaseConstants.QSPegasusProcessorToDimmerLinkNodeInfoID"/>
        /// and it is on <see cref="!:Belridor.Gulliver.DomainObjects.Device"/>, always true.
        /// </summary>
        internal bool IsRepeatersAllowed
        {
            get
            {
                // The answer depends on the device class of the processor that owns the owner link
                // node, not on this link's type.
                return this.IsRepeatersAllowedOnLinkNode(this.GetOwnerLinkNode());
            }
        }

        /// <summary>
        /// Is Repeaterd Allowed on link
        /// </summary>
        private bool IsRepeatersAllowedOnLinkNode(LinkNode linkNode)
        {
            // A null node, or a node whose parent is not a Processor, gives false. Otherwise
            // DeviceClassUtility decides from the processor's DeviceClassType.
            if (linkNode != null)
            {
                Processor linkNodeOwner = linkNode.BelridorParent as Processor;
                if (linkNodeOwner != null)
                {
                    return DeviceClassUtility.IsRepeatersAllowed(linkNodeOwner.DeviceClassType);
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a value indicating whether this is a ballast link of QS GEco.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is a ballast link of QS GEco; otherwise, <c>false</c>.
        /// </value>
        internal bool IsBallastLinkOfQSGEco
        {
            get
            {
                // True when the owner node's parent is a ControlStationDevice of class QSGECO and
                // the owner node's link type is QuantumOutput. A missing owner node makes the
                // null-conditional yield null, so the result is false.
                LinkNode ownerLinkNode = this.GetOwnerLinkNode();
                bool isShadePowerLink = false;
                ControlStationDevice qsGEco = ownerLinkNode?.BelridorParent as ControlStationDevice;
                if (qsGEco != null && qsGEco.DeviceClassType == DeviceClassType.QSGECO &&
                    ownerLinkNode.LinkType == LinkType.QuantumOutput)
                {
                    isShadePowerLink = true;
                }
                return isShadePowerLink;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can supply power to devices.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can supply power to devices; otherwise, <c>false</c>.
        /// </value>
        public bool CanSupplyPowerToDevices
        {
            get
            {
                LinkNode ownerLinkNode = this.GetOwnerLinkNode();
                // A link with no owner link node cannot supply power; otherwise the node's own
                // flag decides.
                return ownerLinkNode != null && ownerLinkNode.CanSupplyPowerToDevices;
            }
        }

        /// <summary>
        /// Gets or sets the subnet address.
        /// </summary>
        /// <value>The subnet address.</value>
        public ushort? SubnetAddress
        {
            get { return this.subnetAddress; }
            // Goes through SetPropertyInternal, so pre-validation runs and the link is marked
            // dirty only when the value actually changes.
            set { this.SetPropertyInternal("SubnetAddress", value); }
        }

        /// <summary>
        /// Gets or sets the system rf channel.
        /// </summary>
        /// <value>The system rf channel.</value>
        // Named by 066's channel providers: whether the link has its RF channel.
        public bool IsRFChannelAssigned => SystemRFChannel.HasValue;

        public byte? SystemRFChannel
        {
            get
            {
                return this.systemRFChannel;
            }
            // On links that are not RF the write is dropped inside SetPropertyInternal.
            set { this.SetPropertyInternal("SystemRFChannel", value); }
        }

        /// <summary>
        /// Gets or sets MaximumDeviceNumber.
        /// </summary>
        public int MaximumDeviceNumber
        {
            get
            {
                return this.maximumDeviceNumber;
            }
            set
            {
                this.SetPropertyInternal("MaximumDeviceNumber", value);
            }
        }

        /// <summary>
        /// Gets the number of repeaters.
        /// Currently this method can be called only from device not from link
        /// </summary>
        /// <returns></returns>
        public byte? NumberOfRepeaters
        {
            get
            {
                byte? numberOfRepeaters = null;

                // Non-RF links return null rather than zero. An RF link starts at 1 and adds one
                // for each assigned node whose model is a QsPendant control station or an
                // Xx470MaRepeater enclosure device. Two pendants and one repeater give 1 + 2 + 1 =
                // 4.
                if (this.LinkInfo.LinkType.IsRFLink())
                {
                    numberOfRepeaters = 1;
                    foreach (LinkNode linkNode in this.AssignedLinkNodes.GetContents())
                    {
                        ControlStationDeviceInfo controlStationDeviceInfo = linkNode.LinkNodeInfo.ModelInfo.ControlStationDeviceInfo;
                        EnclosureDeviceInfo enclosureDeviceInfo = linkNode.LinkNodeInfo.ModelInfo.EnclosureDeviceInfo;

                        if (controlStationDeviceInfo != null &&
                            controlStationDeviceInfo.ControlStationDeviceType == ControlStationDeviceType.QsPendant)
                        {
                            numberOfRepeaters = (byte?)(numberOfRepeaters + 1);
                        }

                        if (enclosureDeviceInfo != null &&
                            enclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Xx470MaRepeater)
                        {
                            numberOfRepeaters = (byte?)(numberOfRepeaters + 1);
                        }
                    }
                }

                return numberOfRepeaters;
            }
        }

        /// <summary>
        /// Gets the power supply link associations.
        /// Can be safely made internal once IPegasusLink is removed from the solution.
        /// </summary>
        /// <remarks>
        /// This was made public for using it in <see cref="!:PegasusHandlePowerSupplyLinkAssoaciationEvent" /> for Pegasus link which should
        /// get power from the upload processor(and hence the power supply group on upload processor(<see cref="!:PegasusUploadProcessor" />) should be re-calculated).
        /// </remarks>
        /// <value>The power supply link associations.</value>
        public BelridorObservableReadOnlyCollection<PowerSupplyLinkAssociation> PowerSupplyLinkAssociations
        {
            get
            {
                // The group members are the power supply associations. Adding or removing a member
                // changes which suppliers the power totals below count.
                return this.Members.GetObservableContents();
            }
        }

        /// <summary>
        /// Gets the maximum link load capacity.
        /// </summary>
        /// <value>The maximum link load capacity.</value>
        public double TotalPowerSupplyAvailableOnLink
        {
            get
            {
                double totalPowerSupply = 0;

                // Sums GetRemainingPowerSupply(this) over every supplying device, then adds
                // TotalPowerConsumedOnLink, so the result is remaining plus consumed. Remaining
                // supplies of 100 and 50 with 200 consumed give 350. A negative remainder lowers
                // the total by that amount.
                foreach (PowerSupplyLinkAssociation powerSupplyLinkAssociation in this.PowerSupplyLinkAssociations)
                {
                    DomainDeviceBase device = powerSupplyLinkAssociation.BelridorParent as DomainDeviceBase;
                    totalPowerSupply = totalPowerSupply + device.GetRemainingPowerSupply(this);
                }

                totalPowerSupply = totalPowerSupply + this.TotalPowerConsumedOnLink;

                return totalPowerSupply;
            }
        }

        /// <summary>
        /// Gets total power consumed on link.
        /// </summary>
        /// <value>The total power supply required on link.</value>
        public double TotalPowerConsumedOnLink
        {
            get
            {
                double totalPowerSupplyRequired = 0;
                // A device counts only when it is not a shade enclosure device, has a power supply
                // output, and that output is not a device-specific plugin output. Devices with no
                // output add nothing here. This loop does not filter out deleted link nodes.
                foreach (LinkNode linkNode in this.AssignedLinkNodes)
                {
                    DomainDeviceBase device = linkNode.BelridorParent as DomainDeviceBase;
                    if (!device.IsShadeEnclosureDevice() && device.PowerSupplyOutputAssignedTo != null)
                    {
                        if (!device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput)
                        {
                            totalPowerSupplyRequired += device.PowerDrawFromLink;
                        }

                    }
                }

                return totalPowerSupplyRequired;
            }
        }

        /// <summary>
        /// Gets total power required by devices on link.
        /// </summary>
        /// <value>The total size of the currently.</value>
        public double TotalPowerRequiredByDevicesOnLink
        {
            get
            {
                double totalPowerSupplyRequired = 0;
                // Deleted link nodes are skipped. A device with no power supply output is counted
                // even if it is a shade enclosure device. An assigned device counts only if its
                // output is not a device-specific plugin output and it is not a shade enclosure
                // device.
                foreach (LinkNode linkNode in this.AssignedLinkNodes)
                {
                    DomainDeviceBase device = linkNode.BelridorParent as DomainDeviceBase;

                    if (!linkNode.IsDeleted)
                    {
                        // Consider only devices which are added as leaf devices
                        bool isDeviceSpecificPluginPowerSupplyOutputAndHasDMX = device.PowerSupplyOutputAssignedTo != null &&
                                                                                device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput;
                        // For a device drawing 10: with no output it adds 10, and on a plugin
                        // output it adds 0. On an ordinary output it adds 10 unless it is a shade
                        // enclosure device.
                        if (device.PowerSupplyOutputAssignedTo == null || (!isDeviceSpecificPluginPowerSupplyOutputAndHasDMX && !device.IsShadeEnclosureDevice()))
                        {
                            totalPowerSupplyRequired += device.PowerDrawFromLink;
                        }
                    }



                }

                return totalPowerSupplyRequired;
            }
        }

        /// <summary>
        /// Gets a value indicating whether any power supply exceeded limit.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if any power supply exceeded limit; otherwise, <c>false</c>.
        /// </value>
        public bool IsAnyPowerSupplyExceededLimit
        {
            get
            {
                // A remaining supply of exactly zero does not count as exceeded; only a negative
                // remainder returns true. A link with no suppliers returns false.
                foreach (PowerSupplyLinkAssociation powerSupplyLinkAssociation in this.PowerSupplyLinkAssociations)
                {
                    DomainDeviceBase childDevice = powerSupplyLinkAssociation.BelridorParent as DomainDeviceBase;
                    if (childDevice.GetRemainingPowerSupply(this) < 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the number of assigned DMX.
        /// </summary>
        /// <value>The number of assigned DMX.</value>
        public int NumberOfAssignedDMX
        {
            get
            {
                // Counts assigned devices of one enclosure device type through
                // GetAssignedEnclosureDeviceCount. The NWK and emergency lighting counts use the
                // same helper with their own types.
                return this.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.MyroomDmxInterface);
            }
        }

        /// <summary>
        /// Gets the number of assigned NWK.
        /// </summary>
        /// <value>The number of assigned DMX.</value>
        public int NumberOfAssignedNWK
        {
            get
            {
                return this.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.MyroomNWKModuleForCCiLink20);
            }
        }

        /// <summary>
        /// Gets the number of assigned daylight sensors.
        /// </summary>
        /// <value>The number of assigned daylight sensors.</value>
        public int NumberOfAssignedDaylightSensors
        {
            get
            {
                // Counts every sensor whose type is among those returned by GetPhotoSensorTypes.
                // The same true argument is passed by all three sensor counts.
                return this.GetAssignedSensorsOnLink(SensorTypesExtensionMethods.GetPhotoSensorTypes(), true).Count;
            }
        }

        /// <summary>
        /// Gets the number of assigned occupancy sensors.
        /// </summary>
        /// <value>The number of assigned occ sensor.</value>
        public int NumberOfAssignedOccVacSensors
        {
            get
            {
                return this.GetAssignedSensorsOnLink(SensorTypes.OccTap, true).Count;
            }
        }

        /// <summary>
        /// Gets the number of assigned wall controls(IR).
        /// </summary>
        /// <value>The number of assigned wall controls.</value>
        public int NumberOfAssignedWallIRSensors
        {
            get
            {
                // On GivenRFLinkCcaNoWallIR links only IR tap sensors count toward this limit; on
                // every other link type, wall controls are added. With 3 IR taps and 4 wall
                // controls the result is 3 on that type and 7 otherwise.
                if (this.LinkInfo.LinkType == LinkType.GivenRFLinkCcaNoWallIR)
                {
                    return this.GetAssignedSensorsOnLink(SensorTypes.IrTap, true).Count;
                }
                else
                {
                    return this.GetAssignedSensorsOnLink(SensorTypes.IrTap, true).Count +
                           this.GetTotalWallControlsOnLink();
                }
            }
        }

        /// <summary>
        /// Gets the number of switch leg assigned for a link.
        /// </summary>
        /// <value>The total number of assigned loads.</value>
        public virtual int NumberOfAssignedLoads
        {
            get
            {
                // acount for number of phantom zones
                int unoccupiedZoneSlots = this.GetUnoccupiedZoneSlotsCountForAssignedDevices();

                // account for number of switched circuits
                int numberOfSwitchLegsAssigned = this.GetAssignedSwitchLegsOnLink(false).Count;

                // account for number of territory zones
                int numberOfTerritoryZonesAssigned = this.GetRemotelyAssignedZones().Count;

                // Loads are the sum of four counts: unoccupied zone slots, switch legs, remotely
                // assigned zones and emitters. For example, 2 + 5 + 1 + 0 gives 8. The property is
                // virtual, so a derived link class can replace this rule.
                return unoccupiedZoneSlots + numberOfSwitchLegsAssigned + numberOfTerritoryZonesAssigned +
                       this.GetAssignedEmitters().Count;
            }
        }

        /// <summary>
        /// Gets the maximum number of loads. Should be called after assigning Link Nodes.
        /// </summary>
        /// <value>The total number of assigned loads.</value>
        public uint MaximumNumberOfLoads
        {
            get
            {   
                // TrafficDali links return a fixed 512. A MyroomPhoenixWiredProcessorLink returns
                // the zone maximum when its owning device's class is a MyRoom Phoenix wired
                // processor with links. Otherwise it returns 100, including when no owning device
                // is found. All other link types use the zone maximum.
                switch (this.LinkInfo.LinkType)
                {
                    case LinkType.TrafficDali:
                        return 512;

                    case LinkType.MyroomPhoenixWiredProcessorLink:
                        DomainDeviceBase owningDevice = this.GetOwnerLinkNode()?.BelridorParent as DomainDeviceBase;
                        bool isMyRoomPhoenixWiredProcessorWithLinksMode = owningDevice != null && owningDevice.ModelInfo.GetDeviceClass().IsMyRoomPhoenixWiredProcessorWithLinks();
                        if (isMyRoomPhoenixWiredProcessorWithLinksMode)
                        {
                            return this.GetMaximumNumberOfZones();
                        }
                        return 100;

                    default:
                        return this.GetMaximumNumberOfZones();
                }

            }
        }

        /// <summary>
        /// Gets the maximum number of zones.
        /// </summary>
        /// <value>The maximum number of zones.</value> 
        public uint MaximumNumberOfZones
        {
            get
            {
                // This and the following Maximum properties pass straight through to their
                // matching Get methods.
                return this.GetMaximumNumberOfZones();
            }
        }

        /// <summary>
        /// Gets the maximum number of DMX interfaces.
        /// </summary>
        /// <value>The maximum number of DMX interfaces.</value>
        public uint MaximumNumberOfDMXInterface
        {
            get
            {
                return this.GetMaximumNumberOfDMXInterfaces();
            }
        }

        /// <summary>
        /// Gets the maximum number of occupancy sensors.
        /// </summary>
        /// <value>The maximum number of occupancy sensors.</value>
        public uint MaximumNumberOfOccVacSensors
        {
            get
            {
                return this.GetMaximumNumberOfOccVacSensors();
            }
        }

        /// <summary>
        /// Gets the maximum number of daylight sensors.
        /// </summary>
        /// <value>The maximum number of daylight sensors.</value>
        public uint MaximumNumberOfDaylightSensors
        {
            get
            {
                return this.GetMaximumNumberOfDaylightSensors();
            }
        }

        /// <summary>
        /// Gets the maximum number of wall ctrls and IR sensors.
        /// </summary>
        /// <value>The maximum number of wall ctrls and IR sensors.</value>
        public uint MaximumNumberOfWallCtrlsAndIRSensors
        {
            get
            {
                return this.GetMaximumNumberOfWallCtrlsAndIRSensors();
            }
        }

        /// <summary>
        /// Gets the number of assigned emergency lighting interfaces.
        /// </summary>
        public int NumberOfAssignedEmergencyLightingInterfaces
        {
            get
            {
                return this.GetAssignedEnclosureDeviceCount(EnclosureDeviceType.EmergencyLightingInterface);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the areas can be shared on the Link.
        /// </summary>
        /// <value>
        /// -1 -- if areas could be shared on Link as many as possible.
        /// 1 -- if only one area is allowed to be shared on Link.
        /// </value>
        public int AreaRestrictions
        {
            get
            {
                // Only a positive restriction can be lifted. It becomes -1 when the owner node's
                // device class is a MyRoom Phoenix wired processor with links. Zero or negative
                // values from the link info pass through unchanged, as does a positive value when
                // there is no owner node.
                int areaRestrictions = this.linkInfo.AreaRestrictions;
                // GetOwnerLink will return null for Processor without Links.
                if (areaRestrictions > 0)
                {
                    LinkNode linkNode = this.GetOwnerLinkNode();

                    if (linkNode != null && ((DomainDeviceBase)linkNode.BelridorParent).ModelInfo.GetDeviceClass().IsMyRoomPhoenixWiredProcessorWithLinks())
                    {
                        areaRestrictions = -1;
                    }
                }
                return areaRestrictions;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [skip reordering].
        /// </summary>
        /// <value><c>true</c> if [skip reordering]; otherwise, <c>false</c>.</value>
        public bool SkipReordering
        {
            get { return this.skipReordering; }
            set { this.skipReordering = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [allow recalculate power assignment].
        /// </summary>
        /// <value>The allow recalculate power assignment.</value>
        internal bool AllowRecalculatePowerAssignment
        {
            get
            {
                return this.allowRecalculatePowerAssignment;
            }
            set
            {
                this.allowRecalculatePowerAssignment = value;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether [allow shade to move in power supply group].
        /// </summary>
        /// <value><c>true</c> if [allow shade to move in power supply group]; otherwise, <c>false</c>.</value>
        private bool allowShadeToMoveInPowerSupplyGroup = true;

        internal static bool SuppressLinkEvents
        {
            // The flag lives on the shared LinkDataManager rather than on each link. Setting it
            // changes event suppression for every link at once, and it stays set until written
            // again.
            get { return LinkDataManager.GetManager().SuppressLinkEvents; }
            set
            {
                ILinkDataManager manager = LinkDataManager.GetManager();
                manager.SuppressLinkEvents = value;
            }
        }

        /// <summary>
        /// Gets the link color info.
        /// </summary>
        /// <value>The link color info.</value>
        public LinkColorInfo LinkColorInfo
        {
            get
            {
                // Null when no graphical color association is present.
                if (this.AssociatedGraphicalLinkColorAssociation != null)
                {
                    return this.AssociatedGraphicalLinkColorAssociation.LinkColorInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the available link types.
        /// </summary>
        /// <value>The available link types.</value>
        public static ReadOnlyCollection<ObjectType> AvailableLinkTypes
        {
            get
            {
                // The list lives on the shared LinkDataManager. On first use it is seeded with
                // Link and PegasusLink and stored back, so later calls reuse it. The
                // returned collection is a read-only view of that shared list, so later changes to
                // the manager's list show through it.
                List<ObjectType> linkTypes = LinkDataManager.GetManager().LinkTypes;

                if (linkTypes == null)
                {
                    linkTypes = new List<ObjectType>
                        {
                            ObjectType.Link,
                            ObjectType.PegasusLink
                        };

                    LinkDataManager.GetManager().LinkTypes = linkTypes;
                }

                return linkTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets and sets the Associated Area of this link.
        /// </summary>
        public Area AssociatedArea
        {
            get
            {
                // Null until an area has been assigned through the setter.
                return this.associatedArea == null ? null : this.associatedArea.Value;
            }

            private set
            {
                // The lazy reference is created on the first assignment and its Value is updated
                // on later ones.
                if (this.associatedArea == null)
                {
                    this.associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
                else
                {
                    this.associatedArea.Value = value;
                }

                if (this.associatedArea.Value != null)
                {
                    // Removing the handler before adding it keeps a repeated assignment of the
                    // same area from subscribing twice. Removing a handler that is not attached
                    // does nothing in .NET.
                    this.associatedArea.Value.PropertyChanged -= new PropertyChangedEventHandler(this.AssociatedArea_PropertyChanged);
                    this.associatedArea.Value.PropertyChanged += new PropertyChangedEventHandler(this.AssociatedArea_PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the AssociatedArea control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void AssociatedArea_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsLeaf changes. When the associated area stops being a leaf, the link
            // moves to the first leaf area returned by GetAllLeafAreas(false). It is unassigned
            // from the old area first, then assigned to the new one.
            if (e.PropertyName == "IsLeaf")
            {
                Area newArea = null;
                if (this.AssociatedArea != null && !this.AssociatedArea.IsLeaf)
                {
                    List<Area> newAreaList = this.AssociatedArea.GetAllLeafAreas(false);
                    newArea = newAreaList[0];

                    if (newArea != null)
                    {
                        this.AssociatedArea.UnassignLink(this);
                        newArea.AssignLink(this);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the refresh rate.
        /// </summary>
        /// <value>The refresh rate.</value>
        public LinkRefreshRate RefreshRate
        {
            get { return this.refreshRate; }
            set
            {
                // SetProperty updates RefreshRate. The extra notification lets anything bound to
                // SelectedRefreshRate refresh too.
                this.SetProperty("RefreshRate", value);
                this.OnPropertyChanged("SelectedRefreshRate");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fetches the internal.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="reader">The reader.</param>
        /// <returns></returns>
        private static Link FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Both link object types are passed to the delete manager and the cache, so an id is
            // found under whichever type it was stored.
            ObjectType[] linkTypes = AvailableLinkTypes.ToArray();

            // A link marked for deletion is returned as null even if it is still in the cache or
            // the database.
            if (DeleteManager.IsContained(linkTypes, id))
            {
                return null;
            }

            // A cache hit returns the cached link and ignores both the database and any supplied
            // reader.
            Link link = Cache.GetCache().Get(linkTypes, id) as Link;
            if (link == null)
            {
                // Without a reader, the link row is read with the sel_Link query for this id. If
                // no row comes back, link stays null and that null is passed on. The link is built
                // while the provider is still open, because the reader belongs to it.
                if (reader == null)
                {
                    // Local variables
                    // Use to fetch the Link Object from the Database
                    using (IDBProvider dataAccess = DataAccessManager.NewProjectProvider("sel_Link"))
                    {
                        dataAccess.Add("@InpLinkID", id);

                        // Table read
                        reader = dataAccess.ExecuteReader();
                        if (reader.Read())
                        {
                            link = GetLinkForLinkType(reader);
                        }
                    }
                }
                else
                {
                    // A supplied reader must already be on the link's row; Read is not called on
                    // it here.
                    link = GetLinkForLinkType(reader);
                }
            }

            // Every path, including a null link, ends in ValidateAndReturn.
            return ValidateAndReturn(link);
        }

        private static Link GetLinkForLinkType(IBelridorDataReader reader)
        {
            // The LinkInfoID column decides the concrete type. Id 40 goes to
            // PegasusLink.CreateFromReader. Every other id builds a plain Link through the
            // protected constructor and then InitializeFromDatabase.
            uint linkInfoID = reader.GetNotNullUInt32("LinkInfoID");
            Link link = null;
            if (linkInfoID == 40)
            {
                link = PegasusLink.CreateFromReader(reader);
            }
            else
            {
                link = new Link();
                link.InitializeFromDatabase(reader);
            }
            return link;
        }

        /// <summary>
        /// Used by the cached item factory to create a Link.
        /// </summary>
        /// <param name="name">The name of the Link.</param>
        /// <param name="linkInfo">The Link Information.</param>
        /// <param name="belridorParent">The parent of this Area.</param>
        /// <returns></returns>
        internal static Link Create(string name, LinkInfo linkInfo, ProjectDomainObjectBase belridorParent)
        {
            // Builds a plain Link. Its constructor adds a T-link when both the product and the
            // link type require one.
            return new Link(name, linkInfo, belridorParent);
        }

        /// <summary>
        /// Used by areas to create from reader
        /// </summary>
        /// <param name="reader"></param>
        internal static Link CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reads LinkID from the row and passes the same reader on. The row is turned into a
            // link only when that id is neither deleted nor already cached.
            return FetchInternal(GetLinkIdFromReader(reader), reader);
        }

        /// <summary>
        /// Gets the instance of the Link that corresponds to the given Linkid.
        /// </summary>
        /// <param name="id">The id of the Link to get.</param>
        /// <returns></returns>
        public static Link Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Gets the LinkId from the reader.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static uint GetLinkIdFromReader(IBelridorDataReader reader)
        {
            // Takes Value of the nullable result, so a null LinkID throws
            // InvalidOperationException instead of returning zero.
            return reader.GetUInt32("LinkID").Value;
        }

        /// <summary>
        /// Adds the new Transitory Link.
        /// </summary>
        /// <param name="childObjectType">Type of the child object.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            // Only ObjectTLink is accepted, and SetNew on the single-child holder creates the
            // T-link. Any other type throws BelridorInvalidArgumentException with the InvalidValue
            // key. The name argument is not used.
            if (childObjectType == ObjectType.ObjectTLink)
            {
                return this.TLinkSingleChild.SetNew(); // laod tLink if exists
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.InvalidValue, typeof(Domain).ToString());
        }

        internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // Same rule as the overload above, for callers that pass no name.
            if (childObjectType == ObjectType.ObjectTLink)
            {
                return this.TLinkSingleChild.SetNew(); // laod tLink if exists
            }
            throw new BelridorInvalidArgumentException(I18NStringKey.InvalidValue, typeof(Domain).ToString());
        }

        /// <summary>
        /// Sets the property internal to the Link object.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The value of the property.</param>
        /// <returns>The previous value of the property.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Check the value before we actually set the object
            // This method is virtual so that the derived method could override in case of special requirements
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            // Business rule pre-validation runs before any case is reached. Each handled case
            // returns the previous value and stores the new one. It raises change notification and
            // marks the link dirty only when the value differs. Unknown names go to the base
            // class.
            switch (propertyName)
            {
                // Set the value. Based on the change, mark the object as dirty
                case "SubnetAddress":
                    {
                        object oldValue = this.SubnetAddress;
                        ushort? value = (ushort?)propertyValue;
                        // Comparison is on nullable values, so writing null over a stored address
                        // counts as a change, and vice versa.
                        if (this.subnetAddress != value)
                        {
                            this.subnetAddress = value;

                            this.RaisePropertyChangeAndMarkDirty("SubnetAddress");
                        }
                        return oldValue;
                    }

                case "SystemRFChannel":
                    {
                        object oldValue = this.SystemRFChannel;
                        byte? value = (byte?)propertyValue;
                        // The value is stored only on RF links. On other links nothing changes,
                        // but the current value is still returned as the old value.
                        if (this.systemRFChannel != value && this.IsRFLink)
                        {
                            this.systemRFChannel = value;

                            this.RaisePropertyChangeAndMarkDirty("SystemRFChannel");
                        }
                        return oldValue;
                    }

                case "MaximumDeviceNumber":
                    {
                        var oldValue = maximumDeviceNumber;
                        // propertyValue is unboxed straight to int, so it must be a boxed int;
                        // another numeric type throws InvalidCastException.
                        int value = (int)propertyValue;
                        if (maximumDeviceNumber != value)
                        {
                            maximumDeviceNumber = value;

                            RaisePropertyChangeAndMarkDirty("MaximumDeviceNumber");
                        }
                        return oldValue;
                    }

                case "RefreshRate":
                    {
                        object oldValue = this.RefreshRate;
                        LinkRefreshRate value = (LinkRefreshRate)propertyValue;
                        if (this.refreshRate != value)
                        {
                            this.refreshRate = value;
                            this.RaisePropertyChangeAndMarkDirty("RefreshRate");
                        }
                        return oldValue;
                    }

                default:
                    // Property names not handled above, such as Name, fall through to the base
                    // implementation.
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        #endregion
    }
}
