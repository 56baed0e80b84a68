/*
 * Models one device's connection point on a communication link and keeps everything tied to that
 * link consistent. Nodes come from the database through FetchInternal, which checks the delete
 * manager and the shared cache before reading a row; InitializeFromDatabase then fills fields and
 * keeps the link as a lazy reference. Every property write passes SetPropertyInternal, which runs
 * the registered business rules and ignores unchanged values. SetAssignedLink is the callback the
 * association framework runs on every link change, and it updates power, sensor, controller and
 * drawing state. CloneAssociations rebuilds link assignments among pasted copies through the
 * clipboard cache, and WriteProperties serializes the node.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Implements the node-to-link association, on-canvas connection and instance-data contracts.
    /// The static constructor below registers the rules that SetPropertyInternal and the listed
    /// commands check before any change is applied.
    /// </summary>
    [BelridorLoggingAttribute]
    public class LinkNode : ProjectDomainObjectBase, IAssociationObject<LinkNode, Link>, IConnectable, IObjectActivationState, IInstanceDataProvider<LinkNodeInstanceData>
    {
        /// <summary>
        /// Stored address that marks the link master. InitializeFromDatabase discards it so
        /// addressOnLink stays null, and GetAddressOnLinkForDatabase writes 255 back for link
        /// owners that have no address.
        /// </summary>
        protected const uint LinkNodeMasterAddress = 255u;
        private const byte CommercialJanusDefaultRFLink = 26;
        /// <summary>
        /// Marker for a node without an address. It is read back from the database as null, and
        /// GetAddressOnLinkForProcessor falls back to it when no other case applies.
        /// </summary>
        protected const byte LinkNodeAddressNotSet = 254;
        protected const uint JamesLinkNodeMasterAddress = 0u;
        /// <summary>
        /// One constant serves as the property name, the database column name on read and write,
        /// and the key of the validation rule, so the three always agree.
        /// </summary>
        private const string ObjectActivationStatePropertyName = "ObjectActivationState";

        /// <summary>
        /// Null means the node has no address on its link; rows stored with the not-set or master
        /// markers never put a value here.
        /// </summary>
        private uint? addressOnLink;
        private bool isLinlorneRen;
        /// <summary>
        /// Lazy reference to the assigned link. It stays null until a row with a link id is loaded
        /// or a link is first set through LazyLoadedLinkAssignedTo, which creates it.
        /// </summary>
        protected ReferenceLazyLoad<uint, ObjectType, Link> linkAssignedTo;
        /// <summary>
        /// Model description of this node: link ownership, allowed link types, default link and
        /// output numbers. The constructors require it and the database load looks it up by node
        /// number.
        /// </summary>
        protected LinkNodeInfo linkNodeInfo;
        private LinkNodeRuntimeDomainObject runtimeLinkNode;
        /// <summary>
        /// Filled on the first successful lookup in AssociatedPowerSupplyOutput; nothing else in
        /// this class assigns it.
        /// </summary>
        private PowerSupplyOutput associatedPowerSupplyOutput;
        private ObjectActivationState objectActivationState;
        private bool isBallastAddressed;
        /// <summary>
        /// Built once on first access to AvailableLinkNodeTypes and then reused for every later
        /// call.
        /// </summary>
        private static List<ObjectType> linkNodeTypes;

        /// <summary>
        /// Registers each rule once for the type; PreValidate in SetPropertyInternal and the listed
        /// commands find them only after this has run.
        /// </summary>
        static LinkNode()
        {
            OneWayTransmitterCannotBeLinlorneRen.Create(typeof(LinkNode), typeof(SetPropertyCommand), I18NStringKey.OneWayTransmitterCannotBeLinlorneRen);
            IsAddressFreeOnLinkRule.Create(typeof(LinkNode), "AddressOnLink", I18NStringKey.AddressIsNotFreeOnLink);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(LinkNode), "LinkType", I18NStringKey.LinkNodeIsNotCompatibleWithLink);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(LinkNode), "LinkType", I18NStringKey.LinkNodeIsNotCompatibleWithLink);
            MaxNumOfSwitchLegsOnPowerPanelLinkRule.Create(typeof(LinkNode), typeof(AssignToLinkCommand), I18NStringKey.MaxNumOfSwitchLegsOnPowerPanelLinkExceeded);
            MaxRFLinkPerProcessorSystem.Create(typeof(LinkNode), "LinkType", I18NStringKey.MaxRFLinksPerProcessorSystemExceeded);
            CanChangeLinkTypeToVingCard.Create(typeof(LinkNode), "LinkType", I18NStringKey.CannotChangeLinkTypeToVingCard);
            CanChangeLinkTypeOfProcessor.Create(typeof(LinkNode), "LinkType", I18NStringKey.CannotChangeLinkTypeOfProcessor);
            DMXLinkProcessorRule.Create(typeof(LinkNode), "LinkType", I18NStringKey.DMXLinkNotSupportedOnProcessor);
            MaxNumOfSwitchLegsOnPowerPanelLinkRule.Create(typeof(LinkNode), typeof(AssignToLinkCommand), I18NStringKey.MaxNumOfSwitchLegsOnPowerPanelLinkExceeded);
            ValidateObjectActivationState.Create(typeof(LinkNode), ObjectActivationStatePropertyName, I18NStringKey.InvalidObjectActivationState);
            CannotTransferLinkNodeWithInvalidAddress.Create();
        }

        /// <summary>
        /// Starts as None. The constructors and the database load replace it with the enclosure
        /// default only when the node is not on a processor QS link type and no stored rate exists.
        /// </summary>
        private QSInterfaceBaudRate qsInterfaceBaudRate = QSInterfaceBaudRate.None;

        /// <summary>
        /// Used by GetLinkNodeForLinkType before InitializeFromDatabase fills every field from the
        /// row.
        /// </summary>
        protected LinkNode()
        {
            ObjectType = ObjectType.LinkNode;
        }

        protected LinkNode(string name, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent)
            : this(name, ObjectType.LinkNode, linkNodeInfo, belridorParent)
        {
        }

        /// <summary>
        /// A null LinkNodeInfo is refused first, because both the default-link and the baud-rate
        /// steps read from it. When the model names a default link, an owning node creates that
        /// link right away, with RF types moved to a shared-channel variant when no RF channel is
        /// free.
        /// </summary>
        protected LinkNode(string name, ObjectType objectType, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
            if (linkNodeInfo == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.LinkNodeInfoCannotBeNull);
            }
            this.linkNodeInfo = linkNodeInfo;
            if (linkNodeInfo.DefaultLinkInfo != null)
            {
                CreateNewLinkIfOwner(GetDefaultLinkTypeForNewLink(linkNodeInfo.DefaultLinkInfo.LinkType));
            }
            // LinkType reads the link just created, or the model default when none was made, so
            // this check sees the final type of the new node.
            if (!LinkTypeExtensionMethods.IsProcessorQSLinkType(LinkType))
            {
                SetDefaultQSInterfaceBaudRate();
            }
        }

        /// <summary>
        /// Only the three RF types listed have a SharedChannel counterpart, and the switch happens
        /// only when the project reports no free RF channel. Any other type, RF or not, is returned
        /// unchanged, as is every type while a channel is still free.
        /// </summary>
        internal static LinkType GetDefaultLinkTypeForNewLink(LinkType linkType)
        {
            if (LinkTypeExtensionMethods.IsRFLink(linkType) && !Project.Instance.IsAnyRFChannelFree())
            {
                switch (linkType)
                {
                    case LinkType.ClearConnectRF:
                        linkType = LinkType.ClearConnectRFSharedChannel;
                        break;
                    case LinkType.HWQSRF:
                        linkType = LinkType.HWQSRFSharedChannel;
                        break;
                    case LinkType.MyRoomRF:
                        linkType = LinkType.MyRoomRFSharedChannel;
                        break;
                }
            }
            return linkType;
        }

        /// <summary>
        /// Returns the parent device's switch leg controller whose output number equals this node's
        /// LinkNodeInfoNumber; null when the parent is not a DomainDeviceBase or no controller
        /// matches.
        /// </summary>
        public SwitchLegController GetCorrespondingBallastSwitchlegController
        {
            get
            {
                DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
                if (parentDevice != null)
                {
                    return parentDevice.childSwitchLegControllers.FirstOrDefault(swlc => swlc.OutputNumber == LinkNodeInfo.LinkNodeInfoNumber);
                }
                return null;
            }
        }

        /// <summary>
        /// The setter goes through SetPropertyInternal, which also moves the parent device's serial
        /// number state to Addressed or Unaddressed.
        /// </summary>
        public bool IsBallastAddressed
        {
            get { return isBallastAddressed; }
            set { SetPropertyInternal("IsBallastAddressed", value); }
        }

        public QSInterfaceBaudRate QSInterfaceBaudRate
        {
            get { return qsInterfaceBaudRate; }
            set { SetPropertyInternal("QSInterfaceBaudRate", value); }
        }

        /// <summary>
        /// Reading with no lazy reference gives null. The first write creates the reference around
        /// the given link; later writes only replace the value inside that same reference.
        /// </summary>
        protected Link LazyLoadedLinkAssignedTo
        {
            get
            {
                if (linkAssignedTo != null)
                {
                    return linkAssignedTo.Value;
                }
                return null;
            }
            set
            {
                if (linkAssignedTo != null)
                {
                    linkAssignedTo.Value = value;
                    return;
                }
                linkAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Link>(value);
            }
        }

        /// <summary>
        /// Writes go through the business rules, including the free-address rule registered in the
        /// static constructor, before the field changes.
        /// </summary>
        public uint? AddressOnLink
        {
            get { return addressOnLink; }
            set { SetPropertyInternal("AddressOnLink", value); }
        }

        public bool IsLinlorneRen
        {
            get { return isLinlorneRen; }
            set { SetPropertyInternal("IsLinlorneRen", value); }
        }

        /// <summary>
        /// Read-only here; the link changes only through the association callbacks and the internal
        /// assignment helpers.
        /// </summary>
        public Link LinkAssignedTo
        {
            get { return GetAssignedLink(); }
        }

        public virtual LinkNodeInfo LinkNodeInfo
        {
            get { return linkNodeInfo; }
        }

        /// <summary>
        /// An unassigned node reports its model's default link type, so DefaultLinkInfo must be
        /// present for it. The internal setter stores no field: the LinkType case in
        /// SetPropertyInternal replaces the owned link, and this getter then reads the new link.
        /// </summary>
        public LinkType LinkType
        {
            get
            {
                if (LinkAssignedTo != null)
                {
                    return LinkAssignedTo.LinkInfo.LinkType;
                }
                return LinkNodeInfo.DefaultLinkInfo.LinkType;
            }
            internal set
            {
                SetProperty("LinkType", value);
            }
        }

        /// <summary>
        /// Checked by the ValidateObjectActivationState rule registered under the same shared
        /// property name.
        /// </summary>
        public ObjectActivationState ObjectActivationState
        {
            get { return objectActivationState; }
            set { SetProperty(ObjectActivationStatePropertyName, value); }
        }

        /// <summary>
        /// Same fallback as LinkType: the assigned link's answer, otherwise the model's default
        /// link.
        /// </summary>
        public bool IsRFLink
        {
            get
            {
                if (LinkAssignedTo != null)
                {
                    return LinkAssignedTo.IsRFLink;
                }
                return LinkNodeInfo.DefaultLinkInfo.IsRFLink;
            }
        }

        public bool IsCcaLink
        {
            get
            {
                if (LinkAssignedTo != null)
                {
                    return LinkAssignedTo.IsCcaLink;
                }
                return LinkNodeInfo.DefaultLinkInfo.IsCcaLink;
            }
        }

        /// <summary>
        /// Created on first access and kept for the life of the node.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeLinkNode == null)
                {
                    runtimeLinkNode = new LinkNodeRuntimeDomainObject(this);
                }
                return runtimeLinkNode;
            }
        }

        public int CalculatedSortOrder { get; internal set; }

        /// <summary>
        /// Looked up only when the model gives a positive output number and the parent is a
        /// DomainDeviceBase. The first parent output with that number is cached; a null result is
        /// not, so the search repeats on later reads until a match exists.
        /// </summary>
        public PowerSupplyOutput AssociatedPowerSupplyOutput
        {
            get
            {
                if (associatedPowerSupplyOutput == null && LinkNodeInfo.AssociatedPowerSupplyOutputNumber > 0u)
                {
                    DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
                    associatedPowerSupplyOutput = parentDevice == null
                        ? null
                        : parentDevice.GetChildPowerSupplyOutput().FirstOrDefault(output => output.OutputNumber == LinkNodeInfo.AssociatedPowerSupplyOutputNumber);
                }
                return associatedPowerSupplyOutput;
            }
        }

        public bool IsH48LinkSupportedDevice
        {
            get { return LinkType == LinkType.H48 || LinkType == LinkType.H48PowerPanel; }
        }

        /// <summary>
        /// Lists the object types a node row can be stored as, so FetchInternal finds subtype
        /// instances in the delete manager and cache under any of them. Each call returns a new
        /// read-only wrapper over the one shared list.
        /// </summary>
        public static ReadOnlyCollection<ObjectType> AvailableLinkNodeTypes
        {
            get
            {
                if (linkNodeTypes == null)
                {
                    linkNodeTypes = new List<ObjectType>();
                    linkNodeTypes.Add(ObjectType.LinkNode);
                    linkNodeTypes.Add(ObjectType.PegasusLinkNode);
                    linkNodeTypes.Add(ObjectType.VingModuleLinkNode);
                }
                return linkNodeTypes.AsReadOnly();
            }
        }

        /// <summary>
        /// Ids pending deletion give null. A cached instance wins; only on a cache miss is a row
        /// read, either the given reader's current row or the sel_LinkNode query when no reader is
        /// passed. Whatever is found passes through ValidateAndReturn.
        /// </summary>
        private static LinkNode FetchInternal(uint id, IBelridorDataReader reader)
        {
            ObjectType[] linkNodeObjectTypes = AvailableLinkNodeTypes.ToArray();
            if (DeleteManager.IsContained(linkNodeObjectTypes, id))
            {
                return null;
            }
            LinkNode linkNode = Cache.GetCache().Get(linkNodeObjectTypes, id) as LinkNode;
            if (linkNode == null)
            {
                if (reader == null)
                {
                    // The provider is disposed when this block ends, so the row is turned into an
                    // object inside it; an empty result leaves linkNode null.
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_LinkNode"))
                    {
                        provider.Add("@InpLinkNodeID", new uint?(id));
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            linkNode = GetLinkNodeForLinkType(reader);
                        }
                    }
                }
                else
                {
                    linkNode = GetLinkNodeForLinkType(reader);
                }
            }
            return ValidateAndReturn<LinkNode>(linkNode);
        }

        /// <summary>
        /// A stored link type value of 40 is built through PegasusLinkNode's own factory; every
        /// other value gets a plain LinkNode filled by InitializeFromDatabase.
        /// </summary>
        private static LinkNode GetLinkNodeForLinkType(IBelridorDataReader reader)
        {
            uint linkType = reader.GetNotNullUInt32("LinkType");
            LinkNode linkNode = null;
            if (linkType == 40u)
            {
                linkNode = PegasusLinkNode.CreateFromReader(reader);
            }
            else
            {
                linkNode = new LinkNode();
                linkNode.InitializeFromDatabase(reader);
            }
            return linkNode;
        }

        internal static LinkNode Create(string name, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent)
        {
            return new LinkNode(name, linkNodeInfo, belridorParent);
        }

        /// <summary>
        /// Used while walking many rows: the id comes from the current row, and that same row is
        /// used when the node is not cached.
        /// </summary>
        internal static LinkNode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetLinkNodeIdFromReader(reader), reader);
        }

        public static LinkNode Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Reads the nullable id and takes its Value, so a row with a null LinkNodeID throws here.
        /// </summary>
        public static uint GetLinkNodeIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("LinkNodeID").Value;
        }

        /// <summary>
        /// Events are suppressed for the whole load, so the field writes below raise no change
        /// notifications until the flag is cleared at the end.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            id = GetLinkNodeIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            // Stored markers are dropped: a stored 5 becomes 5, while a stored 254 or 255 leaves
            // addressOnLink null, as does a null column.
            if (reader.GetUInt32("AddressOnLink").HasValue)
            {
                uint address = reader.GetNotNullUInt32("AddressOnLink");
                if (address != LinkNodeAddressNotSet && address != LinkNodeMasterAddress)
                {
                    addressOnLink = address;
                }
            }
            isLinlorneRen = reader.GetBool("IsLinlorneRen");
            // Chooses the model's LinkNodeInfo with the matching number. With several matches the
            // last one wins; with none, linkNodeInfo keeps its previous value.
            int linkNodeNumber = reader.GetNotNullInt32("LinkNodeNumber");
            foreach (LinkNodeInfo info in ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID")).LinkNodeInfoList)
            {
                if (info.LinkNodeInfoNumber == linkNodeNumber)
                {
                    linkNodeInfo = info;
                }
            }
            ObjectType parentDeviceType = (ObjectType)reader.GetUInt16("ParentDeviceType").Value;
            SetParent(parentDeviceType, reader.GetUInt32("ParentDeviceID"));
            objectActivationState = (ObjectActivationState)reader.GetByte(ObjectActivationStatePropertyName);
            // Marked old and added to the cache before the link reference and baud rate are set,
            // so any lookup of this id from here on returns this instance.
            MarkOld();
            Cache.GetCache().Add(this);
            uint? linkAssignedToId = reader.GetUInt32("LinkAssignedToID");
            // A stored rate wins. Without one, the enclosure default is used unless the type is a
            // processor QS link type; linkAssignedTo is not yet set at this point, so LinkType
            // here is the model's default type.
            if (reader.GetInt32("BaudRate").HasValue)
            {
                qsInterfaceBaudRate = (QSInterfaceBaudRate)reader.GetNotNullInt32("BaudRate");
            }
            else if (!LinkTypeExtensionMethods.IsProcessorQSLinkType(LinkType))
            {
                SetDefaultQSInterfaceBaudRate();
            }
            if (linkAssignedToId.HasValue)
            {
                // Only the id is kept; Link.Fetch runs the first time the link is read.
                linkAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Link>(linkAssignedToId, Link.Fetch);
            }
            isBallastAddressed = reader.GetBool("IsBallastAddressed");
            MarkOld();
            xid = reader.GetString("Xid");
            // Rows without an Xid get one generated during the load.
            if (xid == null)
            {
                generateXID(true);
            }
            SuppressEvent = false;
        }

        /// <summary>
        /// Left empty, so deleting a node removes no child objects through this hook.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        /// <summary>
        /// The link is captured first so the daylighting and CCA refresh at the end still reach it
        /// after unassignment. An owning node deletes its link before the base delete; the node is
        /// then unassigned, which runs SetAssignedLink with null.
        /// </summary>
        protected override void DeleteInternal()
        {
            Link assignedLink = LinkAssignedTo;
            // Passes the still-current link to TLinkNode.LoadTLinkNodeForDeviceByLinkAssignedTo
            // before anything is unassigned.
            TLinkNode.LoadTLinkNodeForDeviceByLinkAssignedTo(BelridorParent, LinkAssignedTo);
            DeleteAssignedLinkIfOwner();
            base.DeleteInternal();
            if (LazyLoadedLinkAssignedTo != null)
            {
                SetAssignedLink(null);
            }
            if (assignedLink != null && BelridorParent is DomainDeviceBase)
            {
                assignedLink.HandleDaylightingZonables(BelridorParent as DomainDeviceBase, true);
                assignedLink.RefreshCCAConnections();
            }
        }

        /// <summary>
        /// Copies the master flag to the pasted node. For an owner, the target's type is forced to
        /// the source's when the source type is one the target Processor reports as unsupported by
        /// its programming-support flag, or when the types differ and the source type supports QS
        /// solutions; the clipboard cache then maps the source link to the target's new link.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            LinkNode targetLinkNode = (LinkNode)target;
            targetLinkNode.IsLinlorneRen = IsLinlorneRen;
            if (LinkNodeInfo.IsLinkOwner)
            {
                if ((LinkType == LinkType.VingCard && !((Processor)targetLinkNode.BelridorParent).IsVingCardProgrammingSupported)
                    || (LinkType != targetLinkNode.LinkType && LinkTypeExtensionMethods.IsQSSolutionsSupported(LinkType)))
                {
                    targetLinkNode.LinkType = LinkType;
                    ((IDictionary<object, object>)ClipboardContext.Instance.Cache)[LinkAssignedTo] = targetLinkNode.LinkAssignedTo;
                }
            }
        }

        /// <summary>
        /// Runs on the source node after a paste, and only when it owns a link that has other nodes
        /// and was copied itself. It rebuilds on the copy's link what the source link held: zones
        /// with addresses, switch legs and emitters, ballast device sensors, non-owning nodes on
        /// Ethernet and H48 links, and thermostat Modbus controllers.
        /// </summary>
        internal override void CloneAssociations()
        {
            IDictionary<object, object> options = ClipboardContext.Instance.Options;
            IDictionary<object, object> cache = (IDictionary<object, object>)ClipboardContext.Instance.Cache;
            // A count above one means the owner shares its link with at least one other node; a
            // link holding only its owner has nothing to rebuild.
            if (LinkNodeInfo.IsLinkOwner && LinkAssignedTo.GetAssignedLinkNodes().Count > 1 && cache.ContainsKey(this))
            {
                LinkNode copiedLinkNode = (LinkNode)cache[this];
                foreach (Zone zone in LinkAssignedTo.GetAssignedZones())
                {
                    // Only zones that were copied too are handled, and their switch legs and
                    // switch leg groups clone their associations before the zone does.
                    if (cache.ContainsKey(zone))
                    {
                        Zone copiedZone = (Zone)cache[zone];
                        foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                        {
                            switchLeg.CloneAssociations();
                        }
                        foreach (SwitchLegGroup switchLegGroup in zone.GetAssignedSwitchLegGroups())
                        {
                            switchLegGroup.CloneAssociations();
                        }
                        zone.CloneAssociations();
                        // Zones under a processor parent skip link assignment and go straight to
                        // the shade group step below.
                        if (!((DomainDeviceBase)BelridorParent).IsProcessor)
                        {
                            // A zone with an address joins the copy's link at the same address.
                            // When the copy's first switch leg then holds a different ballast
                            // interface object than the source's first leg, the source's interface
                            // is set on the copied zone.
                            if (zone.AddressOnLink.HasValue)
                            {
                                try
                                {
                                    copiedZone.AssignZoneToLink(copiedLinkNode.LinkAssignedTo, zone.AddressOnLink.Value);
                                    if (!ReferenceEquals(copiedZone.GetAssignedSwitchLegs().First().BallastInterface, zone.GetAssignedSwitchLegs().First().BallastInterface))
                                    {
                                        copiedZone.SetBallastInterface(zone.GetAssignedSwitchLegs().First().BallastInterface);
                                    }
                                }
                                catch (PreValidationException ex)
                                {
                                    // A rule failure is reported against the first copied leg's
                                    // default drawing object, or any drawing object assigned to
                                    // the copied legs when there is no default.
                                    ProjectDomainObjectBase graphicalObject = copiedZone.GetAssignedSwitchLegs().Select(swl => swl.GetDefaultGraphicalObject()).FirstOrDefault();
                                    if (graphicalObject == null)
                                    {
                                        graphicalObject = copiedZone.GetAssignedSwitchLegs().SelectMany(swl => swl.GetAssignedGraphicalObjects()).FirstOrDefault();
                                    }
                                    HandleCopyPasteException(ex, graphicalObject);
                                }
                            }
                            else
                            {
                                // On H48 power panel links, each power panel module driving a zone
                                // leg has its copy joined to the new link at the source module
                                // node's address, after the copy takes the source model if the two
                                // differ.
                                if (LinkType == LinkType.H48PowerPanel)
                                {
                                    foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs())
                                    {
                                        EnclosureDevice sourceDevice = (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                                        if (sourceDevice.ModelInfo.EnclosureDeviceInfo != null && sourceDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerPanelModule)
                                        {
                                            EnclosureDevice copiedDevice = (EnclosureDevice)((SwitchLeg)cache[switchLeg]).ZonableControllerAssignedTo.BelridorParent;
                                            LinkNode sourceLinkNode = sourceDevice.ChildLinkNodes[0];
                                            if (sourceLinkNode.LinkAssignedTo != null)
                                            {
                                                if (!ReferenceEquals(copiedDevice.ModelInfo, sourceDevice.ModelInfo))
                                                {
                                                    copiedDevice.ChangeModelInfo(sourceDevice.ModelInfo);
                                                }
                                                LinkNode copiedChildLinkNode = copiedDevice.ChildLinkNodes[0];
                                                copiedLinkNode.LinkAssignedTo.AssignLinkNode(copiedChildLinkNode, sourceLinkNode.AddressOnLink);
                                            }
                                        }
                                    }
                                }
                                // The address-less zone's switch legs and emitters are then moved
                                // from the source link to the copy's link.
                                AssignAssociatedZonablesToLink(zone, LinkAssignedTo, copiedLinkNode.LinkAssignedTo);
                            }

                            // Sensor links are copied only when each of the two paste options is
                            // either absent or selected; an absent option counts as selected.
                            if ((!options.ContainsKey(PasteSpecialDeviceOptionType.BallastSensors) || ((PasteSpecialOption)options[PasteSpecialDeviceOptionType.BallastSensors]).IsOptionSelected)
                                && (!options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned) || ((PasteSpecialOption)options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected))
                            {
                                // Only legs whose ballast link is this node's link qualify. Each
                                // source device of the DALI-or-Eco ballast type whose leg was
                                // copied passes its assigned sensors to matching connections on
                                // the copied device.
                                foreach (SwitchLeg switchLeg in zone.GetAssignedSwitchLegs().Where(swleg => ReferenceEquals(swleg.AssociatedBallastLink, LinkAssignedTo)))
                                {
                                    if (switchLeg.ZonableControllerAssignedTo != null && switchLeg.ZonableControllerAssignedTo.BelridorParent is EnclosureDevice)
                                    {
                                        EnclosureDevice sourceDevice = (EnclosureDevice)switchLeg.ZonableControllerAssignedTo.BelridorParent;
                                        if (sourceDevice.ModelInfo.EnclosureDeviceInfo != null && sourceDevice.ModelInfo.EnclosureDeviceInfo.IsDALIOrEcoBallastDeviceType
                                            && cache.ContainsKey(switchLeg) && ((SwitchLeg)cache[switchLeg]).ZonableControllerAssignedTo != null)
                                        {
                                            EnclosureDevice copiedDevice = (EnclosureDevice)((SwitchLeg)cache[switchLeg]).ZonableControllerAssignedTo.BelridorParent;
                                            foreach (KeyValuePair<SensorTypes, Sensor> assignedSensor in sourceDevice.GetAssignedSensorsForDevice())
                                            {
                                                if (cache.ContainsKey(assignedSensor.Value))
                                                {
                                                    // Every sensor connection on the copy whose sensor
                                                    // type equals the source assignment's key receives
                                                    // the copied sensor. A rule failure is reported
                                                    // against the sensor's drawing object and the loop
                                                    // goes on.
                                                    for (int index = 0; index < copiedDevice.GetSensorConnections().Count; index++)
                                                    {
                                                        SensorConnection sensorConnection = copiedDevice.GetSensorConnections()[index];
                                                        Sensor copiedSensor = (Sensor)cache[assignedSensor.Value];
                                                        try
                                                        {
                                                            if (assignedSensor.Key == sensorConnection.SensorConnectionDetailInfo.SensorTypes)
                                                            {
                                                                sensorConnection.AssignSensor(copiedSensor);
                                                            }
                                                        }
                                                        catch (PreValidationException ex)
                                                        {
                                                            HandleCopyPasteException(ex, copiedSensor.GetAssignedGraphicalObject());
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // A copied shade zone also clones the associations of its shade group,
                        // whether or not the parent is a processor.
                        if (zone is ShadeZone)
                        {
                            (zone as ShadeZone).ShadeGroupAssignedTo.CloneAssociations();
                        }
                    }
                }

                // Legs on the link that belong to no zone are handled separately: each copied leg
                // not yet on a link joins the copy's link when its source used this link as
                // ballast link.
                foreach (SwitchLeg switchLeg in LinkAssignedTo.GetAssignedSwitchLegsOnLink(true).Where(swl => swl.AssociatedZone == null))
                {
                    if (cache.ContainsKey(switchLeg))
                    {
                        SwitchLeg copiedSwitchLeg = (SwitchLeg)cache[switchLeg];
                        if (ReferenceEquals(switchLeg.AssociatedBallastLink, LinkAssignedTo) && !copiedSwitchLeg.IsAssignedToLink)
                        {
                            try
                            {
                                copiedSwitchLeg.AssignToLink(copiedLinkNode.LinkAssignedTo);
                            }
                            catch (PreValidationException ex)
                            {
                                HandleCopyPasteExceptionForSwitchLeg(ex, copiedSwitchLeg);
                            }
                        }
                    }
                }

                // On Ethernet links, each copied non-owning node joins the copy's link with no
                // address; failures are reported against the copied node's parent.
                if (LinkType == LinkType.Ethernet)
                {
                    foreach (LinkNode linkNode in LinkAssignedTo.GetAssignedLinkNodes())
                    {
                        if (!linkNode.LinkNodeInfo.IsLinkOwner && cache.ContainsKey(linkNode))
                        {
                            LinkNode copiedNode = (LinkNode)cache[linkNode];
                            try
                            {
                                copiedLinkNode.LinkAssignedTo.AssignLinkNode(copiedNode);
                            }
                            catch (PreValidationException ex)
                            {
                                HandleCopyPasteException(ex, (ProjectDomainObjectBase)copiedNode.BelridorParent);
                            }
                        }
                    }
                }
                // H48 links keep the source addresses; see CloneLinkNodesForWiredDimmers.
                if (LinkType == LinkType.H48)
                {
                    CloneLinkNodesForWiredDimmers(copiedLinkNode);
                }
                // Modbus nodes are copied only when the I/O paste option is absent or selected and
                // the nearest control station device ancestor is of a thermostat device class.
                if (LinkType == LinkType.MODBUS)
                {
                    if (!options.ContainsKey(PasteSpecialAreaOptionType.InputOutputAssigned) || ((PasteSpecialOption)options[PasteSpecialAreaOptionType.InputOutputAssigned]).IsOptionSelected)
                    {
                        ControlStationDevice controlStationDevice = GetAncestorObject(ObjectType.ControlStationDevice) as ControlStationDevice;
                        if (controlStationDevice != null && DeviceClassTypeExtensionMethods.IsDeviceClassForPalladiomThermostat(controlStationDevice.DeviceClassType))
                        {
                            CloneLinkNodesForPalladiomModbusControllers(copiedLinkNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// copiedLink is the source link the zone members were on, and newLink is the copy's link.
        /// Copied legs move only when not yet on a link, and copied emitters only when they have no
        /// controller. Any zonable that is not a SwitchLeg is handled as an Emitter.
        /// </summary>
        private void AssignAssociatedZonablesToLink(Zone zone, Link copiedLink, Link newLink)
        {
            IDictionary<object, object> cache = (IDictionary<object, object>)ClipboardContext.Instance.Cache;
            foreach (IZonable zonable in zone.GetAssignedZonables())
            {
                if (cache.ContainsKey(zonable))
                {
                    SwitchLeg switchLeg = zonable as SwitchLeg;
                    if (switchLeg != null)
                    {
                        SwitchLeg copiedSwitchLeg = (SwitchLeg)cache[switchLeg];
                        if (ReferenceEquals(switchLeg.AssociatedBallastLink, copiedLink) && !copiedSwitchLeg.IsAssignedToLink)
                        {
                            try
                            {
                                copiedSwitchLeg.AssignToLink(newLink);
                            }
                            catch (PreValidationException ex)
                            {
                                HandleCopyPasteExceptionForSwitchLeg(ex, copiedSwitchLeg);
                            }
                        }
                    }
                    else
                    {
                        Emitter emitter = zonable as Emitter;
                        Emitter copiedEmitter = (Emitter)cache[zonable];
                        if (ReferenceEquals(emitter.AssociatedBallastLink, copiedLink) && copiedEmitter.ZonableControllerAssignedTo == null)
                        {
                            try
                            {
                                copiedEmitter.AssignToLink(newLink);
                            }
                            catch (PreValidationException ex)
                            {
                                // Emitter failures are reported with no drawing object attached.
                                HandleCopyPasteException(ex, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports the failure against the leg's default drawing object, or its first assigned one
        /// when there is no default; null when it has neither.
        /// </summary>
        private void HandleCopyPasteExceptionForSwitchLeg(PreValidationException ex, SwitchLeg newSwitchLeg)
        {
            ProjectDomainObjectBase graphicalObject = newSwitchLeg.GetDefaultGraphicalObject();
            if (graphicalObject == null)
            {
                graphicalObject = newSwitchLeg.GetAssignedGraphicalObjects().FirstOrDefault();
            }
            HandleCopyPasteException(ex, graphicalObject);
        }

        /// <summary>
        /// Joins every copied non-owning node of this link to newLinkNode's link at the source
        /// node's address. Nodes missing from the clipboard cache are skipped, and rule failures
        /// are not caught here.
        /// </summary>
        private void CloneLinkNodesForWiredDimmers(LinkNode newLinkNode)
        {
            IDictionary<object, object> cache = (IDictionary<object, object>)ClipboardContext.Instance.Cache;
            foreach (LinkNode linkNode in LinkAssignedTo.GetAssignedLinkNodes())
            {
                if (!linkNode.LinkNodeInfo.IsLinkOwner && cache.ContainsKey(linkNode))
                {
                    LinkNode copiedNode = (LinkNode)cache[linkNode];
                    uint? address = linkNode.AddressOnLink;
                    newLinkNode.LinkAssignedTo.AssignLinkNode(copiedNode, address);
                }
            }
        }

        /// <summary>
        /// Joins copied non-owning nodes with no address. A copy is skipped when its enclosure
        /// device's first controller drives a leg whose zone is a PhantomHVACZone with a null or
        /// empty UniqueID.
        /// </summary>
        private void CloneLinkNodesForPalladiomModbusControllers(LinkNode newLinkNode)
        {
            IDictionary<object, object> cache = (IDictionary<object, object>)ClipboardContext.Instance.Cache;
            foreach (LinkNode linkNode in LinkAssignedTo.GetAssignedLinkNodes())
            {
                if (!linkNode.LinkNodeInfo.IsLinkOwner && cache.ContainsKey(linkNode))
                {
                    LinkNode copiedNode = (LinkNode)cache[linkNode];
                    bool canAssign = true;
                    EnclosureDevice enclosureDevice = copiedNode.BelridorParent as EnclosureDevice;
                    if (enclosureDevice != null && enclosureDevice.ChildSwitchLegControllers.Count > 0 && enclosureDevice.ChildSwitchLegControllers[0].AssignedSwitchLeg != null)
                    {
                        PhantomHVACZone phantomZone = enclosureDevice.ChildSwitchLegControllers[0].AssignedSwitchLeg.AssociatedZone as PhantomHVACZone;
                        if (phantomZone != null && string.IsNullOrEmpty(phantomZone.UniqueID))
                        {
                            canAssign = false;
                        }
                    }
                    if (canAssign)
                    {
                        newLinkNode.LinkAssignedTo.AssignLinkNode(copiedNode);
                    }
                }
            }
        }

        /// <summary>
        /// A clone matches when the master flag is equal and both nodes share the same LinkNodeInfo
        /// instance; address and link are not compared.
        /// </summary>
        protected override bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            LinkNode clone = (LinkNode)cloneDomainObject;
            if (clone.IsLinlorneRen != IsLinlorneRen || !ReferenceEquals(clone.LinkNodeInfo, LinkNodeInfo))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Exposes the protected MarkDeleted to other classes in the assembly.
        /// </summary>
        internal void MarkLinkNodeDeleted()
        {
            MarkDeleted();
        }

        /// <summary>
        /// Rules run first, so a rejected value throws before any state changes. The old value is
        /// read by reflection, and an equal new value returns at once with no event or side effect.
        /// Known properties store the field, raise the change and mark dirty; other names go to the
        /// base class. The previous value is returned.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            // Reflection needs a public property named exactly propertyName on the runtime type.
            object oldValue = GetType().GetProperty(propertyName).GetValue(this);
            if (object.Equals(oldValue, propertyValue))
            {
                return oldValue;
            }
            switch (propertyName)
            {
                case "AddressOnLink":
                    addressOnLink = (uint?)propertyValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                    break;
                case "IsLinlorneRen":
                    isLinlorneRen = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                    break;
                // No field holds LinkType: the owned link is deleted and one of the requested type
                // created, and that is what LinkType then reads. The processor update compares the
                // old value with the re-read type, and the DMX helpers run after creation because
                // they join their new devices to LinkAssignedTo.
                case "LinkType":
                    DeleteAssignedLinkIfOwner();
                    CreateNewLinkIfOwner((LinkType)propertyValue);
                    UpdateProceesorForVingCardLinkType((LinkType)oldValue, LinkType);
                    HandleDMXLink((LinkType)propertyValue);
                    HandleDMXOutputLink((LinkType)propertyValue);
                    RaisePropertyChangeAndMarkDirty(propertyName);
                    break;
                case ObjectActivationStatePropertyName:
                    objectActivationState = (ObjectActivationState)propertyValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                    break;
                // Also moves the parent device's serial number state to Addressed or Unaddressed
                // to match the flag.
                case "IsBallastAddressed":
                    isBallastAddressed = (bool)propertyValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                    DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
                    if (parentDevice != null)
                    {
                        parentDevice.SerialNumberState = isBallastAddressed ? SerialNumberState.Addressed : SerialNumberState.Unaddressed;
                    }
                    break;
                case "QSInterfaceBaudRate":
                    qsInterfaceBaudRate = (QSInterfaceBaudRate)propertyValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Ethernet nodes are not mapped. Other nodes register against the parent's processor list
        /// and master processor when both exist; otherwise only this node's id is added.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            if (LinkType != LinkType.Ethernet)
            {
                ReadOnlyCollection<uint> processorIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
                uint? masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
                if (processorIds.Count > 0 && masterProcessorId.HasValue)
                {
                    Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
                    return;
                }
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
            }
        }

        /// <summary>
        /// The parent's template ids are set first, so the base step works from current parent
        /// values.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Applies only under an enclosure device of type QSInterfaceModule whose parent enclosure
        /// has enclosure info; in every other case the rate is left unchanged.
        /// </summary>
        private void SetDefaultQSInterfaceBaudRate()
        {
            EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
            if (enclosureDevice?.EnclosureDeviceType == EnclosureDeviceType.QSInterfaceModule)
            {
                Enclosure enclosure = enclosureDevice.BelridorParent as Enclosure;
                if (enclosure != null && enclosure.ModelInfo.EnclosureInfo != null)
                {
                    UpdateBaudRateWhenPanelTypeIsChanged(enclosure);
                }
            }
        }

        /// <summary>
        /// Only owners create links, and only for a LinkInfo entry of the requested type; no match
        /// creates nothing. The new link goes under the root area with this node on it. Default
        /// channel info is assigned only when credential generation on link creation is on or the
        /// configured product type is the one compared here; otherwise the loop stops without it.
        /// </summary>
        private void CreateNewLinkIfOwner(LinkType linkType)
        {
            if (LinkNodeInfo.IsLinkOwner)
            {
                foreach (LinkInfo linkInfo in LinkNodeInfo.LinkInfoList)
                {
                    if (linkInfo.LinkType == linkType)
                    {
                        Link link = RootAreaParent.AddNewLink(linkInfo);
                        link.AssignLinkNode(this);
                        if (!Belridor.Gulliver.Infrastructure.Utilities.PegasusLinkNetworkCredentialGenerator.GenerateCredentialOnLinkCreation
                            && GulliverConfiguration.Instance.ProductType != ProductType.QuantumResi)
                        {
                            break;
                        }
                        AssignDefaultChannelInfoForLink(link);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Types passing IsHWQSRFLink get the provider's next channel, or the project's first
        /// default RF channel when the provider returns none. Types passing IsMyRoomRFLink get a
        /// subnet and channel. Other types are left alone.
        /// </summary>
        protected virtual void AssignDefaultChannelInfoForLink(Link link)
        {
            if (LinkTypeExtensionMethods.IsHWQSRFLink(link.LinkInfo.LinkType))
            {
                ChannelInfo channelInfo = CcaDefaultChannelProvider.GetProvider().GetNextChannelInfo(link.CanHaveSameRFFrequency).Item1;
                link.SystemRFChannel = channelInfo != null ? channelInfo.Channel : Project.Fetch().DefaultRFChannels.First().Channel;
                return;
            }
            if (LinkTypeExtensionMethods.IsMyRoomRFLink(link.LinkInfo.LinkType))
            {
                AssignSubnetAndFrequencyToRFLink(link);
            }
        }

        /// <summary>
        /// Gathers the existing links from the root, read as a ProcessorSystem or a Domain
        /// depending on the product hierarchy. The next free subnet address is picked first, then
        /// an RF channel based on that subnet; the channel may be null.
        /// </summary>
        private void AssignSubnetAndFrequencyToRFLink(Link newLink)
        {
            IEnumerable<Link> links = null;
            if (ProductTypeExtensionMethods.IsProcessorSystemBasedHierarchy(GulliverConfiguration.Instance.ProductType))
            {
                links = (RootAreaParent as ProcessorSystem).GetLinks();
            }
            else
            {
                links = (RootAreaParent as Domain).GetLinks();
            }
            ushort subnetAddress = SubnetAndRFChannelCalculator.Instance.GetNextAvailableSubnetAddress(links);
            byte? rfChannel = SubnetAndRFChannelCalculator.Instance.GetNextAvailableRFChannelBaseOnSubnet(subnetAddress, links);
            newLink.SubnetAddress = subnetAddress;
            newLink.SystemRFChannel = rfChannel;
        }

        /// <summary>
        /// The DMX companion device is deleted before the link, because both helpers find that
        /// device through the still-assigned link. Non-owners and unassigned nodes do nothing.
        /// </summary>
        private void DeleteAssignedLinkIfOwner()
        {
            if (LinkAssignedTo != null && LinkNodeInfo.IsLinkOwner)
            {
                if (LinkType == LinkType.DMX)
                {
                    DeleteDMXDevice();
                }
                else if (LinkType == LinkType.DMXOutput)
                {
                    DeleteDMXOutputDevice();
                }
                LinkAssignedTo.Delete();
            }
        }

        /// <summary>
        /// Takes the first DMX output device on the link and deletes its parent only when that
        /// device's first node is on this same link.
        /// </summary>
        private void DeleteDMXOutputDevice()
        {
            if (BelridorParent is Processor)
            {
                EnclosureDevice dmxOutputDevice = LinkAssignedTo.DevicesOnLink.FirstOrDefault(d => d.IsDMXOutputDevice) as EnclosureDevice;
                if (dmxOutputDevice != null && ReferenceEquals(dmxOutputDevice.GetLinkNodes()[0].LinkAssignedTo, LinkAssignedTo))
                {
                    dmxOutputDevice.BelridorParent.Delete();
                }
            }
        }

        /// <summary>
        /// True only when the grandparent is an Enclosure whose enclosure type is LV16.
        /// </summary>
        /// <summary>
        /// Loads the link this node owns can take; a node that does not own its link offers none.
        /// </summary>
        public int GetNumberOfAssignableLinks()
        {
            return this.LinkNodeInfo != null && this.LinkNodeInfo.IsLinkOwner && this.LinkAssignedTo != null ? (int)this.LinkAssignedTo.MaximumNumberOfLoads : 0;
        }

        public bool IsAssignedToLV16()
        {
            bool isAssignedToLV16 = false;
            Enclosure enclosure = BelridorParent.BelridorParent as Enclosure;
            if (enclosure != null && enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.LV16)
            {
                isAssignedToLV16 = true;
            }
            return isAssignedToLV16;
        }

        /// <summary>
        /// Acts only for a Processor parent and only when the old or new type is the one tested
        /// here; support is switched on exactly when the new type is that type.
        /// </summary>
        private void UpdateProceesorForVingCardLinkType(LinkType oldLinkType, LinkType newLinkType)
        {
            Processor processor = BelridorParent as Processor;
            if (processor != null)
            {
                if (oldLinkType == LinkType.VingCard || newLinkType == LinkType.VingCard)
                {
                    processor.SupportVingCardProgramming(newLinkType == LinkType.VingCard);
                }
            }
        }

        /// <summary>
        /// Only nodes on an external link may be deleted from outside.
        /// </summary>
        public override bool CanBeDeletedExternally()
        {
            return LinkType == LinkType.ExternalLink;
        }

        /// <summary>
        /// True when any link type allowed by the model equals the given one.
        /// </summary>
        public bool IsCompatibleWithLinkType(LinkType linkType)
        {
            foreach (LinkInfo linkInfo in LinkNodeInfo.LinkInfoList)
            {
                if (linkInfo.LinkType == linkType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs both model compatibility and a conversion offered by the current link, so it
        /// requires an assigned link.
        /// </summary>
        internal bool CanChangeLinkType(LinkType linkType)
        {
            return IsCompatibleWithLinkType(linkType) && LinkAssignedTo.GetConvertableLinkTypes().Any(l => l.Equals(linkType));
        }

        /// <summary>
        /// Stores the address directly without running business rules, lets the link record this
        /// node, and raises a change only for AddressOnLink.
        /// </summary>
        internal void AssignToLinkInternal(uint? addressOnLink, Link link)
        {
            this.addressOnLink = addressOnLink;
            link.AssignItemInternal(this);
            RaisePropertyChangeAndMarkDirty("AddressOnLink");
        }

        /// <summary>
        /// The sort order is set before the assignment, so the link records the node with its new
        /// order.
        /// </summary>
        internal void AssignToLinkInternal(uint? addressOnLink, Link link, int sortOrder)
        {
            SortOrder = sortOrder;
            AssignToLinkInternal(addressOnLink, link);
        }

        /// <summary>
        /// After the type becomes DMX on an owning Processor node, a DMX control station built from
        /// a fixed model info id is added to the processor's area, and each of its DMX interface
        /// nodes joins the new link.
        /// </summary>
        private void HandleDMXLink(LinkType linkType)
        {
            if (linkType == LinkType.DMX && LinkNodeInfo.IsLinkOwner)
            {
                Processor processor = BelridorParent as Processor;
                if (processor != null)
                {
                    Area area = processor.GetAncestorObject(ObjectType.Area) as Area;
                    var dmxModelInfo = ModelInfoController.GetController().GetModelInfo(3762u);
                    DMXControlStationDevice dmxDevice = area.AddNewDMXControlStation(dmxModelInfo).GetFirstControlStationDeviceOfType(ControlStationDeviceType.DMXInterface) as DMXControlStationDevice;
                    foreach (LinkNode linkNode in dmxDevice.GetLinkNodes())
                    {
                        LinkAssignedTo.AssignLinkNode(linkNode);
                    }
                }
            }
        }

        /// <summary>
        /// Searches the control stations in the processor's grandparent Area for a DMX interface
        /// whose first node is on this link, and deletes only the first such station.
        /// </summary>
        private void DeleteDMXDevice()
        {
            Processor processor = BelridorParent as Processor;
            if (processor != null)
            {
                Area area = processor.BelridorParent.BelridorParent as Area;
                if (area != null)
                {
                    foreach (ControlStation controlStation in area.GetControlStations())
                    {
                        DMXControlStationDevice dmxDevice = controlStation.GetFirstControlStationDeviceOfType(ControlStationDeviceType.DMXInterface) as DMXControlStationDevice;
                        if (dmxDevice != null && ReferenceEquals(dmxDevice.GetLinkNodes()[0].LinkAssignedTo, LinkAssignedTo))
                        {
                            controlStation.Delete();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After the type becomes DMXOutput on an owning Processor node, a new enclosure is added
        /// to the area, the nodes of its first device join the link, and the link refresh rate
        /// becomes Fast.
        /// </summary>
        private void HandleDMXOutputLink(LinkType linkType)
        {
            if (linkType == LinkType.DMXOutput && LinkNodeInfo.IsLinkOwner)
            {
                Processor processor = BelridorParent as Processor;
                if (processor != null)
                {
                    Area area = processor.GetAncestorObject(ObjectType.Area) as Area;
                    var dmxOutputModelInfo = ModelInfoController.GetController().GetModelInfo(EnclosureDevice.DMX_Output_ED_Model_Info_Id);
                    foreach (LinkNode linkNode in area.AddNewEnclosure(dmxOutputModelInfo).GetEnclosureDevices().FirstOrDefault().GetLinkNodes())
                    {
                        LinkAssignedTo.AssignLinkNode(linkNode);
                    }
                    LinkAssignedTo.RefreshRate = LinkRefreshRate.Fast;
                }
            }
        }

        /// <summary>
        /// Lists the assigned link, plus, for a control station device with a sensor, every sensor
        /// connection tied to that sensor that belongs to a different parent device.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo()
        {
            IList<IConnection> connections = new List<IConnection>();
            if (LinkAssignedTo != null)
            {
                connections.Add((IConnection)LinkAssignedTo);
            }
            ControlStationDevice controlStationDevice = BelridorParent as ControlStationDevice;
            if (controlStationDevice != null && controlStationDevice.Sensor != null)
            {
                ReadOnlyCollection<SensorSensorConnectionAssociation> associations = controlStationDevice.Sensor.GetSensorSensorConnectionAssociations();
                if (associations.Count != 0)
                {
                    foreach (SensorSensorConnectionAssociation association in associations)
                    {
                        if (association.AssociatedSensorConnection != null && !ReferenceEquals(BelridorParent, association.AssociatedSensorConnection.BelridorParent))
                        {
                            connections.Add((IConnection)association.AssociatedSensorConnection);
                        }
                    }
                }
            }
            return connections;
        }

        /// <summary>
        /// The connection type is ignored; the full list from ConnectedTo is returned.
        /// </summary>
        public IEnumerable<IConnection> ConnectedTo(ConnectionType connectionType)
        {
            return ConnectedTo();
        }

        /// <summary>
        /// An assigned node reports only its link's connection type; an unassigned one reports each
        /// connection type its model's link types map to, skipping nulls.
        /// </summary>
        public IEnumerable<ConnectionType> ConnectionTypes
        {
            get
            {
                if (LinkAssignedTo != null)
                {
                    return new List<ConnectionType> { LinkTypeExtensionMethods.GetLinkConnectionType(LinkAssignedTo.LinkInfo.LinkType) };
                }
                return LinkNodeInfo.LinkInfoList
                    .Select(ln => LinkTypeExtensionMethods.GetLinkConnectionType(ln.LinkType))
                    .Where(link => link != null)
                    .AsEnumerable();
            }
        }

        public IConnectableOwner ConnectableOwner
        {
            get { return BelridorParent as IConnectableOwner; }
        }

        /// <summary>
        /// Always false, so a node never allows more than one connection of any type.
        /// </summary>
        public bool CanAllowMultipleConnections(ConnectionType connectionType)
        {
            return false;
        }

        public bool CanConnectOnCanvas
        {
            get { return true; }
        }

        /// <summary>
        /// Returns the default drawing object of the parent device's own parent; null when the
        /// parent is not a DomainDeviceBase.
        /// </summary>
        public virtual GraphicalDomainObjectBase GetAssignedGraphicalObject()
        {
            DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
            GraphicalDomainObjectBase graphicalObject = null;
            if (parentDevice != null)
            {
                graphicalObject = ((ProjectDomainObjectBase)parentDevice.BelridorParent).DefaultAssignedGraphicalObject;
            }
            return graphicalObject;
        }

        /// <summary>
        /// Codes are chosen in order: a random transmitter class on a control station device gives
        /// 3, a battery-powered shade device 6, a model with one-way transmitter info 2, a link
        /// master 1, and anything else 0.
        /// </summary>
        internal byte GetLinkNodeType()
        {
            byte linkNodeType = 0;
            if (BelridorParent is ControlStationDevice && DeviceClassTypeExtensionMethods.IsRandomTransmitter(((ControlStationDevice)BelridorParent).DeviceClassType))
            {
                linkNodeType = 3;
            }
            else
            {
                DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
                if (parentDevice != null && DeviceClassUtility.IsBatteryPoweredShade(parentDevice.DeviceClassType))
                {
                    linkNodeType = 6;
                }
                else if (((ModelInfoComponentObjectBase)LinkNodeInfo).ModelInfo.OneWayTransmitterInfo != null)
                {
                    linkNodeType = 2;
                }
                else if (IsLinlorneRen)
                {
                    linkNodeType = 1;
                }
            }
            return linkNodeType;
        }

        /// <summary>
        /// Treats the stored address as one-based: address 5 is sent as 4, and 0 as the not-set
        /// marker 254. With no address, owners send 0 on RF links and 255 on others, and non-owners
        /// send 254.
        /// </summary>
        internal virtual byte GetAddressOnLinkForProcessor()
        {
            byte address = LinkNodeAddressNotSet;
            if (AddressOnLink.HasValue)
            {
                if (AddressOnLink.Value == 0u)
                {
                    address = LinkNodeAddressNotSet;
                }
                else
                {
                    address = (byte)(AddressOnLink.Value - 1u);
                }
            }
            else if (linkNodeInfo.IsLinkOwner)
            {
                if (LinkTypeExtensionMethods.IsRFLink(LinkType))
                {
                    address = 0;
                }
                else
                {
                    address = 255;
                }
            }
            return address;
        }

        /// <summary>
        /// QSLinkPlus is sent as QSLink; then any processor QS link type, including the converted
        /// one, becomes MyRoomQSLink when that transfer flag is on.
        /// </summary>
        internal ProcessorLinkType GetLinkTypeForProcessor()
        {
            LinkType linkType = LinkType;
            ProcessorLinkType processorLinkType = LinkTypeExtensionMethods.GetProcessorLinkType(linkType);
            if (LinkType == LinkType.QSLinkPlus)
            {
                processorLinkType = ProcessorLinkType.QSLink;
                linkType = LinkType.QSLink;
            }
            if (LinkTypeExtensionMethods.IsProcessorQSLinkType(linkType) && DomainUtilityFunctions.IsMyRoomTransferEnabled)
            {
                processorLinkType = ProcessorLinkType.MyRoomQSLink;
            }
            return processorLinkType;
        }

        /// <summary>
        /// Deleted nodes write only Id and Xid. Otherwise an unassigned link is written as id 0,
        /// and nodes that are not PegasusLinkNode write that subtype's fields as null.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", Id);
            writer.Write("Xid", Xid);
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());
                // Refreshes the template ids from the parent before they are written, so the
                // stored values match the current parent.
                SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)ObjectType);
                writer.Write("ParentId", BelridorParent.Id);
                writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", DatabaseRevision);
                writer.Write("SortOrder", new int?(SortOrder));
                writer.Write("LinkType", (byte)LinkType);
                writer.Write("LinkType_Processor", (byte)GetLinkTypeForProcessor());
                writer.Write("LinkNodeNumber", (byte)LinkNodeInfo.LinkNodeInfoNumber);
                writer.Write("ModelInfoID", ((ModelInfoObjectBase)((ModelInfoComponentObjectBase)LinkNodeInfo).ModelInfo).Id);
                if (LinkAssignedTo != null)
                {
                    writer.Write("LinkAssignedToID", LinkAssignedTo.Id);
                }
                else
                {
                    writer.Write("LinkAssignedToID", new uint?(0u));
                }
                writer.Write("AddressOnLink", GetAddressOnLinkForDatabase());
                writer.Write("AddressOnLinkForProcessor", GetAddressOnLinkForProcessor());
                writer.Write("IsLinlorneRen", IsLinlorneRen);
                writer.Write("LinkNodeType", GetLinkNodeType());
                writer.Write("Name", Name);
                writer.Write("IsLinkOwner", LinkNodeInfo.IsLinkOwner);
                writer.Write("IsBallastAddressed", IsBallastAddressed);
                writer.Write(ObjectActivationStatePropertyName, (byte)ObjectActivationState);
                if (ObjectType != ObjectType.PegasusLinkNode)
                {
                    PegasusLinkNode.WriteNullProperties(writer);
                }
                writer.Write("QSInterfaceBaudRate", new int?((int)QSInterfaceBaudRate));
            }
        }

        /// <summary>
        /// Keeps the raw address; with none, owners write 255 and others 254, the same markers
        /// InitializeFromDatabase turns back into null.
        /// </summary>
        protected virtual byte? GetAddressOnLinkForDatabase()
        {
            if (AddressOnLink.HasValue)
            {
                return (byte)AddressOnLink.Value;
            }
            if (linkNodeInfo.IsLinkOwner)
            {
                return (byte)255;
            }
            return (byte)254;
        }

        /// <summary>
        /// Returns the drawing objects of the parent device's own parent; an empty list when the
        /// parent is not a DomainDeviceBase.
        /// </summary>
        public virtual IEnumerable<GraphicalDomainObjectBase> GetAssignedGraphicalObjects()
        {
            DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
            IEnumerable<GraphicalDomainObjectBase> graphicalObjects = new List<GraphicalDomainObjectBase>();
            if (parentDevice != null)
            {
                graphicalObjects = ((ProjectDomainObjectBase)parentDevice.BelridorParent).AssignedGraphicalObjectReadOnlyCollection;
            }
            return graphicalObjects;
        }

        /// <summary>
        /// Picks the fetch function for the lazy parent from the stored parent type; the five
        /// control-station-like types all load through ControlStationDevice.Fetch. Any other type
        /// throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.ControlStationDevice:
                case ObjectType.KeypadLinkDevice:
                case ObjectType.RFLinkNodeDevice:
                case ObjectType.DMXControlStationDevice:
                case ObjectType.ScentAirDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    return;
                case ObjectType.EnclosureDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    return;
                case ObjectType.Processor:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Processor.FetchProcessor));
                    return;
                case ObjectType.ThirdPartyDevice:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ThirdPartyDevice.FetchThirdPartyDevice));
                    return;
                case ObjectType.SmartLamp:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SmartLamp.Fetch));
                    return;
                case ObjectType.LinearSmartLamp:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, LinearSmartLamp.Fetch));
                    return;
                case ObjectType.Sensor:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Sensor.Fetch));
                    return;
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParentObjectType, new object[] { parentID, ObjectType });
            }
        }

        /// <summary>
        /// Walks every row of every result set; each row becomes a node unless cached or pending
        /// deletion, and the runtime object is built up front when the cache asks for it.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentCannotBeNull, new object[] { "reader" });
            }
            do
            {
                while (reader.Read())
                {
                    LinkNode linkNode = CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (linkNode != null && Cache.GetCache().LoadRuntimeDomainObjects)
                    {
                        _ = linkNode.RuntimeDomainObject;
                    }
                }
            }
            while (reader.NextResult());
        }

        private Link GetAssignedLink()
        {
            return LazyLoadedLinkAssignedTo;
        }

        /// <summary>
        /// Runs on every link change, with newLink null on unassignment, and expects a
        /// DomainDeviceBase parent. Only a real change stores the link and updates power, ELCD,
        /// ballast, sensor and controller state, and external links stop right after storing. The
        /// link events, color association, licenses and cross-floor notes run even when the link is
        /// the same.
        /// </summary>
        protected virtual void SetAssignedLink(Link newLink)
        {
            DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
            // Receives the incoming link before it is stored.
            TLinkNode.LoadTLinkNodeForDeviceByLinkAssignedTo(BelridorParent, newLink);
            // Captured before the store below, since the later steps need the link being left.
            Link oldLink = LazyLoadedLinkAssignedTo;
            List<GraphicalDomainObjectBase> affectedGraphicalObjects = new List<GraphicalDomainObjectBase>();

            if (!ReferenceEquals(LazyLoadedLinkAssignedTo, newLink))
            {
                LazyLoadedLinkAssignedTo = newLink;
                if (LinkType == LinkType.ExternalLink)
                {
                    return;
                }
                // Leaving a link first drops its power assignments, and only a full unassignment
                // resets switch leg output numbers. Arriving from no link refreshes addresses and
                // auto-assigns power; moving between two links takes only this old-link branch.
                if (oldLink != null)
                {
                    affectedGraphicalObjects.AddRange(oldLink.GetAffectedSiblingGraphicalObjects(parentDevice));
                    AutoUnassignDevicesForLinkNode(oldLink);
                    if (newLink == null)
                    {
                        ResetOutputNumberOnLinkOnUnassignment();
                    }
                    RefreshELCD(oldLink);
                }
                else
                {
                    parentDevice.RefreshDevicePropertyAddressesOnAssignedLink();
                    AutoAssignDevicesForLinkNode(newLink);
                }
                EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
                if (enclosureDevice != null)
                {
                    enclosureDevice.RecalculatePowerSupplyForLUTELISensor();
                }
                ActivateBallastOnHerculesController(newLink);
                AssignUnAssignThermostatSensorForPalladiomFanCoilUnit();
                AssignUnassignThermostatInbuiltSensorForResidentialHVAC();
                AdjustTypeOfSwitchLegControllers();
                RaisePropertyChangeAndMarkDirty("LinkAssignedTo");
            }

            // The new link is told about the device and the added node. A third-party device
            // joining a link owned by a control station device sets the owner's manufacturer flag
            // from the device's manufacturer type.
            if (newLink != null)
            {
                newLink.OnAddingNewDeviceOnLink(parentDevice);
                newLink.OnAssignedLinkNodesListChanged(this, BelridorListChangedType.ItemAdded);
                RefreshELCD(newLink);
                AssignAreaOnPlusLink(newLink);
                LinkNode ownerLinkNode = newLink.GetOwnerLinkNode();
                if (ownerLinkNode != null && ownerLinkNode.BelridorParent.ObjectType == ObjectType.ControlStationDevice && BelridorParent.ObjectType == ObjectType.ThirdPartyDevice)
                {
                    ControlStationDevice ownerDevice = ownerLinkNode.BelridorParent as ControlStationDevice;
                    ThirdPartyDevice thirdPartyDevice = (ThirdPartyDevice)BelridorParent;
                    ownerDevice.HasSchneiderHVAC = thirdPartyDevice.ManufacturerType == ThirdPartyHVACControllerManufacturerType.Schneider;
                }
            }
            else
            {
                // On unassignment, the owner control station's flag is cleared only when no other
                // node on the old link belongs to a third-party device flagged
                // IsPalladiomThermostat.
                LinkNode ownerLinkNode = oldLink.GetOwnerLinkNode();
                if (ownerLinkNode != null && ownerLinkNode.BelridorParent.ObjectType == ObjectType.ControlStationDevice)
                {
                    ControlStationDevice ownerDevice = ownerLinkNode.BelridorParent as ControlStationDevice;
                    if (!oldLink.ObservableAssignedLinkNodes.Any(linkNode => !ReferenceEquals(linkNode, this)
                        && linkNode.BelridorParent.ObjectType == ObjectType.ThirdPartyDevice
                        && ((ThirdPartyDevice)linkNode.BelridorParent).IsPalladiomThermostat))
                    {
                        ownerDevice.HasSchneiderHVAC = false;
                    }
                }
                oldLink.OnRemovingDeviceFromLink(parentDevice);
                oldLink.OnAssignedLinkNodesListChanged(this, BelridorListChangedType.ItemDeleted);
            }

            // For types with color association, both owners' drawings are marked affected. The
            // colored object defaults to the parent's parent; for non-owning ballast nodes it
            // becomes the first assigned switch leg, then the first assigned emitter if there is
            // one, adding their fixture drawings.
            if (LinkTypeExtensionMethods.SupportsGraphicalLinkColorAssociation(LinkType))
            {
                if (newLink != null)
                {
                    GraphicalDomainObjectBase newOwnerGraphicalObject = newLink.ConnectionOwner.GetAssignedGraphicalObject();
                    if (newOwnerGraphicalObject != null)
                    {
                        affectedGraphicalObjects.Add(newOwnerGraphicalObject);
                    }
                }
                if (oldLink != null)
                {
                    GraphicalDomainObjectBase oldOwnerGraphicalObject = ((IConnectionOwner)oldLink.GetOwnerLinkNode().BelridorParent).GetAssignedGraphicalObject();
                    if (oldOwnerGraphicalObject != null)
                    {
                        affectedGraphicalObjects.Add(oldOwnerGraphicalObject);
                    }
                }
                // The new link is updated, or the old one when the node was unassigned.
                Link linkToUpdate = newLink == null ? oldLink : newLink;
                ProjectDomainObjectBase colorAssociationObject = (ProjectDomainObjectBase)parentDevice.BelridorParent;
                if (!LinkNodeInfo.IsLinkOwner)
                {
                    if (LinkTypeExtensionMethods.IsLinkTypeBallast(LinkType))
                    {
                        if (parentDevice.ChildSwitchLegControllers.Any(swlc => swlc.AssignedSwitchLeg != null))
                        {
                            SwitchLeg switchLeg = parentDevice.ChildSwitchLegControllers.First(swlc => swlc.AssignedSwitchLeg != null).AssignedSwitchLeg;
                            colorAssociationObject = switchLeg;
                            if (!switchLeg.IsDeleted)
                            {
                                GraphicalDomainObjectBase fixtureGraphicalObject = switchLeg.GetFixtureAssignments()[0].GetAssignedGraphicalObject();
                                if (fixtureGraphicalObject != null)
                                {
                                    affectedGraphicalObjects.Add(fixtureGraphicalObject);
                                }
                            }
                        }
                        EnclosureDevice enclosureDevice = parentDevice as EnclosureDevice;
                        if (enclosureDevice != null && enclosureDevice.GetEmitterControllers().Any(emitterController => emitterController.AssignedEmitter != null))
                        {
                            Emitter emitter = enclosureDevice.GetEmitterControllers().First(emitterController => emitterController.AssignedEmitter != null).AssignedEmitter;
                            colorAssociationObject = emitter;
                            if (!emitter.IsDeleted)
                            {
                                GraphicalDomainObjectBase fixtureGraphicalObject = emitter.GetFixtureAssignments()[0].GetAssignedGraphicalObject();
                                if (fixtureGraphicalObject != null)
                                {
                                    affectedGraphicalObjects.Add(fixtureGraphicalObject);
                                }
                            }
                        }
                    }
                    else if (!colorAssociationObject.IsDeleted && colorAssociationObject.DefaultAssignedGraphicalObject != null)
                    {
                        affectedGraphicalObjects.Add(colorAssociationObject.DefaultAssignedGraphicalObject);
                    }
                }
                // The old link then refreshes its connected connectables, since it has just lost
                // this node.
                linkToUpdate.UpdateGraphicalLinkColorAssociation(colorAssociationObject, true);
                if (oldLink != null)
                {
                    oldLink.UpdateConnectedConnectables();
                }
            }
            else if (newLink != null)
            {
                affectedGraphicalObjects.AddRange(newLink.GetAffectedSiblingGraphicalObjects(parentDevice));
            }

            // Licenses are re-evaluated for the first shade load type and the first lighting load
            // type found among the parent's switch legs.
            ReadOnlyCollection<SwitchLeg> assignedSwitchLegs = parentDevice.GetAssignedSwitchLegs();
            if (assignedSwitchLegs.Count > 0)
            {
                SwitchLeg shadeSwitchLeg = assignedSwitchLegs.FirstOrDefault(swl => LoadTypeExtensionMethods.IsShadeLoadType(swl.LoadType));
                if (shadeSwitchLeg != null)
                {
                    QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(shadeSwitchLeg.LoadType);
                }
                SwitchLeg lightingSwitchLeg = assignedSwitchLegs.FirstOrDefault(swl => LoadTypePropertiesTypeExtension.IsLighting(LoadTypeExtensionMethods.RequiredLoadTypePropertiesType(swl.LoadType)));
                if (lightingSwitchLeg != null)
                {
                    QuantumLicenseManager.Instance.ReEvaluateLicenseForLoadType(lightingSwitchLeg.LoadType);
                }
            }
            parentDevice.UpdateGraphicalPowerInformations(null, false);
            // Wireless old links also refresh their connectables, whatever the current link type.
            if (oldLink != null && LinkTypeExtensionMethods.IsWirelessLinkConnection(oldLink.LinkInfo.LinkType))
            {
                oldLink.UpdateConnectedConnectables();
            }
            // All drawing objects collected above get their cross-floor reference notes refreshed
            // in one call.
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedGraphicalObjects);
        }

        /// <summary>
        /// Marks the node ballast-addressed when it joins, as a non-owner, a ballast link whose
        /// owner device model passes IsHerculesController. Leaving a link never clears the flag
        /// here.
        /// </summary>
        private void ActivateBallastOnHerculesController(Link newLink)
        {
            if (newLink != null
                && LinkTypeExtensionMethods.IsLinkTypeBallast(LinkType)
                && Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsHerculesController(((DomainDeviceBase)newLink.GetOwnerLinkNode().BelridorParent).ModelInfo)
                && !LinkNodeInfo.IsLinkOwner)
            {
                IsBallastAddressed = true;
            }
        }

        /// <summary>
        /// Receives the old link on a move and the new link on assignment. ELCD modules on power
        /// panel links refresh every leg on the link, and emergency devices refresh their own legs.
        /// When the link given is no longer this node's link and is a ballast link, its first eco
        /// emergency leg redraws its ELCD note.
        /// </summary>
        private void RefreshELCD(Link link)
        {
            EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
            if (enclosureDevice != null)
            {
                if (link.LinkInfo.IsPowerPanelLink && enclosureDevice.EnclosureDeviceType == EnclosureDeviceType.PowerPanelELCDModule)
                {
                    foreach (SwitchLeg swl in link.GetAssignedSwitchLegsOnLink(false))
                    {
                        swl.UpdateELCDInfo(false);
                    }
                }
                else if (Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsEmergencyPowPakDevice(enclosureDevice.ModelInfo))
                {
                    foreach (SwitchLeg swl in enclosureDevice.GetAssignedSwitchLegs())
                    {
                        swl.UpdateELCDInfo(false);
                    }
                }
            }
            if (!ReferenceEquals(LinkAssignedTo, link) && LinkTypeExtensionMethods.IsLinkTypeBallast(link.LinkInfo.LinkType))
            {
                SwitchLeg emergencySwitchLeg = link.GetAssignedSwitchLegsOnLink(true).FirstOrDefault(s =>
                    LoadTypeExtensionMethods.IsEcoSystem(s.LoadType) && EmergencyModeTypeExtensionMethods.IsEmergencyModeType(s.EmergencyModeType));
                if (emergencySwitchLeg != null)
                {
                    emergencySwitchLeg.UpdateDefaultGraphicalObjectELCD(null, false, false);
                }
            }
        }

        /// <summary>
        /// For fan coil unit controllers of this model check, re-links both the temperature and the
        /// humidity association after a link change.
        /// </summary>
        private void AssignUnAssignThermostatSensorForPalladiomFanCoilUnit()
        {
            ThirdPartyDevice thirdPartyDevice = BelridorParent as ThirdPartyDevice;
            if (thirdPartyDevice != null && ModelInfoExtensionMethods.IsPalladiomFanCoilUnitController(thirdPartyDevice.ModelInfo))
            {
                AssignUnassignThermostatSensorBySensorTypes(SensorTypes.Temperature);
                AssignUnassignThermostatSensorBySensorTypes(SensorTypes.Humidity);
            }
        }

        /// <summary>
        /// Unassigns the current sensor from the association of the given type, then, when the link
        /// owner is a thermostat control station device, assigns its sensor of that type. With no
        /// link, the association is left empty.
        /// </summary>
        private void AssignUnassignThermostatSensorBySensorTypes(SensorTypes sensorTypes)
        {
            EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
            if (enclosureDevice != null)
            {
                DeviceSensorAssociation association = enclosureDevice.GetDeviceSensorAssociations().FirstOrDefault(a => a.DeviceSensorAssociationInfo.SensorTypes == sensorTypes);
                if (association != null)
                {
                    association.AssociatedSensor?.UnassignDeviceSensorAssociation(association);
                    ControlStationDevice thermostat = LinkAssignedTo?.GetOwnerLinkNode()?.BelridorParent as ControlStationDevice;
                    if (thermostat != null && thermostat.IsPalladiomThermostat)
                    {
                        thermostat.ObservableSensors.FirstOrDefault(sensor => sensor.SensorTypes == sensorTypes)?.AssignDeviceSensorAssociation(association);
                    }
                }
            }
        }

        /// <summary>
        /// Residential HVAC devices get the owner thermostat's temperature sensor for averaging
        /// while assigned and lose their temperature association once unassigned. Rule failures are
        /// collected in the clipboard context instead of being thrown.
        /// </summary>
        private void AssignUnassignThermostatInbuiltSensorForResidentialHVAC()
        {
            ThirdPartyDevice thirdPartyDevice = BelridorParent as ThirdPartyDevice;
            if (thirdPartyDevice != null && thirdPartyDevice.IsResidentialHVAC)
            {
                if (LinkAssignedTo != null)
                {
                    ControlStationDevice thermostat = LinkAssignedTo.GetOwnerLinkNode().BelridorParent as ControlStationDevice;
                    if (thermostat != null && thermostat.IsHWQSPalladiomThermostat)
                    {
                        Sensor temperatureSensor = thermostat.ObservableSensors.FirstOrDefault(sensor => sensor.SensorTypes == SensorTypes.Temperature);
                        if (temperatureSensor != null)
                        {
                            try
                            {
                                temperatureSensor.AssignToHVACControllerForAveraging(thirdPartyDevice);
                            }
                            catch (PreValidationException ex)
                            {
                                ClipboardContext.Instance.HandledPreValidationExceptions.Add(ex);
                            }
                        }
                    }
                }
                else
                {
                    DeviceSensorAssociation association = thirdPartyDevice.ObservableDeviceSensorAssociationCollection.FirstOrDefault(dsa =>
                        dsa.AssociatedSensor != null && dsa.AssociatedSensor.SensorTypes == SensorTypes.Temperature);
                    if (association != null)
                    {
                        try
                        {
                            association.AssociatedSensor.UnassignDeviceSensorAssociation(association);
                        }
                        catch (PreValidationException ex)
                        {
                            ClipboardContext.Instance.HandledPreValidationExceptions.Add(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enclosure types missing from the mapping only log and keep the current rate. Otherwise
        /// the rate comes from the entry matching the enclosure type and its power panel solution's
        /// panel type, with None used when there is no solution.
        /// </summary>
        private void UpdateBaudRateWhenPanelTypeIsChanged(Enclosure enclosure)
        {
            EnclosureType enclosureType = enclosure.ModelInfo.EnclosureInfo.EnclosureType;
            if (ModelInfoController.GetController().EnclosureTypePanelTypeDefaultBaudRateMappings.Any(m => m.EnclosureType == enclosureType))
            {
                PanelType panelType = enclosure.PowerPanelModelSolution?.PanelType ?? PanelType.None;
                int? baudRate = ModelInfoController.GetController().EnclosureTypePanelTypeDefaultBaudRateMappings
                    .FirstOrDefault(x => x.EnclosureType == enclosureType && x.PanelType == panelType)?.QsInterfaceBaudRate;
                qsInterfaceBaudRate = (QSInterfaceBaudRate)baudRate.Value;
                return;
            }
            Log.LogInformation("Enclosure type {EnclosureType} is not present in PanelTypeToDefaultBaudRate mapping", enclosureType);
        }

        /// <summary>
        /// Applies to live third-party devices that are neither residential HVAC nor fan coil
        /// controllers. Under a thermostat owner their switch leg controllers become HVAC
        /// controllers; once unassigned, HVAC controllers revert to plain ones and the zone
        /// configuration resets to Default.
        /// </summary>
        private void AdjustTypeOfSwitchLegControllers()
        {
            if (!IsDeleted && BelridorParent is ThirdPartyDevice)
            {
                ThirdPartyDevice thirdPartyDevice = BelridorParent as ThirdPartyDevice;
                if (!thirdPartyDevice.IsResidentialHVAC && !ModelInfoExtensionMethods.IsFanCoilUnitController(thirdPartyDevice.ModelInfo))
                {
                    if (LinkAssignedTo != null)
                    {
                        ControlStationDevice thermostat = LinkAssignedTo.GetOwnerLinkNode().BelridorParent as ControlStationDevice;
                        if (thermostat != null && thermostat.IsPalladiomThermostat)
                        {
                            thirdPartyDevice.ChangeObjectTypeOfSwitchLegControllers(ObjectType.HVACSwitchLegController);
                            return;
                        }
                    }
                    else if (thirdPartyDevice.ChildSwitchLegControllers.Count > 0 && thirdPartyDevice.ChildSwitchLegControllers[0].ObjectType == ObjectType.HVACSwitchLegController)
                    {
                        thirdPartyDevice.ChangeObjectTypeOfSwitchLegControllers(ObjectType.SwitchLegController);
                        thirdPartyDevice.ThirdPartyHVACProperties.ZoneConfigurationType = ZoneConfigurationTypes.Unknown;
                    }
                }
            }
        }

        /// <summary>
        /// An owning node assigns its area to a link that has area restrictions but no area yet.
        /// </summary>
        private void AssignAreaOnPlusLink(Link link)
        {
            if (link.AreaRestrictions > 0 && link.AssociatedArea == null && LinkNodeInfo.IsLinkOwner)
            {
                ((Area)GetAncestorObject(ObjectType.Area)).AssignLink(link);
            }
        }

        /// <summary>
        /// Resets output numbers on the assigned legs of every sibling device in the same control
        /// station or enclosure, not only on the parent device.
        /// </summary>
        private void ResetOutputNumberOnLinkOnUnassignment()
        {
            DomainObjectBase parent = BelridorParent;
            if (parent != null)
            {
                ObjectType parentType = parent.ObjectType;
                if (parentType == ObjectType.ControlStationDevice)
                {
                    ControlStation controlStation = parent.BelridorParent as ControlStation;
                    if (controlStation != null)
                    {
                        foreach (ControlStationDevice controlStationDevice in controlStation.GetControlStationDevices())
                        {
                            ResetOutputNumberOnLinkInSwitchleg(controlStationDevice.GetSwitchLegControllers());
                        }
                    }
                }
                else if (parentType == ObjectType.EnclosureDevice)
                {
                    Enclosure enclosure = parent.BelridorParent as Enclosure;
                    if (enclosure != null)
                    {
                        foreach (EnclosureDevice enclosureDevice in enclosure.GetEnclosureDevices())
                        {
                            ResetOutputNumberOnLinkInSwitchleg(enclosureDevice.GetSwitchLegControllers());
                        }
                    }
                }
            }
        }

        private void ResetOutputNumberOnLinkInSwitchleg(ReadOnlyCollection<SwitchLegController> switchLegControllerList)
        {
            foreach (SwitchLegController switchLegController in switchLegControllerList)
            {
                if (switchLegController.AssignedSwitchLeg != null)
                {
                    switchLegController.AssignedSwitchLeg.ResetOutputNumberOnLink();
                }
            }
        }

        /// <summary>
        /// Loader callback: stores the link without any of SetAssignedLink's side effects.
        /// </summary>
        private void LoadAssociatedLink(Link newLink)
        {
            LazyLoadedLinkAssignedTo = newLink;
        }

        /// <summary>
        /// The unassign callback is bound to whichever link is assigned at call time, or to the
        /// framework's null delegate when there is none, so it must be set again after the link
        /// changes.
        /// </summary>
        public void SetAssociationCallback(AssociationCallbackMethods<LinkNode, Link> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(
                new AssociationBase<LinkNode, Link>.GetAssignedObjectMethod(GetAssignedLink),
                new AssociationBase<LinkNode, Link>.SetAssignedObjectMethod(SetAssignedLink),
                LazyLoadedLinkAssignedTo != null ? new AssociationBase<LinkNode, Link>.UnassignObjectMethod(LazyLoadedLinkAssignedTo.UnassignLinkNode) : callbackMethods.NullUnassignDelegate,
                new AssociationBase<LinkNode, Link>.LoadAssignedObjectMethod(LoadAssociatedLink));
        }

        /// <summary>
        /// Called only when the node arrives from no link; the parent becomes the link's power
        /// supply device when CanSupplyPowerToDevices holds.
        /// </summary>
        private void AutoAssignDevicesForLinkNode(Link link)
        {
            DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
            if (CanSupplyPowerToDevices)
            {
                link.AssignPowerSupplyDevice(parentDevice);
            }
        }

        /// <summary>
        /// True when the link type supports power assignment and the parent device has power supply
        /// info, except for a model passing the GCU check on a GCUPowerLink whose node has no
        /// associated output number.
        /// </summary>
        public bool CanSupplyPowerToDevices
        {
            get
            {
                if (LinkTypeExtensionMethods.SupportsPowerAssignment(LinkType))
                {
                    DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
                    if (parentDevice != null && parentDevice.ModelInfo.PowerSupplyInfo != null)
                    {
                        if (!Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoExtensionMethods.IsMyRoomGCU(parentDevice.ModelInfo)
                            || LinkType != LinkType.GCUPowerLink
                            || LinkNodeInfo.AssociatedPowerSupplyOutputNumber > 0u)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Reverses power ties to the old link: the parent leaves the link's power supply
        /// association, and its drawing output unless it is a shade enclosure device or the output
        /// is a device-specific plugin. A power supply device still on a live link then releases
        /// drawn devices that talk over it: shades leave the link, others leave the output.
        /// </summary>
        private void AutoUnassignDevicesForLinkNode(Link link)
        {
            DomainDeviceBase parentDevice = BelridorParent as DomainDeviceBase;
            if (LinkTypeExtensionMethods.SupportsPowerAssignment(link.LinkInfo.LinkType))
            {
                if (parentDevice.ModelInfo.PowerSupplyInfo != null)
                {
                    foreach (PowerSupplyLinkAssociation association in parentDevice.ObservablePowerSupplyLinkAssociations)
                    {
                        if (ReferenceEquals(association.LinkAssignedTo, link))
                        {
                            link.UnassignPowerSupplyDevice(parentDevice);
                            break;
                        }
                    }
                }
                if (parentDevice.PowerSupplyOutputAssignedTo != null && !parentDevice.IsShadeEnclosureDevice() && !parentDevice.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput)
                {
                    parentDevice.PowerSupplyOutputAssignedTo.UnassignPowerDrawnDevice(parentDevice);
                }
            }
            if (parentDevice.ModelInfo.EnclosureDeviceInfo != null)
            {
                if (!link.IsDeleted && parentDevice.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.PowerSupply)
                {
                    foreach (PowerSupplyOutput output in parentDevice.ObservablePowerSupplyOutputs)
                    {
                        var powerDrawnDevices = output.ObservableAssignedPowerDrawnDevices;
                        // Walks from the end, which keeps the remaining indices valid when an
                        // entry is removed during the loop.
                        for (int index = powerDrawnDevices.Count; index > 0; index--)
                        {
                            DomainDeviceBase poweredDevice = powerDrawnDevices[index - 1];
                            if (poweredDevice != null && ReferenceEquals(poweredDevice.LinkToCommunicationsMasterDevice, link))
                            {
                                if (poweredDevice.DeviceFamilyType != DeviceFamily.Shade)
                                {
                                    output.UnassignPowerDrawnDevice(poweredDevice);
                                }
                                else
                                {
                                    link.UnassignLinkNode(poweredDevice.LinkNodeToCommunicationsMasterDevice);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Snapshot of address, link, parent serial number state and sort order, used later by
        /// UpdateLinkNodeData.
        /// </summary>
        internal virtual LinkNodeData GetLinkNodeData()
        {
            return new LinkNodeData(AddressOnLink, LinkAssignedTo, GetParentSerialNumberState(), SortOrder);
        }

        /// <summary>
        /// Unknown when the parent does not implement IActivatableObject.
        /// </summary>
        protected SerialNumberState GetParentSerialNumberState()
        {
            IActivatableObject activatableParent = BelridorParent as IActivatableObject;
            if (activatableParent != null)
            {
                return activatableParent.SerialNumberState;
            }
            return SerialNumberState.Unknown;
        }

        /// <summary>
        /// Does nothing when the parent does not implement IActivatableObject.
        /// </summary>
        protected void SetParentSerialNumberState(SerialNumberState serialNumberState)
        {
            IActivatableObject activatableParent = BelridorParent as IActivatableObject;
            if (activatableParent != null)
            {
                activatableParent.SerialNumberState = serialNumberState;
            }
        }

        /// <summary>
        /// Restores a snapshot: parent serial state first, sort order only on H48 links, then the
        /// node rejoins the saved link at the saved address.
        /// </summary>
        internal virtual void UpdateLinkNodeData(LinkNodeData linkNodeData)
        {
            SetParentSerialNumberState(linkNodeData.SerialNumberState);
            if (LinkType == LinkType.H48)
            {
                SortOrder = linkNodeData.SortOrder;
            }
            linkNodeData.LinkAssignedTo.AssignLinkNode(this, linkNodeData.AddressOnLink);
        }

        /// <summary>
        /// Carries only identity, address and ballast flag; the link itself is not included.
        /// </summary>
        public LinkNodeInstanceData GetInstanceData()
        {
            return new LinkNodeInstanceData
            {
                Id = Id,
                XId = Xid,
                ObjectType = ObjectType,
                Name = Name,
                AddressOnLink = AddressOnLink,
                IsBallastAddressed = IsBallastAddressed
            };
        }

        /// <summary>
        /// Xid is written directly, while address and ballast flag go through their setters, so
        /// rule checks and the parent serial number state update apply.
        /// </summary>
        public void SetInstanceData(LinkNodeInstanceData instanceData)
        {
            Xid = instanceData.XId;
            AddressOnLink = instanceData.AddressOnLink;
            IsBallastAddressed = instanceData.IsBallastAddressed;
        }

        /// <summary>
        /// Shared logger used by the baud-rate lookup when an enclosure type is missing from the
        /// mapping.
        /// </summary>
        private static ILogger<LinkNode> Log
        {
            get { return BelridorLogging<LinkNode>.Log; }
        }
    }
}
