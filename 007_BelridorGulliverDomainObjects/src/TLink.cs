/*
 * Keeps one ordered chain of TLinkNode children, either the main chain under a Link or a T-tap
 * branch under a TLinkNode, and loads it lazily from the project database. TLink objects come from
 * the shared cache or from a sel_TLink query in FetchInternal, and FetchTLink picks
 * PowerSupplyTLink or TLink from the row's ObjectType column. Adds and moves run through command
 * objects (AddNewTLinkNodeCommand, MoveToDaisyChainCommand, MoveToTTapCommand,
 * MergeLinkAsTTapCommand); after each move the cross-floor reference notes of the old and new
 * neighbours are refreshed. A second group of methods works out where a new device should be
 * inserted and which PowerSupplyOutput feeds it. That group is steered by the static
 * LinkAssignmentType and LinkAssignmentStartIndex, which every instance shares, so callers set
 * them before asking for an index or a power assignment. Many of these methods treat SortOrder as
 * a position in the child list, so they rely on the two staying in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A chain of TLinkNode children. SetParent allows only two kinds of parent: a Link for the
    /// main chain, or a TLinkNode for a branch. PowerSupplyTLink is a subtype, and FetchTLink
    /// creates one when the stored ObjectType says so.
    /// </summary>
    public class TLink : ProjectDomainObjectBase
    {
        #region member variables

        /// <summary>
        /// Stays null until ChildTLinkNodes is first read. From then on it holds the fetched list
        /// for the rest of the object's life.
        /// </summary>
        private TLinkNodeList childTLinkNodes;
        /// <summary>
        /// Static, so one assignment mode is shared by every TLink in the process. Every
        /// index-placement and power-assignment method below reads it.
        /// </summary>
        private static LinkAssignmentType linkAssignmentType;

        #endregion member variables

        #region constructors

        /// <summary>
        /// Used by FetchTLink, which calls InitializeFromDatabase right after to fill in everything
        /// except the type tag set here.
        /// </summary>
        protected TLink()
        {
            ObjectType = ObjectType.TLink;
        }

        /// <summary>
        /// Builds a new in-memory chain under the given parent with the TLink type tag; Create uses
        /// it.
        /// </summary>
        protected TLink(string name, ProjectDomainObjectBase belridorParent)
            : base(ObjectType.TLink, name, belridorParent)
        { }

        /// <summary>
        /// Lets a derived type pass its own ObjectType in place of TLink.
        /// </summary>
        protected TLink(ObjectType objectType, string name, ProjectDomainObjectBase belridorParent)
            : base(objectType, name, belridorParent)
        {
        }

        /// <summary>
        /// Registers the adding and moving rules for this class.
        /// </summary>
        static TLink()
        {
            // Rules checked when a graphical T-tap is added to a TLink. A static constructor runs
            // them once, before the type is first used, so they are in place before any such
            // command runs. The argument order differs by rule class (CannotTTapDevice takes the
            // target type first), so copy an existing call for the same rule when adding one.
            CannotTTapDevice.Create(typeof (TLink), typeof (AddNewGraphicalTTapLinkCommand), I18NStringKey.cannotTTapDeviceOnLink);
            IsAddressFreeOnLinkRule.Create(typeof (AddNewGraphicalTTapLinkCommand), typeof (TLink), I18NStringKey.isAddressFreeOnLink);
            SingleRoomLinkRestrictionsRule.Create(typeof (AddNewGraphicalTTapLinkCommand), typeof (TLink), I18NStringKey.singleRoomLinkRestrictionsRule);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof (AddNewGraphicalTTapLinkCommand), typeof (TLink), I18NStringKey.cannotTTapDeviceOnLink);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof (AddNewGraphicalTTapLinkCommand), typeof(TLink), I18NStringKey.cannotTTapDeviceOnLink);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(AddNewGraphicalTTapLinkCommand),typeof(TLink),I18NStringKey.deviceCannotBeTTappedInSingleRoom);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(AddNewGraphicalTTapLinkCommand), typeof(TLink), I18NStringKey.cannotTTapDeviceOnLink);

            // Rules for MergeLinkAsTTapCommand, which brings a whole link's assignments into this
            // chain as a T-tap. It carries the device-count, sensor, serial-number and
            // link-compatibility limits, which are not registered for the plain T-tap add above.
            CanMergeLinksIntoSingleLink.Create(typeof (MergeLinkAsTTapCommand), typeof (TLink), I18NStringKey.cannotTTapDeviceOnLink);
            CannotTTapDevice.Create(typeof (TLink), typeof (MergeLinkAsTTapCommand), I18NStringKey.cannotTTapDeviceOnLink);
            SingleRoomLinkRestrictionsRule.Create(typeof (MergeLinkAsTTapCommand), typeof (TLink), I18NStringKey.singleRoomLinkRestrictionsRule);
            IsAddressFreeOnLinkRule.Create(typeof (MergeLinkAsTTapCommand), typeof (TLink), I18NStringKey.isAddressFreeOnLink);
            LinkNodeIsCompatibleWithLinkRule.Create(typeof (MergeLinkAsTTapCommand), typeof (TLink), I18NStringKey.cannotMoveDeviceBetweenRestrictedLinkAndNormalLink);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), I18NStringKey.cannotMoveDeviceBetweenRestrictedLinkAndNormalLink);
            IsLinkNodeAssignmentRestrictedInSystem.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), I18NStringKey.deviceCannotBeTTappedInSingleRoom);
            // These limit rules take the message keys that Link registers them with.
            MaxDMXOnStandAloneQSLink.Create(typeof(TLink),typeof(MergeLinkAsTTapCommand), StringResourceKeys.DMX_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxNumOfNWKInterfaceOnStandAloneQS.Create(typeof(TLink),typeof(MergeLinkAsTTapCommand), StringResourceKeys.NWK_INTERFACE_REACHED_MAX_NUMBER_OF_STANDALONE_QS_LINK_ERROR);
            MaxPicoIRWallControlsOnLink.Create(typeof(TLink),typeof(MergeLinkAsTTapCommand), StringResourceKeys.MAX_PICO_DEVICES_CAN_BE_ASSIGNED_ON_LINK);
            MaxAssignedZoneCountOnLink.Create(typeof(TLink),typeof(MergeLinkAsTTapCommand));
            MaxDaylightSensorsOnLink.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), StringResourceKeys.ERRORMSG_DAYLIGHTSENSORS_LINKDAYLIGHTSENSORS_OVERREACH_ERROR);
            MaxOccVacSensorsCanBeAssignedOnLink.Create(typeof(TLink),typeof(MergeLinkAsTTapCommand), StringResourceKeys.ERRORMSG_OCCVACSENSORS_LINKOCCVACSENSORS_OVERREACH_ERROR);
            MaximunNumberOfDoorSensorsOnMyRoomPrimeLink.Create(typeof(MergeLinkAsTTapCommand),typeof(TLink), StringResourceKeys.ERRORMSG_MYROOM_PRIME_LINK_MAX_NUMBER_OF_DOOR_SENSORS_EXCEED_DURING_LINK_NODE_ASSIGN);
            SerialNumberUniqueForDevicesRule.Create(typeof(MergeLinkAsTTapCommand),typeof(TLink),I18NStringKey.AddDeviceWithExistingSerialNumberWarning);
            LinkCompatibilityForMovingAssignmentsRule.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), I18NStringKey.IncompatibleLinkCopyPasteMessage);
            CannotAssignSensorToIncompatibleLink.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), I18NStringKey.CannotAddIncompatibleProductOnLink);
            CannotAssignSensorWithMultipleAssociationsOnLink.Create(typeof(TLink), typeof(MergeLinkAsTTapCommand), I18NStringKey.CannotAssignSensorWithMultipleAssociationsOnEa);
            CannotAssignShadeGroupToIncompatibleLink.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), I18NStringKey.CannotCopyPasteShadeGroup);
            ValidateDeviceAssignmentOnPowerSupplyOutput.Create(typeof(MergeLinkAsTTapCommand), typeof(TLink), I18NStringKey.cannotTTapDeviceOnLink);
            MaxSensorLinkAssociationsOnLink.Create(typeof(MergeLinkAsTTapCommand),typeof(TLink), StringResourceKeys.ERRORMSG_AVL_OVERREACH_ERROR);
        }
        #endregion

        #region IDatabaseObject Members

        /// <summary>
        /// Every member of the class reaches the children through this getter. Any first access,
        /// even a count, can therefore start a database fetch for an object whose nodes are not
        /// loaded yet.
        /// </summary>
        private TLinkNodeList ChildTLinkNodes
        {
            get
            {
                if (this.childTLinkNodes == null)
                {
                    this.childTLinkNodes = new TLinkNodeList(this, "ChildTLinkNodeList");
                    this.childTLinkNodes.Fetch();
                }

                return this.childTLinkNodes;
            }
        }

        #endregion IDatabaseObject Members

        #region public properties

        /// <summary>
        /// Observable wrapper meant for binding; reading it also goes through the lazy load.
        /// </summary>
        public BelridorObservableReadOnlyCollection<TLinkNode> ObservableChildTLinkNodes
        {
            get { return this.ChildTLinkNodes.GetObservableContents(); }
        }

        /// <summary>
        /// Gives the TlinkNodes which are TLinkNode of a Processor or Devices
        /// They exclude the TLink of Shade
        /// </summary>
        public List<TLinkNode> ChildTLinkNodesWithoutShades
        {
            get
            {
                // A node is dropped only when ShouldShowShadeTLinkNode rejects it. That method
                // returns true for any node without a device, so junction nodes always stay. The
                // list is rebuilt with ToList on every read, so methods below that read it several
                // times get fresh copies that reflect the children at that moment.
                return (from tLinkNode in ChildTLinkNodes
                        where
                            ShouldShowShadeTLinkNode(tLinkNode) ||
                            (tLinkNode.GetAssociatedDevice() == null &&
                            tLinkNode.GetChildTLinks().Any(b => b.ChildTLinkNodes.Any(tL => ShouldShowShadeTLinkNode(tL))))

                        select tLinkNode).ToList();
            }
        }

        /// <summary>
        /// Returns false only for a shade-enclosure device that is not fed through a power-supply
        /// chain: either it has no assigned output, or its output reports no GetPowerSupplyTLink.
        /// Device-less nodes and all other devices return true.
        /// </summary>
        private bool ShouldShowShadeTLinkNode(TLinkNode tlinkNode)
        {
            var device = tlinkNode.GetAssociatedDevice();
            if (device != null && device.IsShadeEnclosureDevice())
            {
                if (device.PowerSupplyOutputAssignedTo == null || device.PowerSupplyOutputAssignedTo.GetPowerSupplyTLink() == null)
                {
                    // QSE -IO shade should always show if they are POWER SUPPLY connected
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Changing this on one call path changes how every TLink picks insertion indexes and
        /// assigns power, until someone sets it again.
        /// </summary>
        public static LinkAssignmentType LinkAssignmentType
        {
            get
            {
                return linkAssignmentType;
            }
            set
            {
                if (linkAssignmentType != value)
                {
                    linkAssignmentType = value;
                }
            }
        }
        /// <summary>
        /// Assigning the Index from where the TlinkNodes are to be arranged, used for manula assignment of ison power supply during copy Paste
        /// </summary>
        public static short LinkAssignmentStartIndex { get; set; }

        #endregion public properties

        #region public static methods

        /// <summary>
        /// Builds the object in memory only. Nothing is read from the database here; the children
        /// are fetched lazily the first time they are used.
        /// </summary>
        internal static TLink Create(string name, ProjectDomainObjectBase belridorParent)
        {
            TLink link = new TLink(name, belridorParent);
            return link;
        }

        /// <summary>
        /// The id column under which FetchInternal matches a row against the cache and the delete
        /// list.
        /// </summary>
        public static uint GetTLinkIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("TLinkId");
        }

        /// <summary>
        /// Used by bulk loading. The reader already sits on a row, so FetchInternal builds from
        /// that row instead of running its own query whenever the id is not cached.
        /// </summary>
        internal static TLink CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return TLink.FetchInternal(GetTLinkIdFromReader(reader), reader);
        }

        /// <summary>
        /// Passing a null reader makes FetchInternal run the sel_TLink query itself when the id is
        /// not in the cache.
        /// </summary>
        public static TLink Fetch(uint id)
        {
            return TLink.FetchInternal(id, null);
        }

        /// <summary>
        /// Fetches or gets TLink object based on the id.
        /// </summary>
        /// <returns>
        /// references an internally synchronized cache instance of a TLink object.
        /// </returns>
        private static TLink FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Both type tags are used for the delete and cache lookups, so a PowerSupplyTLink with
            // this id is found too. That is why the result can be the derived type.
            ObjectType[] objectTypes = { ObjectType.TLink, ObjectType.PowerSupplyTLink };
            // An object waiting to be deleted yields null even if it is still cached, so every
            // Fetch caller must cope with null.
            if (DeleteManager.IsContained(objectTypes, id))
                return null;

            // The as-cast gives null for a cached object of another class, which then falls
            // through to a fresh load.
            TLink tLink = Cache.GetCache().Get(objectTypes, id) as TLink;

            if (tLink == null)
            {
                tLink = null;
                // With no reader, a new provider runs sel_TLink for this id. A missing row leaves
                // tLink null. The row is read inside the using block, before the provider is
                // disposed.
                if (reader == null)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TLink"))
                    {
                        dbProvider.Add("@InpTLinkId", id);

                        reader = dbProvider.ExecuteReader();

                        if (reader.Read())
                        {
                            tLink = FetchTLink(reader);
                        }
                    }
                }
                else
                {
                    // The caller's reader is used at its current row, so the caller must already
                    // have called Read.
                    tLink = FetchTLink(reader);
                }
            }

            return DomainObjectBase.ValidateAndReturn<TLink>(tLink);
        }

        /// <summary>
        /// Fills the fields from the current row and registers the object in the shared cache.
        /// SuppressEvent is set first so that assigning properties during the load raises no change
        /// events.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            this.id = GetTLinkIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetString("Name");

            ObjectType parentObjectType = (ObjectType)reader.GetInt16("ParentType");
            // The stored parent type decides which Fetch method later resolves the parent lazily;
            // SetParent rejects anything but Link or TLinkNode.
            this.SetParent(parentObjectType, reader.GetUInt32("ParentID"));

            this.sortOrder = (int)reader.GetInt32("SortOrder");
            // The object is marked old and then added to the cache. Later FetchInternal calls for
            // this id therefore get this instance back instead of querying again.
            this.MarkOld();

            Cache.GetCache().Add(this as IDomainObject);

            this.SuppressEvent = false;
        }

        #endregion public static methods

        #region protected methods

        /// <summary>
        /// Deleting a TLink deletes all its nodes. DeleteAll goes through the lazy getter, so
        /// children not loaded yet are fetched first and then deleted.
        /// </summary>
        protected override void DeleteDescendants()
        {
            this.ChildTLinkNodes.DeleteAll();
        }

        /// <summary>
        /// A deleted TLink writes only its Id. Every other field is written only while the object
        /// is live.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are recalculated from the parent chain just before they are
                // written, so the saved values follow the current parent and not what was loaded.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", this.TemplateID);
                writer.Write("TemplateUsedID", this.TemplateUsedID);
                writer.Write("TemplateReferenceID", this.TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", this.TemplateInstanceNumber);
                writer.Write("ObjectType", (ushort)this.ObjectType);
                writer.Write("Name", this.name);
                // The design revision written is the constant 1 for every TLink row.
                const ushort DesignRev = 1;
                writer.Write("DesignRevision", DesignRev);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("ParentId", this.BelridorParent.Id);
                writer.Write("SortOrder", this.SortOrder);
                // Hook for derived types. The base version writes the PowerSupplyTLink columns as
                // nulls, so a plain TLink row still supplies those columns.
                this.WriteSpecificProperties(writer);
            }
        }

        protected virtual void WriteSpecificProperties(IWriter writer)
        {
            PowerSupplyTLink.WriteNullProperties(writer);
        }

        /// <summary>
        /// Adds only this TLink's own id to ObjectToProcessorMap; its child nodes are not added
        /// here.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Pasting relies on a clipboard cache that must already map this TLink to its copy. If
        /// there is no entry, null is returned and no children are pasted. If there is one, every
        /// child node is pasted into that copy.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            TLink clonedTLink=null;
            if(ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                clonedTLink = ClipboardContext.Instance.Cache[this] as TLink;
                ChildTLinkNodes.PasteAllIn(clonedTLink);
            }
            return clonedTLink;
        }
        /// <summary>
        /// The parent is updated first, so the base logic sees the parent's new template ids. This
        /// recurses up through every ancestor.
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            this.BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        /// <summary>
        /// Reloads this existing instance in place, unlike FetchInternal, which builds a new
        /// object. A missing row leaves the object unchanged. InitializeFromDatabase also adds this
        /// instance to the cache again.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_TLink"))
            {
                dbProvider.Add("@InpTLinkId", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();

                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        #endregion protected methods

        #region private methods

        /// <summary>
        /// Chooses the concrete class from the row's ObjectType column, so a sel_TLink row can
        /// produce a PowerSupplyTLink. The new object adds itself to the cache during
        /// InitializeFromDatabase.
        /// </summary>
        private static TLink FetchTLink(IBelridorDataReader reader)
        {
            TLink tLink;
            if (reader.GetUInt32("ObjectType") == (uint)ObjectType.PowerSupplyTLink)
            {
                tLink = new PowerSupplyTLink();
            }
            else
            {
                tLink = new TLink();
            }
            tLink.InitializeFromDatabase(reader);
            return tLink;
        }

        /// <summary>
        /// Builds a TLink for every row of every result set in the reader. Rows whose id is already
        /// cached give back the cached object and build nothing, and rows whose id is waiting for
        /// deletion produce nothing. A null reader raises an argument exception.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.ArgumentIsNull,"reader");

            // The do/while makes the first result set count, because NextResult is only called
            // after it; each set is read to the end before moving on.
            do
            {
                while (reader.Read())
                {
                    TLink.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion private methods

        #region protected properties
        /// <summary>
        /// Stores a lazy reference, so the parent object is fetched only when it is first needed.
        /// Any parent type other than Link or TLinkNode throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            switch (parentObjectType)
            {
                case ObjectType.Link:

                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Link.Fetch));
                    break;

                case ObjectType.TLinkNode:

                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TLinkNode.Fetch));
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.InvalidParentForThisObject, parentObjectType.ToString());
            }
        }

        #endregion protected properties

        #region internal methods

        /// <summary>
        /// Only TLinkNode children are accepted. The four overloads differ only in whether an index
        /// and a name are given: without an index they append with AddNew, with one they insert
        /// with InsertNew. Any other child type throws.
        /// </summary>
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, DomainDeviceBase device)
        {
            if (childObjectType == ObjectType.TLinkNode)
            {
                return this.ChildTLinkNodes.AddNew(childObjectType, device);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildForThisObject, typeof(TLink).ToString());
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, DomainDeviceBase device)
        {
            if (childObjectType == ObjectType.TLinkNode)
            {
                return this.ChildTLinkNodes.InsertNew(childObjectType, index, device);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildForThisObject, typeof(TLink).ToString());
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string childName, DomainDeviceBase device)
        {
            if (childObjectType == ObjectType.TLinkNode)
            {
                return this.ChildTLinkNodes.AddNew(childObjectType, childName, device);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildForThisObject, typeof(TLink).ToString());
            }
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string childName, DomainDeviceBase device)
        {
            if (childObjectType == ObjectType.TLinkNode)
            {
                return this.ChildTLinkNodes.InsertNew(childObjectType, index, childName, device);
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildForThisObject, typeof(TLink).ToString());
            }
        }

        /// <summary>
        /// The result of Execute is cast to TLink, and the new node is read back at index. This
        /// relies on the command returning the TLink that received the node, placed at exactly that
        /// position.
        /// </summary>
        internal TLinkNode AddNewTLinkNode(string name, int index, DomainDeviceBase device)
        {
            return ((TLink)((ICommand)new AddNewTLinkNodeCommand(this, ObjectType.TLinkNode, name, index, device)).Execute()).ChildTLinkNodes[index];
        }

        /// <summary>
        /// Appends through the command and returns the last child. The indexer's receiver, Execute,
        /// is evaluated before the Count argument, so the count already includes the new node.
        /// </summary>
        public TLinkNode AddNewTLinkNode(DomainDeviceBase device)
        {
            return ((TLink)((ICommand)new AddNewTLinkNodeCommand(this, ObjectType.TLinkNode, device)).Execute()).ChildTLinkNodes[ChildTLinkNodes.Count - 1];
        }

        private TLinkNode AddNewTLinkNode(string name, DomainDeviceBase device)
        {
            return ((TLink)((ICommand)new AddNewTLinkNodeCommand(this, ObjectType.TLinkNode, name, device)).Execute()).ChildTLinkNodes[ChildTLinkNodes.Count - 1];
        }

        /// <summary>
        /// Adds a blank TLink node and returns the TLinkNode
        /// </summary>
        /// <param name="index">The index at which to insert the new TLinkNode into the TLink</param>
        internal TLinkNode AddNewTLinkNode(int index, DomainDeviceBase device)
        {
            return ((TLink)((ICommand)new AddNewTLinkNodeCommand(this, ObjectType.TLinkNode, index, device)).Execute()).ChildTLinkNodes[index];
        }

        /// <summary>
        /// Adds a node without a device. Elsewhere in this class such nodes act as branch points
        /// that hold child TLinks.
        /// </summary>
        internal TLinkNode AddNewTLinkNode()
        {
            return ((TLink)((ICommand)new AddNewTLinkNodeCommand(this, ObjectType.TLinkNode, (DomainDeviceBase)null)).Execute()).ChildTLinkNodes[ChildTLinkNodes.Count - 1];
        }

        /// <summary>
        /// Moves a node from its current chain to the end of this one. Neighbours are gathered from
        /// the old parent before the move and from this TLink after it, so both the gap left behind
        /// and the new surroundings get their cross-floor reference notes updated.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child)
        {
            if (child.ObjectType == ObjectType.TLinkNode)
            {
                var tlinkNode = (TLinkNode)child;
                List<GraphicalDomainObjectBase> affectedLinkNodes = ((TLink)tlinkNode.BelridorParent).GetAffectedSiblingGraphicalObjects(tlinkNode).ToList();
                this.ChildTLinkNodes.Add(tlinkNode);
                affectedLinkNodes.AddRange(this.GetAffectedSiblingGraphicalObjects(tlinkNode));
                DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedLinkNodes);
            }
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildForThisObject, typeof(Variable).ToString());
        }

        /// <summary>
        /// Same as the overload above, but the node is inserted at index in this chain instead of
        /// appended.
        /// </summary>
        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            if (child.ObjectType == ObjectType.TLinkNode)
            {
                var tlinkNode = (TLinkNode)child;
                List<GraphicalDomainObjectBase> affectedLinkNodes = ((TLink)tlinkNode.BelridorParent).GetAffectedSiblingGraphicalObjects(tlinkNode).ToList();
                this.ChildTLinkNodes.Insert(index, tlinkNode);
                affectedLinkNodes.AddRange(this.GetAffectedSiblingGraphicalObjects(tlinkNode));
                DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedLinkNodes);
            }
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.InvalidChildForThisObject, typeof(Variable).ToString());
        }
        /// <summary>
        /// Move the tlinkNode  to daisy chain to the specified index.
        /// </summary>
        /// <param name="tLinkNodetoMove">The TlinkNode that needs to be moved</param>
        /// <param name="newIndex">Specified new index/TLinkNodeIndex in the TLlink</param>
        internal void MoveTLinkNodeToDaisyChainInternal(TLinkNode tLinkNodetoMove, int newIndex)
        {
            // Within the same chain, newIndex counts positions before the node is taken out. When
            // the node sits above the target, taking it out shifts later nodes up by one, hence
            // the decrement. Example: in six nodes, moving the node at 2 to index 5 inserts it at
            // 4, just above what was node 5.
            if (tLinkNodetoMove.BelridorParent == this)
            {
                if (tLinkNodetoMove.SortOrder < newIndex)
                {
                    newIndex--;
                }
                MoveChildInternal(tLinkNodetoMove, newIndex);
            }
            else
            {
                // Across chains, the node is detached from its old list without being deleted and
                // inserted here. As in MoveChildInternal, neighbour notes are refreshed on both
                // sides.
                List<GraphicalDomainObjectBase> affectedLinkNodes = ((TLink)tLinkNodetoMove.BelridorParent).GetAffectedSiblingGraphicalObjects(tLinkNodetoMove).ToList();
                RemoveAndInsertTLinkNode(tLinkNodetoMove, newIndex);
                affectedLinkNodes.AddRange(this.GetAffectedSiblingGraphicalObjects(tLinkNodetoMove));
                DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(affectedLinkNodes);
            }
        }

        /// <summary>
        /// Remove the TlinkNode from the current location and inserts it at the specified index
        /// </summary>
        /// <param name="tLinkNodetoMove">The TlinkNode that needs to be moved</param>
        /// <param name="newIndex">Specified new index/TLinkNodeIndex in the TLlink</param>
        internal void RemoveAndInsertTLinkNode(TLinkNode tLinkNodetoMove, int newIndex)
        {
            ((TLink)tLinkNodetoMove.BelridorParent).ChildTLinkNodes.RemoveItemWithoutDelete(tLinkNodetoMove, false);
            // The removal passes false, so list-changed events are raised for both the removal and
            // this insert. The node is only moved between lists; it is never deleted.
            this.ChildTLinkNodes.Insert(newIndex, tLinkNodetoMove);
        }

        /// <summary>
        /// Collects devices from tLinkNode to the end of the node's own chain, which need not be
        /// this TLink, and walks into each node's branches from their first node. Example: for
        /// chain A, J(C, D), B, starting at A gives A, C, D, B; with includeCurrentNode false it
        /// gives C, D, B. A null node gives an empty list.
        /// </summary>
        public IEnumerable<DomainDeviceBase> GetDescendantDevicesOnLink(TLinkNode tLinkNode, bool includeCurrentNode = true)
        {
            List<DomainDeviceBase> descendantDevice = new List<DomainDeviceBase>();
            if (tLinkNode != null)
            {
                TLink parentTLink = (TLink)tLinkNode.BelridorParent;
                // If the node is not in the list, IndexOf gives -1 and Skip(-1) skips nothing, so
                // the whole chain is walked.
                int tLinkNodeIndex = parentTLink.ObservableChildTLinkNodes.IndexOf(tLinkNode);

                if (!includeCurrentNode)
                {
                    //if u don't need the Details of current Node then Skip adding details of Current Node
                    tLinkNodeIndex++;
                }
                var tLinkNodeLIst = parentTLink.ObservableChildTLinkNodes.Skip(tLinkNodeIndex);
                foreach (var nextDevice in tLinkNodeLIst)
                {
                    if (nextDevice.TLinkNodeType == TLinkNodeType.Device)
                    {
                        descendantDevice.Add(nextDevice.Device);
                    }
                    foreach (TLink childTLink in nextDevice.ObservableChildTLinks)
                    {
                        if (childTLink.ObservableChildTLinkNodes.Count > 0)
                        {
                            descendantDevice.AddRange(childTLink.GetDescendantDevicesOnLink(childTLink.ObservableChildTLinkNodes.First()));
                        }
                    }
                }
            }

            return descendantDevice;
        }

        /// <summary>
        /// Collects devices from the top of the node's chain down to it, including branch devices
        /// of every earlier node. Example: for chain A, J(C, D), B, asking for B gives A, C, D;
        /// with includeCurrentNode it gives A, C, D, B, because the node is added and then the
        /// while test ends the loop. Devices in chains above the parent are not included.
        /// </summary>
        public IEnumerable<DomainDeviceBase> GetAncestorDevicesOnLink(TLinkNode tLinkNode, bool includeCurrentNode = false)
        {
            List<DomainDeviceBase> ancestorDevices = new List<DomainDeviceBase>();
            if (tLinkNode != null)
            {
                TLink parentTLink = (TLink)tLinkNode.BelridorParent;
                TLinkNode nextDevice = null;
                int index = 0;

                if (parentTLink.ObservableChildTLinkNodes.Any())
                {
                    do
                    {
                        nextDevice = parentTLink.ObservableChildTLinkNodes[index++];

                        if (nextDevice == tLinkNode && !includeCurrentNode)
                        {
                            //if this is last node then break processing
                            //we get all Device before the current node
                            break;
                        }

                        if (nextDevice.TLinkNodeType == TLinkNodeType.Device)
                        {
                            ancestorDevices.Add(nextDevice.Device);
                        }
                        foreach (TLink childTLink in nextDevice.ObservableChildTLinks)
                        {
                            if (childTLink.ObservableChildTLinkNodes.Count > 0)
                            {
                                ancestorDevices.AddRange(childTLink.GetDescendantDevicesOnLink(childTLink.ObservableChildTLinkNodes.First()));
                            }
                        }
                    } while (nextDevice != tLinkNode && index < parentTLink.ObservableChildTLinkNodes.Count);
                }
            }
            return ancestorDevices;
        }

        /// <summary>
        /// Flattens this chain and all its branches depth first, keeping only Device-type nodes.
        /// Junctions themselves are left out, but their branches are walked, so each branch's nodes
        /// follow right after the node that holds it.
        /// </summary>
        public List<TLinkNode> GetAllTLinkNodes()
        {
            List<TLinkNode> allTlinkNodes = new List<TLinkNode>();
            foreach (TLinkNode node in this.ObservableChildTLinkNodes)
            {
                if (node.TLinkNodeType == TLinkNodeType.Device)
                {
                    allTlinkNodes.Add(node);
                }
                foreach (TLink item in node.ObservableChildTLinks)
                {
                    allTlinkNodes.AddRange(item.GetAllTLinkNodes());
                }
            }
            return allTlinkNodes;
        }

        /// <summary>
        /// Wrapper for the normal case, which does not build references, of the sibling-device
        /// search.
        /// </summary>
        internal IEnumerable<DomainDeviceBase> GetAfftectedSiblingDevices(TLinkNode tLinkNode)
        {
            return GetAfftectedSiblingDevices(tLinkNode, false);
        }

        /// <summary>
        /// A device node returns just its own device. A Link-type node inside a TLink returns the
        /// nearest device above it and the nearest below it, and, when both exist, the first node
        /// of each branch lying between them in this TLink. Any other node returns nothing. OfType
        /// at the end drops nodes that have no device.
        /// </summary>
        internal IEnumerable<DomainDeviceBase> GetAllNeighbourDevices(TLinkNode tLinkNode)
        {
            List<TLinkNode> affectedDeviceTLinkNodes = new List<TLinkNode>();
            if (tLinkNode.TLinkNodeType == TLinkNodeType.Device)
            {
                affectedDeviceTLinkNodes.Add(tLinkNode);
            }
            if (tLinkNode.TLinkNodeType == TLinkNodeType.Link && tLinkNode.BelridorParent.ObjectType == ObjectType.TLink)
            {
                TLink linkParent = (TLink)tLinkNode.BelridorParent;
                TLinkNode previousDeviceTLinkNode = linkParent.ObservableChildTLinkNodes.LastOrDefault(item => item.SortOrder < tLinkNode.SortOrder && item.GetAssociatedDevice() != null);

                if (previousDeviceTLinkNode != null)
                {
                    affectedDeviceTLinkNodes.Add(previousDeviceTLinkNode);
                }

                TLinkNode nextDeviceTLinkNode = null;

                // If the chain ends with a device node, DIN-rail nodes are skipped while looking
                // for the next device; otherwise they can be picked.
                if (linkParent.ObservableChildTLinkNodes.LastOrDefault().TLinkNodeType == TLinkNodeType.Device)
                {
                    //I am not using LinkNode SortOrder because while creative the power supply link,on creation it uses tlink as reference of next link,so checking link.sortOrder.
                    nextDeviceTLinkNode = linkParent.ObservableChildTLinkNodes.FirstOrDefault(item => item.SortOrder > tLinkNode.SortOrder && !item.IsDinRailTlinkNode && item.GetAssociatedDevice() != null);
                }
                else
                {
                    nextDeviceTLinkNode = linkParent.ObservableChildTLinkNodes.FirstOrDefault(item => item.SortOrder > tLinkNode.SortOrder && item.GetAssociatedDevice() != null);
                }

                if (nextDeviceTLinkNode != null)
                {
                    affectedDeviceTLinkNodes.Add(nextDeviceTLinkNode);
                }
                // A count of 2 means both neighbours were found. A Link-type node never adds
                // itself, so the count cannot reach 2 any other way.
                if (affectedDeviceTLinkNodes.Count == 2)
                {
                    affectedDeviceTLinkNodes.AddRange(ChildTLinkNodesWithoutShades.Where(node => node.GetAssociatedDevice() == null && node.SortOrder > affectedDeviceTLinkNodes[0].SortOrder && node.SortOrder < affectedDeviceTLinkNodes[1].SortOrder && node.ObservableChildTLinks[0].ObservableChildTLinkNodes.Any()).Select(node => node.ObservableChildTLinks[0].ObservableChildTLinkNodes[0]));
                }
            }
            return affectedDeviceTLinkNodes.Select(node => node.GetAssociatedDevice()).OfType<DomainDeviceBase>();
        }

        /// <summary>
        /// Variant used while building cross-sheet references. It passes true, so the neighbours
        /// taken from the parent chain are filtered by sheet in GetAfftectedSiblings.
        /// </summary>
        internal IEnumerable<DomainDeviceBase> GetCrossSheetSiblingDevices(TLinkNode tLinkNode)
        {
            return GetAfftectedSiblingDevices(tLinkNode, true);
        }

        /// <summary>
        /// Maps the sibling nodes to their devices, skipping device-less nodes such as junctions.
        /// </summary>
        private IEnumerable<DomainDeviceBase> GetAfftectedSiblingDevices(TLinkNode tLinkNode, bool isCalledForReferenceCreation)
        {
            List<DomainDeviceBase> affectedDevices = new List<DomainDeviceBase>();

            foreach (TLinkNode item in GetAfftectedSiblings(tLinkNode, isCalledForReferenceCreation))
            {
                if (item.GetAssociatedDevice() != null)
                {
                    affectedDevices.Add(item.GetAssociatedDevice());
                }
            }
            return affectedDevices;
        }

        /// <summary>
        /// Graphical objects to redraw or re-reference after a node changes. sheet chooses which
        /// sheet's junction graphics are returned and is passed straight to
        /// GetAssignedGraphicalObject.
        /// </summary>
        internal IEnumerable<GraphicalDomainObjectBase> GetAffectedSiblingGraphicalObjects(TLinkNode tLinkNode, GraphicalSheet sheet = null)
        {
            return GetAfftectedSiblingGraphicalObjects(tLinkNode, sheet, false);
        }

        internal IEnumerable<GraphicalDomainObjectBase> GetCrossSheetSiblingGraphicalObjects(TLinkNode tLinkNode, GraphicalSheet sheet = null)
        {
            return GetAfftectedSiblingGraphicalObjects(tLinkNode, sheet, true);
        }

        /// <summary>
        /// A device node contributes its device's default graphic, and a device-less node
        /// contributes its own graphics on the given sheet. A node with neither kind of default
        /// graphic is skipped.
        /// </summary>
        private IEnumerable<GraphicalDomainObjectBase> GetAfftectedSiblingGraphicalObjects(TLinkNode tLinkNode, GraphicalSheet sheet, bool isCalledForReferenceCreation)
        {
            List<GraphicalDomainObjectBase> affectedGraphicalObjects = new List<GraphicalDomainObjectBase>();

            foreach (TLinkNode item in GetAfftectedSiblings(tLinkNode, isCalledForReferenceCreation))
            {
                if (item.GetAssociatedDevice() == null && item.DefaultAssignedGraphicalObject != null)
                {
                    affectedGraphicalObjects.AddRange(item.GetAssignedGraphicalObject(sheet));
                }
                else if (item.GetAssociatedDevice() != null && item.GetAssociatedDevice().DefaultAssignedGraphicalObject != null)
                {
                    affectedGraphicalObjects.Add(item.GetAssociatedDevice().DefaultAssignedGraphicalObject);
                }
            }

            // When this chain belongs to a Link flagged IsFirstLinkOfQP2 and the node is first in
            // the visible list, the graphic of the device that owns the link is added too. The
            // owner link node's BelridorParent is cast to DomainDeviceBase, so that link must
            // belong to a device.
            var link = GetAncestorObject(ObjectType.Link) as Link;

            //for PSM1XX:Creating reference with its parent
            if (link != null && link.IsFirstLinkOfQP2 && ChildTLinkNodesWithoutShades.IndexOf(tLinkNode) == 0)
            {
                GraphicalDomainObjectBase parentDefaultAssignedGraphicalObject = ((DomainDeviceBase)link.GetOwnerLinkNode().BelridorParent).DefaultAssignedGraphicalObject;
                if (parentDefaultAssignedGraphicalObject != null)
                {
                    affectedGraphicalObjects.Add(parentDefaultAssignedGraphicalObject);
                }
            }
            return affectedGraphicalObjects;
        }

        /// <summary>
        /// Core search behind all the sibling wrappers. The result always starts with the node
        /// itself. If the node is visible it adds the first visible node of each of its branches.
        /// If it also has a device, it adds the nearest visible devices above and below it plus the
        /// junction branches between them, and for the first node of a branch it adds the node that
        /// holds the branch.
        /// </summary>
        private IEnumerable<TLinkNode> GetAfftectedSiblings(TLinkNode tLinkNode, bool isCalledForReferenceCreation)
        {
            // The node must belong to this TLink, or this throws. That is why MoveChildInternal
            // asks the old parent before moving and this TLink afterwards.
            if (tLinkNode.BelridorParent as TLink != this)
            {
                throw new Exception("TLink Node for which fetching affacted sibling devices, is not child of this TLink");
            }
            List<TLinkNode> affectedSiblings = new List<TLinkNode>();
            affectedSiblings.Add(tLinkNode);
            // A hidden shade node gets -1 here, and then the result holds only the node itself.
            int tlinkNodeIndex = ChildTLinkNodesWithoutShades.IndexOf(tLinkNode);

            if (tlinkNodeIndex >= 0)
            {
                foreach (TLink childTLink in tLinkNode.ObservableChildTLinks)
                {
                    if (childTLink.ChildTLinkNodesWithoutShades.Count > 0)
                    {
                        affectedSiblings.Add(childTLink.ChildTLinkNodesWithoutShades.First());
                    }
                }

                if (tLinkNode.GetAssociatedDevice() != null)
                {
                    // Neighbours are found by SortOrder, not by list position, and must carry a
                    // device and be IsTLinkNodeVisible.
                    TLinkNode previousDeviceTLinkNode = ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null && node.IsTLinkNodeVisible && node.SortOrder < tLinkNode.SortOrder);

                    if (previousDeviceTLinkNode != null)
                    {
                        affectedSiblings.Add(previousDeviceTLinkNode);
                        affectedSiblings.AddRange(GetAffectedTTapsBetween(previousDeviceTLinkNode, tLinkNode, isCalledForReferenceCreation));
                    }

                    TLinkNode nextDeviceTLinkNode = ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() != null && node.IsTLinkNodeVisible && node.SortOrder > tLinkNode.SortOrder);

                    if (nextDeviceTLinkNode != null)
                    {
                        //For shade short circuit,the shade tlinkNode temporarily needs to be not the child of tlink,
                        //so checking the child ttap of its sibling shade tlinkNode
                        if (tLinkNode.GetAssociatedDevice().IsProcessor && ((Link)BelridorParent).IsShadePowerLink)
                        {
                            foreach (TLink childTLink in nextDeviceTLinkNode.ObservableChildTLinks)
                            {
                                if (childTLink.ChildTLinkNodesWithoutShades.Count > 0)
                                {
                                    affectedSiblings.Add(childTLink.ChildTLinkNodesWithoutShades.First());
                                }
                            }
                            nextDeviceTLinkNode = ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder > nextDeviceTLinkNode.SortOrder);
                        }
                        if (nextDeviceTLinkNode != null)
                        {
                            affectedSiblings.Add(nextDeviceTLinkNode);
                            affectedSiblings.AddRange(GetAffectedTTapsBetween(tLinkNode, nextDeviceTLinkNode, isCalledForReferenceCreation));
                        }
                    }

                    // For the first visible node of a branch, the junction node in the parent
                    // chain is added, so the branch start and its junction are refreshed together.
                    if (tlinkNodeIndex == 0)
                    {
                        TLinkNode parentTLinkNode = ((TLink)tLinkNode.BelridorParent).GetAncestorObject(ObjectType.TLinkNode) as TLinkNode;

                        if (parentTLinkNode != null)
                        {
                            affectedSiblings.Add(parentTLinkNode);

                            //Is this case comming?? It is now in PSM102.Calling this function to get connected power supplies from its parent
                            if (parentTLinkNode.GetAssociatedDevice() == null)
                            {
                                TLinkNode nearestPowerSupplyDefaultLinkNode = ((TLink)parentTLinkNode.BelridorParent).ChildTLinkNodesWithoutShades.LastOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder < parentTLinkNode.SortOrder);
                                TLinkNode nearestDeviceLinkNode = ((TLink)parentTLinkNode.BelridorParent).ChildTLinkNodesWithoutShades.FirstOrDefault(node => node.GetAssociatedDevice() != null && node.SortOrder > parentTLinkNode.SortOrder);

                                if (!isCalledForReferenceCreation)
                                {
                                    if (nearestPowerSupplyDefaultLinkNode != null)
                                    {
                                        affectedSiblings.Add(nearestPowerSupplyDefaultLinkNode);
                                    }
                                    if (nearestDeviceLinkNode != null)
                                    {
                                        affectedSiblings.Add(nearestDeviceLinkNode);
                                    }
                                }
                                else if (nearestPowerSupplyDefaultLinkNode != null && nearestDeviceLinkNode != null)
                                {
                                    // Sheets are compared against this node's device. Example:
                                    // power supply on sheet 1, next device and this node on sheet
                                    // 2: only the next device is added. If both are on other
                                    // sheets, both are added. If all three share a sheet, neither
                                    // is added.
                                    GraphicalSheet nearestPowerSupplyDeviceParentsheet = nearestPowerSupplyDefaultLinkNode.GetAssociatedDevice().DefaultParentFloor;
                                    GraphicalSheet nearestDeviceParentsheet = nearestDeviceLinkNode.GetAssociatedDevice().DefaultParentFloor;
                                    GraphicalSheet tlinkNodeParentSheet = tLinkNode.GetAssociatedDevice().DefaultParentFloor;

                                    if (nearestPowerSupplyDeviceParentsheet != tlinkNodeParentSheet && nearestDeviceParentsheet != tlinkNodeParentSheet)
                                    {
                                        affectedSiblings.Add(nearestPowerSupplyDefaultLinkNode);
                                        affectedSiblings.Add(nearestDeviceLinkNode);
                                    }
                                    else if (nearestPowerSupplyDeviceParentsheet != tlinkNodeParentSheet && nearestDeviceParentsheet == tlinkNodeParentSheet)
                                    {
                                        affectedSiblings.Add(nearestDeviceLinkNode);
                                    }
                                    else if (nearestPowerSupplyDeviceParentsheet == tlinkNodeParentSheet && nearestDeviceParentsheet != tlinkNodeParentSheet)
                                    {
                                        affectedSiblings.Add(nearestPowerSupplyDefaultLinkNode);
                                    }
                                }
                                else if (nearestDeviceLinkNode != null)
                                {
                                    affectedSiblings.Add(nearestDeviceLinkNode);
                                }
                                else if (nearestPowerSupplyDefaultLinkNode != null)
                                {
                                    affectedSiblings.Add(nearestPowerSupplyDefaultLinkNode);
                                }
                            }
                        }
                    }
                }
            }
            return affectedSiblings;
        }
        #endregion internal methods

        #region public methods

        /// <summary>
        /// Read-only collection of the children for code that needs no change notifications;
        /// reading it also triggers the lazy load.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<TLinkNode> GetChildTLinkNodes()
        {
            return this.ChildTLinkNodes.GetContents();
        }

        #region Daisy Chain methods

        /// <summary>
        /// Moves the TLink passed to the Daisy chained location specified by the index passed
        /// </summary>
        /// <param name="tLinkNodeToMove">TLinkNode to move</param>
        /// <param name="tLinkAtDestination">destination TLink where tLinkNode is to be moved to</param>
        /// <param name="moveIndex">index where the TLinkNode needs to be moved to in the destination TLink</param>
        /// <param name="isRearrangeDeviceAfterMove">indicates whether to re-order lineoage after the move</param>
        public void MoveTLinkNodeToDaisyChain(TLinkNode tLinkNodetoMove, TLink tLinkAtDestination, int moveIndex, bool isRearrangeDeviceAfterMove = true, bool rearrangePowerAfterMove = true, bool ensureLinkModelInfoPlacement = true, bool skipNonPowerSupply = false)
        {
            // The flags are passed unchanged to MoveToDaisyChainCommand, which runs the move and
            // any follow-up rearranging of device order and power.
            RaiseMovetoDaisyChainCommand(tLinkNodetoMove, tLinkAtDestination, moveIndex, isRearrangeDeviceAfterMove, rearrangePowerAfterMove, ensureLinkModelInfoPlacement, skipNonPowerSupply);
        }

        /// <summary>
        /// Moves the TLink passed to the T-Tap location specified by the index passed
        /// </summary>
        /// <param name="tLinkToMove">TLink to move</param>
        /// <param name="tLinkAtDestination">destination TLink where tLink is to be moved to</param>
        /// <param name="moveIndex">index where the TLink needs to be moved to in the destination TLink</param>
        /// <param name="isRearrangeDevicesRequired">indicates whether to re-order lineoage after the move</param>
        public void MoveTLinkNodeToTTap(TLinkNode tLinkNodetoMove, TLink tLinkAtDestination, int moveIndex, bool isRearrangeDeviceAfterMove = true)
        {
            ((ICommand)new MoveToTTapCommand(tLinkNodetoMove, tLinkAtDestination, moveIndex, isRearrangeDeviceAfterMove)).Execute();
        }

        #endregion Daisy Chain methods

        #region T-Tap methods


        /// <summary>
        /// Adds new T-tap connection in this TLink for given link and without graphical object
        /// </summary>
        /// <param name="link">link to add T-tap for</param>
        /// <param name="moveIndex">index at which T-tap is to be added</param>
        public GraphicalTLinkNode AddNewTTapConnection(Link link, IGraphicalDomainObject graphicalObjectToTTap, int moveIndex)
        {
            // The command's result is taken as the destination TLink, and its node at moveIndex is
            // read back. The new T-tap node must therefore sit exactly at moveIndex; the method
            // returns that node's default graphical object.
            return (GraphicalTLinkNode)((TLink)((ICommand)new AddNewGraphicalTTapLinkCommand(link, this, graphicalObjectToTTap, moveIndex)).Execute()).ObservableChildTLinkNodes[moveIndex].DefaultAssignedGraphicalObject;
        }

        /// <summary>
        /// Adds the new T Tap to the TLink and move the assignment as per the AutoAssignment flag.
        /// <para>Please note if exception is thrown, T-tap is deleted and exception is rethrown.</para>
        /// This Api is also used to move assignment from a given QP destination Link
        /// </summary>
        /// <param name="newTTapIndex">index at which TTap is to be added</param>
        /// <param name="graphicalSheet">Graphical sheet where reference should go</param>
        /// <param name="sourceLink">source link from where the assignments need to be moved</param>
        /// <param name="deviceOfSourceLink">if being called on a QP,the assignments will be moved if they are compatible to the device passed in this parameter.
        /// <para>Pass NULL if code is being called on non-QP links</para></param>
        /// because we don't create reference for device but link
        public GraphicalTLinkNode AddNewTTapAndMoveAssignment(int newTTapIndex, GraphicalSheet graphicalSheet, Link sourceLink, DomainDeviceBase deviceOfSourceLink)
        {
            // Same read-back pattern as AddNewTTapConnection, using the MergeLinkAsTTapCommand
            // constructor that takes a T-tap index and a sheet.
            return (GraphicalTLinkNode)((((ICommand)new MergeLinkAsTTapCommand(this, newTTapIndex, graphicalSheet, sourceLink, deviceOfSourceLink)).Execute() as TLink).ObservableChildTLinkNodes[newTTapIndex].DefaultAssignedGraphicalObject);
        }

        /// <summary>
        /// Moves the assignment from a given QP destination Link by the criteria proviided by the argument.
        /// <para>Please note if exception is thrown, T-tap is deleted and exception is rethrown.</para>
        /// </summary>
        /// <param name="destinationLink">Qp Sub-Link on which the assignment are destined.Parent of this link must be QP Qsx.</param>
        /// <param name="index">index at which TLink Node is created</param>
        /// <param name="sourceLink">link on which compatibility to the destination sub-link needs to be verified</param>
        /// <param name="deviceOfSourceLink">if being called on a QP,the assignments will be moved if they are compatible to the device passed in this parameter.
        /// <para>Pass NULL if code is being called on non-QP links</para></param>
        public Link MoveAssignmentFrom(DomainDeviceBase deviceOfDestinationLink, Link sourceLink, DomainDeviceBase deviceOfSourceLink)
        {
            // Uses the MergeLinkAsTTapCommand constructor that takes a destination device instead
            // of an index. The link the assignments ended up on is read from the command after it
            // runs.
            MergeLinkAsTTapCommand command = new MergeLinkAsTTapCommand(this, deviceOfDestinationLink, sourceLink, deviceOfSourceLink);
            command.Execute();

            return command.DestinationLink;

        }

        /// <summary>
        /// Clean-up after a node leaves or joins this chain. An empty branch chain (parent is a
        /// Link-type TLinkNode) is deleted, and its junction is asked to clean up in turn, which
        /// can cascade up the tree. An empty main chain is left alone.
        /// </summary>
        internal void RearrangeAfterMoveInDaisyChainOrTTap(bool  isRearrangeDeviceAfterMove = true, bool rearrangePowerAfterMove = true)
        {
            //If only IndiviudualTap is left in the link or nothing then delete it
            if (this.ChildTLinkNodes == null || this.ChildTLinkNodes.Count == 0)
            {
                // remove the TLink from the ParentTLinkLNode and then delete this
                if (this.BelridorParent.ObjectType == ObjectType.TLinkNode &&
                    ((TLinkNode)this.BelridorParent).TLinkNodeType == TLinkNodeType.Link)
                {
                    this.Delete();
                    ((TLinkNode)this.BelridorParent).RearrangeAfterMoveInDaisyChainOrTTap();
                }
                return;
            }

            // If there is only one remaining after moving a shade/sensor
            // are the other part of the daisy chain as T-tap and hence no need to 
            // re-arrange linage right now
            if (this.ChildTLinkNodes != null && this.ChildTLinkNodes.Count > 0)
            {
                // A device-less node at the top is handled first. A device-less node at the bottom
                // is handled only when the top node has a device. Either one is sent through
                // MoveToDaisyChainCommand at its current position, index 0 or the last index.
                if (this.ChildTLinkNodes[0].GetAssociatedDevice() == null)
                {
                    TLinkNode tLinkNodetoMove = this.ChildTLinkNodes[0];
                    RaiseMovetoDaisyChainCommand(
                            tLinkNodetoMove,
                            this,
                            0,
                            isRearrangeDeviceAfterMove, rearrangePowerAfterMove);
                }
                else if (this.ChildTLinkNodes[this.ChildTLinkNodes.Count - 1].GetAssociatedDevice() == null)
                {
                    int moveToIndex = this.ChildTLinkNodes.Count - 1;
                    TLinkNode tLinkNodetoMove = this.ChildTLinkNodes[moveToIndex];
                    RaiseMovetoDaisyChainCommand(
                            tLinkNodetoMove,
                            this,
                            moveToIndex,
                            isRearrangeDeviceAfterMove, rearrangePowerAfterMove);
                }
            }
        }

        /// <summary>
        /// The single place where MoveToDaisyChainCommand is built and run, so public moves and the
        /// clean-up path both go through the command framework.
        /// </summary>
        private void RaiseMovetoDaisyChainCommand(TLinkNode tLinkNodetoMove, TLink tLinkDestination, int moveIndex, bool isRearrangeDeviceAfterMove, bool reaarangePowerAfterMove, bool ensureLinkModelInfoPlacement = true, bool skipNonPowerSupply = false)
        {
            ((ICommand)new MoveToDaisyChainCommand(tLinkNodetoMove, tLinkDestination, moveIndex, isRearrangeDeviceAfterMove, reaarangePowerAfterMove, ensureLinkModelInfoPlacement, skipNonPowerSupply)).Execute();
        }

        /// <summary>
        /// Manages the poweer assignment when the powerSupplyLink was added
        /// </summary>
        /// <param name="deviceAddedtLinkNode">tLinkNode of the device who could be powerSupplying</param>
        //Loop through the non-powersupplying devices that are similar to device added,starting from the tlinkNode added
        public void ManagePowerAssignmentForPowerSupply(TLinkNode powerSupplyingTLinkNode)
        {

            // After a power-supplying node is placed, walks the device nodes below it in the same
            // chain by SortOrder and gives each to the first of the supply's outputs with room.
            // The list is built with ToList before any move, so moving nodes inside the loop does
            // not change which nodes are visited.
            TLink oldParentTLink = powerSupplyingTLinkNode.BelridorParent as TLink;
            DomainObjectBase deviceAddedAreaAsParent = powerSupplyingTLinkNode.Device.GetAncestorObject(ObjectType.Area);

            List<TLinkNode> tLinkNodesStartingFromDeviceAdded = (from tLinkNode in oldParentTLink.ObservableChildTLinkNodes
                                                                 where tLinkNode.Device != null && tLinkNode.SortOrder > powerSupplyingTLinkNode.SortOrder
                                                                 select tLinkNode).ToList();

            TLinkNode lastPowerSupplyTLinkNode = powerSupplyingTLinkNode;
            // Checked once before the loop. With several outputs, devices get power but are not
            // reordered.
            bool isDeviceHavingOnePowerSupplyOutput = (powerSupplyingTLinkNode.Device.ObservablePowerSupplyOutputs.Count == 1);
            foreach (var tLinkNodeStartingFromDeviceAdded in tLinkNodesStartingFromDeviceAdded)
            {
                var deviceStartingFromDeviceAdded = tLinkNodeStartingFromDeviceAdded.Device;
                DomainObjectBase tlinkAreaAsParent = deviceStartingFromDeviceAdded.GetAncestorObject(ObjectType.Area);
                // The stop tests run in chain order. A single device that is already powered,
                // draws nothing or sits in another area ends the walk, even if devices further
                // down could still be fed.
                if (!((deviceStartingFromDeviceAdded.PowerDrawFromLink > 0) && (deviceStartingFromDeviceAdded.PowerSupplyOutputAssignedTo == null) && deviceAddedAreaAsParent.Equals(tlinkAreaAsParent)))
                {
                    break; //Note: avoid proceeding furthur as all the devices will be of same area
                }
                if (!(deviceStartingFromDeviceAdded.IsDeviceCompatibleWithPowerSupply(powerSupplyingTLinkNode.Device)))
                {
                    break;
                }
                // Outputs are checked in order for each device, so once the first output is full,
                // later devices go to the next output with room.
                PowerSupplyOutput availablePowerSupplyOutput = powerSupplyingTLinkNode.Device.ObservablePowerSupplyOutputs.FirstOrDefault(powerSupplyOutput => powerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceStartingFromDeviceAdded));
                if (availablePowerSupplyOutput != null)
                {
                    availablePowerSupplyOutput.AssignPowerDrawnDevice(deviceStartingFromDeviceAdded);
                    // With one output, each newly powered node that
                    // IsRearrangeRequiredBetweenTLinkNodes flags is moved to just below the
                    // previous one, keeping the group together. Example: supply at 3 and a powered
                    // device at 6: the device moves to 4, and the next one goes to 5.
                    if (isDeviceHavingOnePowerSupplyOutput && tLinkNodeStartingFromDeviceAdded.IsRearrangeRequiredBetweenTLinkNodes(powerSupplyingTLinkNode, tLinkNodeStartingFromDeviceAdded))
                    {
                        oldParentTLink.MoveTLinkNodeToDaisyChain(tLinkNodeStartingFromDeviceAdded, lastPowerSupplyTLinkNode.BelridorParent as TLink, lastPowerSupplyTLinkNode.SortOrder + 1);
                        lastPowerSupplyTLinkNode = tLinkNodeStartingFromDeviceAdded;
                    }
                }
                else
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Assigns power to devices and sorts link node in same sheet
        /// </summary>
        /// <param name="tLinkNodeAdded">TLinkNode of the  device added</param>
        public void AssignPowerToPowerDrawingTLinkNodesOfSameArea(TLinkNode tLinkNodeAdded)
        {
            // In area-level manual mode only nodes from LinkAssignmentStartIndex on are
            // considered; in automatic mode the scan starts at 0. In any other mode nothing is
            // assigned.
            short updatedStartIndex = 0;
            if (LinkAssignmentType == LinkAssignmentType.AreaLevelManualAssignment)
            {
                updatedStartIndex = TLink.LinkAssignmentStartIndex;
            }

            if (LinkAssignmentType == LinkAssignmentType.AutoAssignment || LinkAssignmentType == LinkAssignmentType.AreaLevelManualAssignment)
            {
                bool needUpdateOfSortOrder = true;
                //If device is not power supplying but has power device as child and  powersupply is avilable,the power supply will be assigned to the device 
                if (tLinkNodeAdded.Device.ObservablePowerSupplyOutputs.Count == 1)
                {
                    //Device has only one power supply output then make sure all orginal tlinkNodes of power group are in same order
                    var powerSupplyOutput = tLinkNodeAdded.Device.ObservablePowerSupplyOutputs[0];
                    // With a single output, power-drawing nodes are also moved to follow the
                    // supply. With several outputs, each output in turn takes the nodes it has
                    // room for, with no reordering, so earlier outputs fill first.
                    AssignPowerToPowerDrawingTLinkNodesOfSameArea(powerSupplyOutput, tLinkNodeAdded, needUpdateOfSortOrder, updatedStartIndex);
                }
                else if (tLinkNodeAdded.Device.ObservablePowerSupplyOutputs.Count > 1)
                {
                    // If Device has more than one power output,then there is no need to ensure all org tlinkNodes are in order.
                    needUpdateOfSortOrder = false;
                    foreach (PowerSupplyOutput powerSupplyOutput in tLinkNodeAdded.Device.ObservablePowerSupplyOutputs)
                    {
                        AssignPowerToPowerDrawingTLinkNodesOfSameArea(powerSupplyOutput, tLinkNodeAdded, needUpdateOfSortOrder, updatedStartIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the SortOrder of the last node in the power group that this output feeds, so a
        /// new device can be placed right after it. For a processor the group is found through the
        /// processor's link node for this output: if that link requires a T-tap and its chain has
        /// nodes, the chain's first node stands in for the supply; otherwise 0 is returned.
        /// </summary>
        private int GetMaxSortOrderWithinPowerSupplyingGroupAndSameParent(PowerSupplyOutput powerSupplyOutputThatCanPowerDeviceAdded)
        {
            int powerGroupMaxSortOrder = 0;
            DomainDeviceBase powerSupplying = powerSupplyOutputThatCanPowerDeviceAdded.BelridorParent as DomainDeviceBase;
            TLinkNode tLinkNodeOfPowerSupplying = TLinkNode.GetTLinkNodeOfDevice(powerSupplyOutputThatCanPowerDeviceAdded.BelridorParent);

            if (powerSupplying.IsProcessor)
            {
                Link processorDefLink = powerSupplying.ObservableLinkNodes.Where((linknode) => linknode.AssociatedPowerSupplyOutput == powerSupplyOutputThatCanPowerDeviceAdded).FirstOrDefault().LinkAssignedTo as Link;
                if (processorDefLink.RequiresTTapLink && processorDefLink.TLink.ObservableChildTLinkNodes.Count > 0)
                {
                    tLinkNodeOfPowerSupplying = processorDefLink.TLink.ObservableChildTLinkNodes[0];
                }
                else
                {
                    return powerGroupMaxSortOrder;
                }
            }
            // The last entry's SortOrder is taken as the group's end, so the list is expected in
            // chain order. An empty group falls back to the supply node's own SortOrder.
            List<TLinkNode> listTLinkNode = tLinkNodeOfPowerSupplying.GetPowerGroupForPowerSupplyDevice();
            if (listTLinkNode.Count > 0)
            {
                powerGroupMaxSortOrder = listTLinkNode.Last().SortOrder;
            }
            else
            {
                powerGroupMaxSortOrder = tLinkNodeOfPowerSupplying.SortOrder;

            }
            return powerGroupMaxSortOrder;
        }

        /// <summary>
        /// Gets SortOrder of First device after TwoWayCCOs not connected to this PowerSupplying TLinkNode in same link.
        /// If powerSupplyingTLinkNode device has N power-supply output, then TwoWayCCOs of 'all the output' will be accounted,for Link Node Reference TTap.
        /// </summary>
        /// <param name="powerSupplyingTLinkNode">PowerSupplying device</param>
        /// <returns></returns>
        private int GetSortOrderOfFirstDeviceNotConnectedtToPowerSupplyingTLinkNode(TLinkNode powerSupplyingTLinkNode)
        {
            // Returns the larger of two bounds below the supply node: the SortOrder of the first
            // device-less node, and one less than the SortOrder of the first device not fed by
            // this supply. Each bound counts as 0 when its node is missing. Example: supply at 2,
            // unrelated device at 4, junction at 5: max(5, 3) = 5.
            int TwoWayCCOTlinkondexforRef = 0;

            TLinkNode TLinkNodeNotValue = (from tLinkNode in ObservableChildTLinkNodes
                                           where tLinkNode.SortOrder > powerSupplyingTLinkNode.SortOrder && tLinkNode.Device == null
                                           select tLinkNode).FirstOrDefault();

            TLinkNode tLinkNodewithoutPowerSupplyingSource = (from tLinkNode in ObservableChildTLinkNodes
                                                              where tLinkNode.SortOrder > powerSupplyingTLinkNode.SortOrder &&
                                                              tLinkNode.Device != null && (tLinkNode.Device.PowerSupplyOutputAssignedTo == null || tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent != powerSupplyingTLinkNode.Device)
                                                              select tLinkNode).FirstOrDefault();
            int SortOrdersmalles = 0;
            if (TLinkNodeNotValue != null)
            {
                SortOrdersmalles = TLinkNodeNotValue.SortOrder;
            }
            TwoWayCCOTlinkondexforRef = (tLinkNodewithoutPowerSupplyingSource != null) ? (tLinkNodewithoutPowerSupplyingSource.SortOrder - 1) : (0);
            //Assign the TlinkNode with Higher Value From Both of the Above Calculated Places,If they are not valid.
            return Math.Max(SortOrdersmalles, TwoWayCCOTlinkondexforRef);
        }

        /// <summary>
        /// Insertion index for a device that supplies power or needs none. On a DIN-rail panel it
        /// slots in among the same panel's nodes by LinkAssignedItemType. Otherwise it goes below
        /// the last power-supplying node of its area with an equal or lower item type, then further
        /// down past every power group that node feeds. When no such node exists, the
        /// first-of-its-kind rule decides.
        /// </summary>
        private int GetTLinkNodeIndexForPowerSupplyingDevice(DomainDeviceBase deviceAdded, short startIndex)
        {
            int sortOrder = 0;
            Enclosure parentEnclosure = deviceAdded.BelridorParent as Enclosure;
            if (parentEnclosure != null && parentEnclosure.IsQSDinRailPanel)
            {
                List<TLinkNode> qsincrailDevicesTLinkNodes = ChildTLinkNodes.Where(tLN => tLN.GetAssociatedDevice() != null && tLN.GetAssociatedDevice().BelridorParent.Equals(parentEnclosure)).ToList();
                if (qsincrailDevicesTLinkNodes.Count > 0)
                {
                    //if same itemType encountered while adding dinRail device then last tLinkNode of the dinRail device will be the sortOrder of the new addition
                    var nextDinRailDeviceTLinkNode = qsincrailDevicesTLinkNodes.FirstOrDefault(tLN =>
                        (int)tLN.GetAssociatedDevice().LinkAssignedItemType > (int)deviceAdded.LinkAssignedItemType);
                    if (nextDinRailDeviceTLinkNode == null)
                    {
                        //Device/Dinrail Device being added is the last device on QSDin Rail Panel.
                        return qsincrailDevicesTLinkNodes.Last().SortOrder + 1;
                    }
                    return nextDinRailDeviceTLinkNode.SortOrder;
                }
            }
            DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);
            // Skip(startIndex) limits the search to the manual-assignment window, and
            // LastOrDefault picks the matching node furthest down the chain.
            TLinkNode lastDeviceOfItsKindInThatArea = GetChildTLinkNodes().Skip(startIndex).LastOrDefault(tLinkNode => IsTLinkNodeBelongsToAreaOfDeviceAdded(areaOfDeviceAdded, tLinkNode) && IsPowerSupplyDevice(tLinkNode.Device) && (tLinkNode.Device.LinkAssignedItemType <= deviceAdded.LinkAssignedItemType));

            if (lastDeviceOfItsKindInThatArea != null)
            {
                sortOrder = lastDeviceOfItsKindInThatArea.SortOrder + 1;
                List<PowerSupplyOutput> powerSupplyOutputsToBeSearchedForSortOrder = new List<PowerSupplyOutput>();
                // For a processor only the output behind this chain's communication link counts;
                // for other devices every output is checked, and the furthest group end wins.
                if (lastDeviceOfItsKindInThatArea.Device.IsProcessor)
                {
                    // If its a processor, doing this because power rails are not looped. 
                    PowerSupplyOutput communicationLinkNode = GetCommunicationLinkForTLink().GetOwnerLinkNode().AssociatedPowerSupplyOutput;
                    if (communicationLinkNode != null)
                    {
                        powerSupplyOutputsToBeSearchedForSortOrder.Add(communicationLinkNode);
                    }
                }
                else
                {
                    powerSupplyOutputsToBeSearchedForSortOrder.AddRange(lastDeviceOfItsKindInThatArea.Device.ObservablePowerSupplyOutputs);
                }
                foreach (PowerSupplyOutput powerSupply in powerSupplyOutputsToBeSearchedForSortOrder)
                {
                    int maxSortOrderWithInPowerGroupAndParent = GetMaxSortOrderWithinPowerSupplyingGroupAndSameParent(powerSupply);
                    // Example: a candidate node at 4 gives 5; if one of its outputs already feeds
                    // nodes down to 7, the result becomes 8.
                    if (maxSortOrderWithInPowerGroupAndParent >= sortOrder)
                    {
                        sortOrder = maxSortOrderWithInPowerGroupAndParent + 1;
                    }
                }
            }
            else
            {
                //If there are no devices then place the device just below the Processor. Given it is powerSupplying device.
                sortOrder = GetTLinkNodeIndexForFirstDeviceOfItsKindInThatArea(deviceAdded, startIndex);
            }
            return sortOrder;
        }

        /// <summary>
        /// Gives this output to each eligible node of the same area in turn, while the output still
        /// reports room. A node that does not fit is skipped and the loop goes on, so a smaller
        /// device further down can still be fed. ToList fixes the candidates before any move.
        /// </summary>
        private void AssignPowerToPowerDrawingTLinkNodesOfSameArea(PowerSupplyOutput powerSupplyOutput, TLinkNode tLinkNodeAdded, bool needUpdateOfSortOrder, short powerAssignmentStartIndex)
        {
            DomainObjectBase areaOfDeviceAdded = tLinkNodeAdded.Device.GetAncestorObject(ObjectType.Area);
            TLinkNode lastPowerSupplyTLinkNode = tLinkNodeAdded;
            Link parentLink = GetAncestorObject(ObjectType.Link) as Link;
            var powerDrawingTLinks = ObservableChildTLinkNodes.Skip(powerAssignmentStartIndex).Where(tLinkNode => IsTLinkNodeBelongsToAreaOfDeviceAdded(areaOfDeviceAdded, tLinkNode) && CanTLinkNodeDrawPowerFromDeviceAdded(tLinkNodeAdded, tLinkNode, parentLink)).ToList();

            foreach (TLinkNode tLinkNode in powerDrawingTLinks)
            {
                if (powerSupplyOutput.IsRemainingPowerAvailableForDevice(tLinkNode.Device))
                {
                    powerSupplyOutput.AssignPowerDrawnDevice(tLinkNode.Device);
                    // Each reordered node is placed right after the previous one, building one
                    // unbroken run below the supply.
                    if (needUpdateOfSortOrder && tLinkNode.IsRearrangeRequiredBetweenTLinkNodes(tLinkNodeAdded, tLinkNode))
                    {
                        MoveTLinkNodeToDaisyChain(tLinkNode, (lastPowerSupplyTLinkNode.BelridorParent as TLink), (lastPowerSupplyTLinkNode.SortOrder + 1));
                        lastPowerSupplyTLinkNode = tLinkNode;
                    }
                }
            }
        }

        /// <summary>
        /// A node can draw power from the new device when it has a device that supplies nothing on
        /// this link, draws power, has no supply yet, and accepts the new device as its supply.
        /// </summary>
        private bool CanTLinkNodeDrawPowerFromDeviceAdded(TLinkNode tLinkNodeAdded, TLinkNode tLinkNode, Link parentLink)
        {
            return (tLinkNode.Device != null && tLinkNode.Device.GetChildPowerSupplyOutput(parentLink).Count == 0 && tLinkNode.Device.PowerDrawFromLink > 0 && tLinkNode.Device.PowerSupplyOutputAssignedTo == null && tLinkNode.Device.IsDeviceCompatibleWithPowerSupply(tLinkNodeAdded.Device));
        }

        /// <summary>
        /// Areas are compared by reference. A node without a device never matches.
        /// </summary>
        private bool IsTLinkNodeBelongsToAreaOfDeviceAdded(DomainObjectBase areaOfDeviceAdded, TLinkNode tLinkNode)
        {
            return tLinkNode.Device != null && areaOfDeviceAdded == tLinkNode.Device.GetAncestorObject(ObjectType.Area);
        }

        /// <summary>
        /// Entry point for placing a new device; the shared LinkAssignmentType picks the strategy.
        /// Automatic and area-level modes may assign power and return a computed position.
        /// Device-level manual mode appends at the end unless the device already has a supply. Any
        /// other value gives 0, the top of the chain.
        /// </summary>
        public int GetIndexOfTLinkNodeAfterAssigningPower(DomainDeviceBase deviceAdded)
        {
            int indexForTLinkNodeToBeAdded = 0;
            if (LinkAssignmentType == LinkAssignmentType.AutoAssignment)
            {
                indexForTLinkNodeToBeAdded = GetIndexOfTLinkNodeAfterAssigningPowerWithAutoAssignment(deviceAdded, 0);
            }
            else if (LinkAssignmentType == LinkAssignmentType.AreaLevelManualAssignment)
            {
                indexForTLinkNodeToBeAdded = GetIndexOfTLinkNodeAfterAssigningPowerWithAutoAssignment(deviceAdded, TLink.LinkAssignmentStartIndex);
            }
            else if (LinkAssignmentType == LinkAssignmentType.DeviceLevelManualAssignment)
            {
                indexForTLinkNodeToBeAdded = GetIndexOfTLinkNodeAfterAssigningPowerWithOutAutoAssignment(deviceAdded);
            }
            return indexForTLinkNodeToBeAdded;
        }

        /// <summary>
        /// Supplying devices, and devices that neither supply nor draw power, use the
        /// supplying-device rule. Unpowered drawers get a position from the drawing-device rule,
        /// which also assigns their power. Drawers that already have a supply go below that supply
        /// by their place in its drawn list. A drawer on a link with SkipReordering set gets 0.
        /// </summary>
        private int GetIndexOfTLinkNodeAfterAssigningPowerWithAutoAssignment(DomainDeviceBase deviceAdded, short startIndex)
        {
            int indexForTLinkNodeToBeAdded = 0;
            Link parentLink = BelridorParent as Link;
            if (IsPowerSupplyDevice(deviceAdded) ||
                (deviceAdded.GetChildPowerSupplyOutput(parentLink).Count == 0 && deviceAdded.PowerDrawFromLink == 0))
            {
                indexForTLinkNodeToBeAdded = GetTLinkNodeIndexForPowerSupplyingDevice(deviceAdded, startIndex);
            }
            else if (deviceAdded.GetChildPowerSupplyOutput(parentLink).Count == 0
                && deviceAdded.PowerDrawFromLink > 0
                && !parentLink.SkipReordering)
            {
                if (deviceAdded.PowerSupplyOutputAssignedTo == null)
                {
                    //Do not auto assign power, if the parentLink is in the middle of re-ordering
                    indexForTLinkNodeToBeAdded = GetTLinkNodeIndexForPowerDrawingDevice(deviceAdded, startIndex);
                }
                else
                {
                    TLinkNode powerSupplyDeviceTLinkNode = TLinkNode.GetTLinkNodeOfDevice(deviceAdded.PowerSupplyOutputAssignedTo.BelridorParent);
                    int currentSortOrderOfTLinkNode = powerSupplyDeviceTLinkNode.SortOrder;
                    // For a DIN-rail supply the position counts from the last node of its device
                    // group, not from the supply node. Example: group ends at 8 and the device is
                    // second in the output's drawn list: 8 + 1 + 1 = 10.
                    if (powerSupplyDeviceTLinkNode.IsDinRailTlinkNode)
                    {
                        currentSortOrderOfTLinkNode = powerSupplyDeviceTLinkNode.GetAllTLinkNodesOfParentDeviceGroup().Last().SortOrder;
                    }
                    indexForTLinkNodeToBeAdded = currentSortOrderOfTLinkNode + deviceAdded.PowerSupplyOutputAssignedTo.ObservableAssignedPowerDrawnDevices.IndexOf(deviceAdded) + 1;
                }
            }
            return indexForTLinkNodeToBeAdded;
        }

        /// <summary>
        /// The default is the end of the chain. An unpowered drawer is offered the output nearest
        /// to the last node, and it is assigned only if that output has room and is compatible; the
        /// position stays at the end either way. A drawer that already has a supply goes right
        /// after its supply node.
        /// </summary>
        private int GetIndexOfTLinkNodeAfterAssigningPowerWithOutAutoAssignment(DomainDeviceBase deviceAdded)
        {
            int indexForTLinkNodeToBeAdded = ObservableChildTLinkNodes.Count;
            Link parentLink = BelridorParent as Link;
            if (!IsPowerSupplyDevice(deviceAdded) && deviceAdded.GetChildPowerSupplyOutput(parentLink).Count == 0
                && deviceAdded.PowerDrawFromLink > 0
                && !parentLink.SkipReordering)
            {
                if (deviceAdded.PowerSupplyOutputAssignedTo == null)
                {
                    if (ObservableChildTLinkNodes.Count > 0)
                    {
                        PowerSupplyOutput lastPowerSupply = GetCompatiblePowerSupplyOutput(deviceAdded, indexForTLinkNodeToBeAdded - 1);
                        if (null != lastPowerSupply &&
                            lastPowerSupply.IsRemainingPowerAvailableForDevice(deviceAdded) &&
                            deviceAdded.IsDeviceCompatibleWithPowerSupply(lastPowerSupply.BelridorParent as DomainDeviceBase))
                        {
                            lastPowerSupply.AssignPowerDrawnDevice(deviceAdded);
                        }
                    }
                }
                else
                {
                    TLinkNode powerTLinkNode = TLinkNode.GetTLinkNodeOfDevice(deviceAdded.PowerSupplyOutputAssignedTo.BelridorParent);

                    indexForTLinkNodeToBeAdded = powerTLinkNode.SortOrder + 1;
                }
            }
            return indexForTLinkNodeToBeAdded;
        }

        /// <summary>
        /// Placement for an unpowered power-drawing device. If its area, from startIndex on, has
        /// power-supplying nodes, the same-area rule is tried; otherwise a supply in an earlier
        /// area. If neither gives a positive index, the first-of-its-kind rule is used. On links
        /// flagged IsShadePowerLink or IsFirstLinkOfQP2, SGRX devices do not count as same-area
        /// supplies.
        /// </summary>
        private int GetTLinkNodeIndexForPowerDrawingDevice(DomainDeviceBase deviceAdded, short startIndex)
        {
            int index = 0;
            DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);
            Link parentLink = BelridorParent as Link;
            IEnumerable<TLinkNode> devicesInSameAreaAndPowerSupplyingDevices = GetChildTLinkNodes().Skip(startIndex).Where(tLinkNode => IsTLinkNodeBelongsToAreaOfDeviceAdded(areaOfDeviceAdded, tLinkNode) && IsPowerSupplyDevice(tLinkNode.Device));
            if (parentLink.IsShadePowerLink || parentLink.IsFirstLinkOfQP2)
            {
                devicesInSameAreaAndPowerSupplyingDevices = devicesInSameAreaAndPowerSupplyingDevices.Where(tlinkNode => tlinkNode.Device.ObjectType != ObjectType.SGRX);
            }
            if (devicesInSameAreaAndPowerSupplyingDevices.Count() > 0)
            {
                index = GetTLinkNodeIndexForPowerDrawingDeviceWhichHavePowerSupplyingDeviceInSameArea(deviceAdded, devicesInSameAreaAndPowerSupplyingDevices, startIndex);
            }
            else
            {
                index = GetTLinkNodeIndexForPowerDrawingDeviceWhichHavePowerSupplyingDeviceInPreviousArea(deviceAdded, startIndex);
                // A result of 0 from the previous-area search means no power was assigned, so the
                // device only gets a position here.
                if (index <= 0)
                {
                    //If there are no devices then place the device just below the Processor
                    index = GetTLinkNodeIndexForFirstDeviceOfItsKindInThatArea(deviceAdded, startIndex);
                }

            }
            return index;
        }

        //This method serves three purposes,
        //1. When the device is added to the link using drag and drop or power menu. To assign the power it 
        //needs the index at which power was last assigned,
        //2. copy paste
        //3. Database migration when power information is not present
        private PowerSupplyOutput GetCompatiblePowerSupplyOutput(DomainDeviceBase deviceAdded, int index)
        {
            // A device whose parent is a ControlStation looks for the lowest non-shade output with
            // room, and a shade-enclosure device for the lowest shade-enclosure one. Anything
            // else, or a search that finds nothing, falls back to the output nearest the node at
            // index, so index must be a valid child position.
            PowerSupplyOutput compatiblePowerSupplyOutput = null;

            //For IO shades, the power should be taken priority.Case when some IO sensors are before the shade

            if (deviceAdded.BelridorParent is ControlStation) //CaseshadeType could be maroShade and powerSupply still can be IO shade).
            {
                // When deviceAdded is shade or device to get power not needed,get the nearestPowerSupply output which can power the IO Shade.
                compatiblePowerSupplyOutput = GetNonShadePowerSupplyPowerSupplyOutput(deviceAdded);
            }
            else if (deviceAdded.IsShadeEnclosureDevice())
            {
                // When deviceAdded is shade or device to get power not needed,get the nearestPowerSupply output which can power the IO Shade.
                compatiblePowerSupplyOutput = GetNearestShadePowerSupplyPowerSupplyOutput(deviceAdded);
            }
            if (compatiblePowerSupplyOutput == null)
            {
                // Unlike the two targeted searches, this fallback checks neither room nor
                // compatibility; the callers test both before assigning.
                compatiblePowerSupplyOutput = ObservableChildTLinkNodes[index].GetNearestPowerSupplyOutputFromCurrentNode(deviceAdded);
            }
            return compatiblePowerSupplyOutput;
        }

        /// <summary>
        /// Scans the chain bottom up, asking each node for its nearest output. It returns the first
        /// output whose device is not a shade enclosure, has room, and is compatible with the
        /// device. Null when none qualifies.
        /// </summary>
        private PowerSupplyOutput GetNonShadePowerSupplyPowerSupplyOutput(DomainDeviceBase deviceAdded)
        {
            foreach (TLinkNode tlinkNode in ObservableChildTLinkNodes.Reverse())
            {
                PowerSupplyOutput tempPowerSupplyOutput = tlinkNode.GetNearestPowerSupplyOutputFromCurrentNode(deviceAdded);
                if (tempPowerSupplyOutput != null)
                {
                    DomainDeviceBase powerSupplyDevice = (DomainDeviceBase)tempPowerSupplyOutput.BelridorParent;
                    if (powerSupplyDevice.DeviceClassType != DeviceClassType.ShadeEnclosureDevice && tempPowerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceAdded) && deviceAdded.IsDeviceCompatibleWithPowerSupply(powerSupplyDevice))
                    {
                        return tempPowerSupplyOutput;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Mirror of the search above that accepts only outputs on shade-enclosure devices.
        /// </summary>
        private PowerSupplyOutput GetNearestShadePowerSupplyPowerSupplyOutput(DomainDeviceBase deviceAdded)
        {
            foreach (TLinkNode tlinkNode in ObservableChildTLinkNodes.Reverse())
            {
                PowerSupplyOutput tempPowerSupplyOutput = tlinkNode.GetNearestPowerSupplyOutputFromCurrentNode(deviceAdded);
                if (tempPowerSupplyOutput != null)
                {
                    DomainDeviceBase powerSupplyDevice = (DomainDeviceBase)tempPowerSupplyOutput.BelridorParent;
                    if (tempPowerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceAdded) && deviceAdded.IsDeviceCompatibleWithPowerSupply(powerSupplyDevice) && powerSupplyDevice.DeviceClassType == DeviceClassType.ShadeEnclosureDevice)
                    {
                        return tempPowerSupplyOutput;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries a non-shade output first for control-station devices. Otherwise it takes the first
        /// output, over the same-area supplies in chain order, that has room and is compatible,
        /// skipping one when the device's current supply is already a device on this link. On
        /// success the device is assigned to that output and placed below the output's power group.
        /// </summary>
        private int GetTLinkNodeIndexForPowerDrawingDeviceWhichHavePowerSupplyingDeviceInSameArea(DomainDeviceBase deviceAdded, IEnumerable<TLinkNode> tLinkNodesOfSameArea, short startIndex)
        {
            int index = 0;
            // The Device was added to the link where there were one or more power supplying device in the same area as the device added
            //Loop through the power supplying devices that are same as the area of the device added
            PowerSupplyOutput compatiblePowerSupplyOutput = null;

            //For IO shades, the power should be taken priority.Case when some IO sensors are before the shade
            Link parentLink = BelridorParent as Link;
            if (deviceAdded.BelridorParent is ControlStation)
            {
                compatiblePowerSupplyOutput = GetNonShadePowerSupplyPowerSupplyOutput(deviceAdded);
            }
            if (compatiblePowerSupplyOutput == null)
            {
                foreach (TLinkNode originalStartLinkNode in tLinkNodesOfSameArea)
                {
                    IEnumerable<PowerSupplyOutput> powerSupplyOutputOfTLinkNode = originalStartLinkNode.Device.GetChildPowerSupplyOutput(parentLink);
                    foreach (PowerSupplyOutput availablePowerSupplyOutput in powerSupplyOutputOfTLinkNode)
                    {
                        if (availablePowerSupplyOutput.IsRemainingPowerAvailableForDevice(deviceAdded)
                            && deviceAdded.PowerDrawFromLink > 0
                            && deviceAdded.IsDeviceCompatibleWithPowerSupply(originalStartLinkNode.Device))
                        {
                            if (deviceAdded.PowerSupplyOutputAssignedTo == null || !(parentLink.DevicesOnLink.Contains((DomainDeviceBase)deviceAdded.PowerSupplyOutputAssignedTo.BelridorParent)))
                            {
                                compatiblePowerSupplyOutput = availablePowerSupplyOutput;
                                break;
                            }
                        }
                    }
                    if (compatiblePowerSupplyOutput != null)
                    {
                        break;
                    }
                }
            }
            if (compatiblePowerSupplyOutput != null)
            {
                compatiblePowerSupplyOutput.AssignPowerDrawnDevice(deviceAdded);
                index = GetMaxSortOrderWithinPowerSupplyingGroupAndSameParent(compatiblePowerSupplyOutput) + 1;
            }
            else
            {
                //trying to assign power to the previous power supply device which is connected in some previous area.
                index = GetTLinkNodeIndexForPowerDrawingDeviceWhichHavePowerSupplyingDeviceInPreviousArea(deviceAdded, startIndex);
                // Fallback without power: the device goes after the last node of the same DIN-rail
                // panel, or else after the last same-area node that has no supply and an equal or
                // lower item type, then past that node's power groups. With no such node, the
                // first-of-its-kind rule runs from index 0 rather than startIndex.
                if (index <= 0)
                {
                    //if index <=0 then there is no previous power supply to which we connect deviceAdded
                    DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);

                    TLinkNode deviceInSameAreaExcludingShades = null;

                    Enclosure parentEnclosure = deviceAdded.BelridorParent as Enclosure;
                    if (parentEnclosure != null && parentEnclosure.IsQSDinRailPanel)
                    {
                        //for Qs In RailEnclosures
                        TLinkNode tlinknodeInSameEnclosure = ChildTLinkNodes.LastOrDefault(tLN => tLN.GetAssociatedDevice() != null && tLN.GetAssociatedDevice().BelridorParent.Equals(parentEnclosure));
                        deviceInSameAreaExcludingShades = tlinknodeInSameEnclosure != null ? tlinknodeInSameEnclosure : deviceInSameAreaExcludingShades;
                    }

                    if (deviceInSameAreaExcludingShades == null)
                    {
                        //standard associations
                        deviceInSameAreaExcludingShades =
                         GetChildTLinkNodes().LastOrDefault(tLinkNode =>
                            IsTLinkNodeBelongsToAreaOfDeviceAdded(areaOfDeviceAdded, tLinkNode)
                            && (tLinkNode.Device.LinkAssignedItemType <= deviceAdded.LinkAssignedItemType)
                            && (tLinkNode.Device.PowerSupplyOutputAssignedTo == null)
                              );
                    }
                    if (deviceInSameAreaExcludingShades != null)
                    {
                        // Example: a node at 6 whose output feeds nodes down to 9 gives 10; if its
                        // outputs feed nothing below 6, the result stays 7.
                        index = deviceInSameAreaExcludingShades.SortOrder + 1;
                        //select the max sort order of the power supplying device of device in same area
                        foreach (PowerSupplyOutput availablePowerSupplyOutput in deviceInSameAreaExcludingShades.Device.ObservablePowerSupplyOutputs)
                        {
                            int powerGroupMaxSortOrder = GetMaxSortOrderWithinPowerSupplyingGroupAndSameParent(availablePowerSupplyOutput);

                            if (powerGroupMaxSortOrder >= index)
                            {
                                index = powerGroupMaxSortOrder + 1;
                            }
                        }
                    }
                    else
                    {
                        //Also trying to assign power to devices who doesn't have any device in the area to power supply
                        index = GetTLinkNodeIndexForFirstDeviceOfItsKindInThatArea(deviceAdded, 0);
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Looks for a supply above the device's area. It starts from the position just before the
        /// area's first node, or before the first-of-its-kind slot when the area has no nodes, and
        /// takes the nearest compatible output from there. Returns 0 without assigning anything
        /// when the chain is empty or no output qualifies.
        /// </summary>
        private int GetTLinkNodeIndexForPowerDrawingDeviceWhichHavePowerSupplyingDeviceInPreviousArea(DomainDeviceBase deviceAdded, short startIndex)
        {
            int index = 0;
            if (ObservableChildTLinkNodes.Count > 0)
            {
                DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);
                //searching for the last tlink node before the area or startIndex and getting index with the compatible powerSupply
                IEnumerable<TLinkNode> devicesInSameArea =
                        from tLinkNode in ObservableChildTLinkNodes.Skip(startIndex)
                        where IsTLinkNodeBelongsToAreaOfDeviceAdded(areaOfDeviceAdded, tLinkNode)
                        select tLinkNode;

                int smallestIndexInOtherArea = 0;
                if (devicesInSameArea.Count() > 0)
                {
                    // Example: the area starts at sort order 5, so the search begins at node 4. An
                    // area starting at 0 gives -1, which sends the search to the node above this
                    // branch's junction in the parent chain.
                    smallestIndexInOtherArea = devicesInSameArea.First().SortOrder - 1;
                }
                else
                {
                    smallestIndexInOtherArea = GetTLinkNodeIndexForFirstDeviceOfItsKindInThatArea(deviceAdded, startIndex) - 1;
                }
                PowerSupplyOutput powerSupplyOutputInPreviousArea = null;
                //we will get here only if we don't have a device in same area before the current area
                if (smallestIndexInOtherArea < 0)
                {
                    // This means dest and source link are same,index 0 is blocked by link node,hence getting parent TLinkNode
                    TLinkNode tlinkNode = BelridorParent as TLinkNode;
                    if (tlinkNode != null && tlinkNode.TLinkNodeType == TLinkNodeType.Link)
                    {
                        powerSupplyOutputInPreviousArea = (((TLink)tlinkNode.BelridorParent).ObservableChildTLinkNodes[(tlinkNode.SortOrder - 1)]).GetNearestPowerSupplyOutputFromCurrentNode(deviceAdded);
                    }
                }
                else
                {
                    powerSupplyOutputInPreviousArea = GetCompatiblePowerSupplyOutput(deviceAdded, smallestIndexInOtherArea);
                }
                if (powerSupplyOutputInPreviousArea != null && powerSupplyOutputInPreviousArea.IsRemainingPowerAvailableForDevice(deviceAdded) && deviceAdded.PowerDrawFromLink > 0 && deviceAdded.IsDeviceCompatibleWithPowerSupply(powerSupplyOutputInPreviousArea.BelridorParent as DomainDeviceBase))
                {
                    powerSupplyOutputInPreviousArea.AssignPowerDrawnDevice(deviceAdded);
                    // On success the device is placed below the chosen output's power group, which
                    // can lie in an earlier area.
                    index = GetMaxSortOrderWithinPowerSupplyingGroupAndSameParent(powerSupplyOutputInPreviousArea) + 1;
                }
            }
            return index;
        }

        /// <summary>
        /// Looks for the first unpowered node from startIndex, leaving out SGRX devices and devices
        /// for which IsDefaultShadePowerSupplyOfQP4 holds. A node matches when it is in the same
        /// area with a higher item type, or when CompareDeviceByCalculatedSortOrder ranks it after
        /// the new device. The new device takes the matched node's place.
        /// </summary>
        private int GetTLinkNodeIndexForFirstDeviceOfItsKindInThatArea(DomainDeviceBase deviceAdded, short startIndex = 0)
        {
            int index = 0;
            DomainObjectBase areaOfDeviceAdded = deviceAdded.GetAncestorObject(ObjectType.Area);
            TLinkNode firstDeviceInMyDevicesItemTypeGroup = null;
            foreach (TLinkNode tlinkNode in GetChildTLinkNodes().Skip(startIndex)
                 .Where(tLinkNode => tLinkNode.Device != null //When we uncheck mulitplePowerSupplyPerArea
                                && tLinkNode.Device.ObjectType != ObjectType.SGRX && !IsDefaultShadePowerSupplyOfQP4(tLinkNode.Device)))
            {
                Area deviceAreaAsOwner = (Area)tlinkNode.Device.GetAncestorObject(ObjectType.Area);

                if (tlinkNode.Device.PowerSupplyOutputAssignedTo == null)
                {
                    //Does not draw power from any power supply. Knowing conditions for both devices been non(power supplying) or both been power supplying is enough.
                    if ((deviceAreaAsOwner.Id == areaOfDeviceAdded.Id) && tlinkNode.Device.LinkAssignedItemType > deviceAdded.LinkAssignedItemType)
                    {
                        //Power supplying device preferences from onboard to care light to shade to dinrail devices
                        firstDeviceInMyDevicesItemTypeGroup = tlinkNode;
                        break;
                    }
                    else if(tlinkNode.Device.CompareDeviceByCalculatedSortOrder(deviceAdded) > 0)
                    {
                        firstDeviceInMyDevicesItemTypeGroup = tlinkNode;
                        break;
                    }
                }
            }
            if (firstDeviceInMyDevicesItemTypeGroup != null)
            {
                // DIN-rail nodes move as a block, so the insertion point is the first node of the
                // block, not the matched node.
                if (firstDeviceInMyDevicesItemTypeGroup.IsDinRailTlinkNode)
                {
                    //wont arise case, 'no power' ->'power' dinrailgroup, we will handle linkReordering on powerSupplyAssigned to it.
                    index = firstDeviceInMyDevicesItemTypeGroup.GetAllTLinkNodesOfParentDeviceGroup().First().SortOrder;
                }
                else
                {
                    index = firstDeviceInMyDevicesItemTypeGroup.SortOrder;
                }

            }
            else
            {
                // No later-ranked node was found, so the device is appended. Example: in a chain
                // of 12 nodes the result is 12.
                index = ObservableChildTLinkNodes.Count;
            }
            return index;
        }

        /// <summary>
        /// A device counts as supplying power when it has outputs on this TLink's parent Link (null
        /// when this is a branch chain), when it is a SmartbridgePro fed by a device-specific
        /// plug-in output, or when its class is SmartbridgeProWithPowerSupplyPlugIn.
        /// </summary>
        private bool IsPowerSupplyDevice(DomainDeviceBase device)
        {
            return device.GetChildPowerSupplyOutput(BelridorParent as Link).Count > 0 ||
                (device.DeviceClassType == DeviceClassType.SmartbridgePro && device.PowerSupplyOutputAssignedTo != null && device.PowerSupplyOutputAssignedTo.IsDeviceSpecificPluginPowerSupplyOutput) || (device.DeviceClassType == DeviceClassType.SmartbridgeProWithPowerSupplyPlugIn);
        }

        /// <summary>
        /// True for any EnclosureDevice whose enclosure model has EnclosureType.QuiikTenTwelve. Its
        /// only use is to leave such devices out of the first-of-its-kind search.
        /// </summary>
        private bool IsDefaultShadePowerSupplyOfQP4(DomainDeviceBase device)
        {
            bool isDefaultShadePowerSupplyOfQP4 = false;
            EnclosureDevice enclosureDevice = device as EnclosureDevice;
            if (enclosureDevice != null && (enclosureDevice.BelridorParent as Enclosure).ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.QuiikTenTwelve)
            {
                isDefaultShadePowerSupplyOfQP4 = true;
            }
            return isDefaultShadePowerSupplyOfQP4;
        }

        /// <summary>
        /// Gets the Communication link for TLink
        ///A TLink can have links as its direct child of itselft as its grand child in case of a L1XX producct processor
        /// </summary>
        public Link GetCommunicationLinkForTLink()
        {
            // Walks up BelridorParent until it reaches a Link, so it works from a branch at any
            // depth. Returns null if the parents run out first.
            Link commLink = null;
            DomainObjectBase parentObject = BelridorParent;

            while (parentObject != null && parentObject.ObjectType != ObjectType.Link)
            {
                parentObject = parentObject.BelridorParent;
            }
            if (parentObject != null)
            {
                commLink = parentObject as Link;
            }

            return commLink;
        }

        #endregion T-Tap methods

        #region Graphical object methods
        /// <summary>
        /// Adds a device-less node with the localized default name at insertIndex through the
        /// command path, then creates its graphic on the given sheet, which must not be null.
        /// </summary>
        internal TLinkNode AddNewTLinkNodeAndAssociatedGraphicalObjectInternal(int insertIndex, GraphicalSheet graphicalSheet)
        {
            TLinkNode newTLinkNode = AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.newTlinkNodeName), insertIndex, null);
            if (newTLinkNode != null)
            {
                graphicalSheet.AddNewChildInternal(GraphicalItemType.TLinkNode, newTLinkNode);
            }

            return newTLinkNode;
        }

        /// <summary>
        /// To get the devices connected in between two device, ttapped to the power Rails.
        /// </summary>
        /// <param name="deviceTLinkNode">the starting deviceTLinkNode</param>
        /// <param name="nextDeviceTLinkNode">the ending deviceTLinkNode</param>
        /// <param name="isCalledForReferenceCreation">indicates whether this method is called during reference creation or graphical line reorder</param>
        /// <returns>the list of tlinkNode ttapped between deviceTLinkNode and nextDeviceTLinkNode</returns>
        private IEnumerable<TLinkNode> GetAffectedTTapsBetween(TLinkNode deviceTLinkNode, TLinkNode nextDeviceTLinkNode, bool isCalledForReferenceCreation)
        {
            // Returns the device-less visible nodes lying strictly between two device nodes by
            // SortOrder. Their branch starts are added too, except when building references; then
            // they are added only if both devices share one Enclosure parent whose type
            // IsDeviceContainer. If either node lacks a device, the result is empty.
            List<TLinkNode> collectionOfTlinkNode = new List<TLinkNode>();
            if (deviceTLinkNode.GetAssociatedDevice() != null && nextDeviceTLinkNode.GetAssociatedDevice() != null)
            {
                //Picking up TLinkNodes of ShadeGroup - TLinkNode of SGRX of Power rail of ShadeGroup
                IEnumerable<TLinkNode> affectedSibilings = ChildTLinkNodesWithoutShades.Where(node => node.GetAssociatedDevice() == null && node.SortOrder > deviceTLinkNode.SortOrder && node.SortOrder < nextDeviceTLinkNode.SortOrder);
                collectionOfTlinkNode.AddRange(affectedSibilings);
                // Example: devices at 2 and 6 with junctions at 3 and 5: the result is 3, 5 and
                // the first visible node of each of their branches.
                if (!isCalledForReferenceCreation || (deviceTLinkNode.GetAssociatedDevice().BelridorParent == nextDeviceTLinkNode.GetAssociatedDevice().BelridorParent &&
                    deviceTLinkNode.GetAssociatedDevice().BelridorParent is Enclosure && ((Enclosure)deviceTLinkNode.GetAssociatedDevice().BelridorParent).ModelInfo.EnclosureInfo.EnclosureType.IsDeviceContainer()))
                {
                    //Care lights have default TLinkNode as Tee connection.
                    //Picking up TLinkNodes of TLinkNode of Shade - TLinkNode of default Care light power 
                    foreach (TLink childTLink in affectedSibilings.SelectMany(tlinkNode => tlinkNode.ObservableChildTLinks).Where(tlink => tlink.ChildTLinkNodesWithoutShades.Count > 0))
                    {
                        collectionOfTlinkNode.Add(childTLink.ChildTLinkNodesWithoutShades.First());
                    }
                }
            }
            return collectionOfTlinkNode;
        }

        /// <summary>
        /// manage the powersupply and tlinkNode order for enclosureDevice after the shade autoassign
        /// </summary>
        /// <param name="enclosureDevice"></param>
        internal void ManageLinkNodeOrderAfterShadeAutoAssignment(EnclosureDevice enclosureDevice)
        {
            // Runs only for an enclosure device that already has a supply, and only when that
            // supply's node holds no branch chains; otherwise nothing moves.
            if (enclosureDevice.PowerSupplyOutputAssignedTo != null)
            {
                TLinkNode shadeTLinkNode = TLinkNode.GetTLinkNodeOfDevice(enclosureDevice);
                TLinkNode powerSupplyingTLinkNode = TLinkNode.GetTLinkNodeOfDevice(enclosureDevice.PowerSupplyOutputAssignedTo.BelridorParent);
                //If power supply doesn't have any power drawing device on this link. Eg:QP isn't power drawing on this link
                if ((powerSupplyingTLinkNode != null && powerSupplyingTLinkNode.ObservableChildTLinks.Count == 0))
                {
                    //sorting the tlinkNode's considering the deivce power should be above power drawing device
                    TLinkNode firstDevicesNotConnectedToPowerSupplyingTLinkNode = ObservableChildTLinkNodes.FirstOrDefault(tLinkNode => tLinkNode.Device != null &&
                        tLinkNode.SortOrder > powerSupplyingTLinkNode.SortOrder && (tLinkNode.Device.PowerSupplyOutputAssignedTo == null || !
                        (tLinkNode.Device.PowerSupplyOutputAssignedTo.BelridorParent == powerSupplyingTLinkNode.Device)));
                    // Example: supply node at 3 and the first later device fed by another supply
                    // at 6: the shade moves to 6, just above that device. With no such device it
                    // goes to 4.
                    int indexForPowerSupplyingDevice = firstDevicesNotConnectedToPowerSupplyingTLinkNode != null ? firstDevicesNotConnectedToPowerSupplyingTLinkNode.SortOrder : powerSupplyingTLinkNode.SortOrder + 1;
                    MoveTLinkNodeToDaisyChain(shadeTLinkNode, this, indexForPowerSupplyingDevice); //sorting the tlink nodes' according to the deivce power
                }
            }
        }
        /// <summary>
        /// Rebuilds this chain from scratch for older databases. All nodes are deleted, then the
        /// devices on the parent link are added back in DevicesOnLink order.
        /// IsTLinkRearrangementForOlderDatabasesInProgress stays true for the whole rebuild.
        /// </summary>
        internal void ManageTLinkForDatabaseWithoutOrderOnCommunicationLink()
        {
            Link parentLink = BelridorParent as Link;
            parentLink.IsTLinkRearrangementForOlderDatabasesInProgress = true;
            ChildTLinkNodes.DeleteAll();
            if (parentLink != null)
            {
                // ToList copies the devices before any node is added, so adding nodes does not
                // affect the loop.
                IEnumerable<DomainDeviceBase> reOrderLinkAssignablesOnCommLink = parentLink.DevicesOnLink.OfType<DomainDeviceBase>().ToList().AsReadOnly();
                int linkNodeIndex = 0;
                foreach (DomainDeviceBase deviceWithPowerInfo in reOrderLinkAssignablesOnCommLink)
                {
                    // Devices that do not draw from a power-supplying chain are appended to this
                    // chain one after another.
                    if (!deviceWithPowerInfo.IsDeviceDrawingPowerFromPowerSupplyingTLink)
                    {
                        AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.newTlinkNodeName), linkNodeIndex, deviceWithPowerInfo);
                        linkNodeIndex++;
                    }
                    else
                    {
                        PowerSupplyOutput powerSupplyOutput = deviceWithPowerInfo.PowerSupplyOutputAssignedTo;
                        int powerTLinkFinalIndex = powerSupplyOutput.ObservableAssignedPowerDrawnDevices.IndexOf(deviceWithPowerInfo);

                        // Among the branch chains under the supply device's node, picks the
                        // PowerSupplyTLink that belongs to this exact output, matched by Id. The
                        // device is added there only if it has a link node on the communications
                        // master, or if its first link matches the processor's.
                        PowerSupplyTLink powerTLink = TLinkNode.GetTLinkNodeOfDevice(powerSupplyOutput.BelridorParent as DomainObjectBase).ObservableChildTLinks.Where(powerSupplyTLink => (powerSupplyTLink as PowerSupplyTLink).PowerSupplyOutput.Id == powerSupplyOutput.Id).First() as PowerSupplyTLink;
                        DomainDeviceBase processor = (powerTLink.BelridorParent as TLinkNode).Device;

                        //IF the device has the communication link information then lets just get the default Communication link into the package,
                        //or if the power supplying and power consumming device both have the Same Port Type then  lets just get the default Communication link into the package.
                        //Same Port Information on West , RA2 , Network port then there is no need to have a default service tablet port.
                        if (deviceWithPowerInfo.LinkNodeOnCommunicationsMasterDevice != null
                            || deviceWithPowerInfo.ChildLinkNodes[0].LinkAssignedTo == processor.ChildLinkNodes[0].LinkAssignedTo)
                        {
                            powerTLink.AddNewTLinkNode(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.newTlinkNodeName), powerTLinkFinalIndex, deviceWithPowerInfo);
                        }
                    }
                }
            }
            parentLink.IsTLinkRearrangementForOlderDatabasesInProgress = false;
        }
        #endregion
        /// <summary>
        /// Returns the TlinkNode of the Powersupply that provides power to the Device associated to the specific TLinkNode
        /// </summary>
        /// <param name="tLinkNode"></param>
        /// <returns></returns>
        internal TLinkNode GetTLinkNodeofFirstPowerSupplyDevice(TLinkNode tLinkNode)
        {
            // Finds the node's supply by asking the node just above it for its nearest output,
            // then maps that output's device back to its node. Null when no output is found.
            TLinkNode powerSupplyingTLinkNode = null;
            PowerSupplyOutput firstCompatiblePowerSupplyOutput = null;
            int index = this.ChildTLinkNodes.IndexOf(tLinkNode) - 1;
            if (index < 0)
            {
                TLinkNode tlinkNode = tLinkNode.BelridorParent as TLinkNode;
                if (tlinkNode != null && tlinkNode.TLinkNodeType == TLinkNodeType.Link)
                {
                    firstCompatiblePowerSupplyOutput = (((TLink)tlinkNode.BelridorParent).ObservableChildTLinkNodes[(tlinkNode.SortOrder - 1)]).GetNearestPowerSupplyOutputFromCurrentNode();
                }
            }
            else
            {
                firstCompatiblePowerSupplyOutput = this.ObservableChildTLinkNodes[index].GetNearestPowerSupplyOutputFromCurrentNode();
            }
            if (firstCompatiblePowerSupplyOutput != null)
            {
                DomainDeviceBase powerSupplyOutputDevice = (firstCompatiblePowerSupplyOutput.BelridorParent as DomainDeviceBase);
                Link link = (Link)tLinkNode.GetAncestorObject(ObjectType.Link);
                // Passing the link limits the lookup to the node's own communication link.
                powerSupplyingTLinkNode = TLinkNode.GetTLinkNodeOfDevice(powerSupplyOutputDevice, link);
            }
            return powerSupplyingTLinkNode;
        }

        #region Delete link node
        /// <summary>
        /// Removes the node from this chain's list without deleting it; the caller chooses whether
        /// the list-changed event is raised.
        /// </summary>
        internal void RemoveTLinkNodeWithoutDelete(TLinkNode tLinkNode, bool suppressListchangedEvent)
        {
            this.ChildTLinkNodes.RemoveItemWithoutDelete(tLinkNode, suppressListchangedEvent);
        }
        #endregion Delete link node
        #endregion public methods
    }
}
