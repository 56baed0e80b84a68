/*
 * Models a wireless link whose radio channel, PAN identifier, extended PAN id and network master
 * key either come from PegasusLinkNetworkCredentialGenerator or are read back from a database
 * reader, and are written out through an IWriter by column name. Instances come only from the
 * static Create or CreateFromReader factories, because both constructors are private. Assignment
 * logic works over the nodes from GetAssignedLinkNodes and skips the owner node, so zone counts,
 * cloning and moving assignments all act on non-owner members. Channel changes go through
 * SetPropertyInternal, which runs business-rule prevalidation first and then refreshes link colors
 * and the drawings of connected devices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class PegasusLink : Link, IGloballyUniquelyIdentifiable, IInstanceDataProvider<PegasusLinkInstanceData>
    {
        #region Ctor

        /// <summary>
        /// Used only by CreateFromReader; the credential fields stay null until
        /// InitializeFromDatabase fills them, and ObjectType is set here because the base
        /// constructor that takes it is not called.
        /// </summary>
        private PegasusLink()
        {
            ObjectType = ObjectType.PegasusLink;
        }

        private PegasusLink(string name, LinkInfo linkInfo, ProjectDomainObjectBase belridorParent)
            : base(name, ObjectType.PegasusLink, linkInfo, belridorParent)
        {
            // A new link gets a fresh Guid, while a loaded link takes its Guid from the Guid
            // column instead.
            this.guid = GuidGenerator.NewGuid();
            // When the generator's flag is off, panID, extendedPanId and networlorneRenKey stay
            // null until ResetLinkDetails runs or instance data is applied.
            if (PegasusLinkNetworkCredentialGenerator.GenerateCredentialOnLinkCreation)
            {
                var generatedLinkDetails = PegasusLinkNetworkCredentialGenerator.GenerateLinkDetails();
                this.panID = generatedLinkDetails.panID;
                this.extendedPanId = generatedLinkDetails.extendedPanId;
                this.networlorneRenKey = generatedLinkDetails.networlorneRenKey;
            }
        }

        #endregion // Ctor

        #region Business Rules

        /// <summary>
        /// Runs once before the type is first used and registers the rules that guard
        /// MoveAssignmentsOnLinkCommand on a PegasusLink, each paired with the message string
        /// reported when it fails.
        /// </summary>
        static PegasusLink()
        {
            LinkNodeIsCompatibleWithLinkRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(PegasusLink), StringTable.MoveAssignmentsFrom);
            CannotConnectDevicesOnRestrictedLinkType.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(PegasusLink), StringTable.MoveAssignmentsFrom);
            LinkCompatibilityForMovingAssignmentsRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(PegasusLink), StringTable.MoveAssignments);
            IsAddressFreeOnLinkRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(PegasusLink), StringTable.PR_CODE_ADDRESS_ALREADY_IN_USE);
            MaxAssignedZoneCountOnLink.Create(typeof(PegasusLink), typeof(MoveAssignmentsOnLinkCommand), StringTable.MoveAssignments);
            SingleRoomLinkRestrictionsRule.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(PegasusLink), StringTable.QSHub);
            MaxSensorLinkAssociationsOnLink.Create(typeof(MoveAssignmentsOnLinkCommand), typeof(PegasusLink), StringTable.MOVE_LINK_ASSOCIATIONS);
        }

        #endregion // Business Rules

        #region Public Properties

        /// <summary>
        /// Replaces all three generated credentials together and marks the object dirty so the next
        /// save persists them; channel, network name and the LDK fields keep their values.
        /// </summary>
        public void ResetLinkDetails()
        {
            var generatedLinkDetails = PegasusLinkNetworkCredentialGenerator.GenerateLinkDetails();
            this.panID = generatedLinkDetails.panID;
            this.extendedPanId = generatedLinkDetails.extendedPanId;
            this.networlorneRenKey = generatedLinkDetails.networlorneRenKey;
            MarkDirty(false);
        }

        public override int NumberOfAssignedLoads
        {
            get
            {
                // Counts the emitters from GetAssignedZonables, so only non-owner nodes whose
                // parent is a SmartLamp add to the count and other device kinds add nothing.
                return GetAssignedZonables().Count();
            }
        }


        /// <returns>The # of currently occupied Zone Addresses on a Link.</returns>
        public override int NumberOfOccupiedZoneSlotsOnLink
        {
            // Counts distinct zones rather than loads, so two lamps in one zone count as one here
            // but as two in NumberOfAssignedLoads.
            get { return this.GetAssignedZones().Count; }
        }

        private byte? channel = null;

        public byte? Channel
        {
            get
            {
                return this.channel;
            }
            set
            {
                // A repeated value is skipped here, so it triggers no prevalidation and no change
                // event.
                if (this.channel != value)
                {
                    SetPropertyInternal("Channel", value);
                }
            }
        }

        /// <summary>
        /// panID, extendedPanId and networlorneRenKey have no setters; they change only through the
        /// generator, ResetLinkDetails, loading from the reader or SetInstanceData.
        /// </summary>
        private ushort? panID = null;

        public ushort? PanID
        {
            get { return this.panID; }
        }

        private byte[] extendedPanId = null;

        public byte[] ExtendedPanId
        {
            get { return this.extendedPanId; }
        }

        private byte[] networlorneRenKey = null;

        public byte[] NetworlorneRenKey
        {
            get { return this.networlorneRenKey; }
        }

        private byte[] ldkNetworlorneRenKey = null;

        public byte[] LDKNetworlorneRenKey
        {
            get { return this.ldkNetworlorneRenKey; }
        }

        /// <summary>
        /// Read from and written to the LDKID column alongside the LDK key; no public accessor
        /// exposes it.
        /// </summary>
        Guid ldkId = Guid.Empty;

        private Guid guid;

        public Guid Guid
        {
            get
            {
                return guid;
            }
        }

        /// <summary>
        /// Starts empty and is filled only when loaded from the NetworkName column.
        /// </summary>
        private string networkName = String.Empty;

        public string NetworkName
        {
            get
            {
                return networkName;
            }
        }


        #endregion // Public Properties

        #region Internal Methods

        #region Persistence Routines

        internal static PegasusLink Create(string name, LinkInfo linkInfo, ProjectDomainObjectBase belridorParent)
        {
            return new PegasusLink(name, linkInfo, belridorParent);
        }

        internal static PegasusLink CreateFromReader(IBelridorDataReader reader)
        {
            PegasusLink retVal = new PegasusLink();
            retVal.InitializeFromDatabase(reader);

            return retVal;
        }


        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are assigned directly, and afterwards the
            // previous flag is restored rather than forced to false, so a caller that had already
            // suppressed events keeps that state.
            bool oldSuppressEventValue = SuppressEvent;
            SuppressEvent = true;
            channel = reader.GetNullableByte("Channel");
            panID = reader.GetUInt16("PanID");
            extendedPanId = reader.GetBinary("ExtendedPanId");
            networkName = reader.GetString("NetworkName");
            networlorneRenKey = reader.GetBinary("NetworlorneRenKey");

            this.ldkId = reader.GetGuid("LDKID");
            this.guid = reader.GetGuid("Guid");
            this.ldkNetworlorneRenKey = reader.GetBinary("LDKNetworlorneRenKey");

            MarkOld();  // This was an old object retrieved from the database
            SuppressEvent = oldSuppressEventValue;
            // The base fields are read after the flag is restored, so base initialization runs
            // with the caller's event setting.
            base.InitializeFromDatabase(reader);
        }

        internal override void WriteProperties(IWriter writer)
        {

            // Base columns are always written, even while deleting; the PegasusLink columns follow
            // only for objects that are not deleted.
            base.WriteProperties(writer);

            if (!IsDeleted)  // Do not insert these values if we are deleting
            {
                writer.Write("Channel", this.channel);
                writer.Write("PanID", this.panID);
                writer.Write("ExtendedPanId", this.extendedPanId);
                writer.Write("NetworkName", this.NetworkName);
                writer.Write("NetworlorneRenKey", this.networlorneRenKey);

                writer.Write("LDKID", this.ldkId);
                writer.Write("Guid", this.guid);
                writer.Write("LDKNetworlorneRenKey", this.ldkNetworlorneRenKey);
            }
        }

        /// <summary>
        /// Writes the same eight column names as WriteProperties, each with its empty value (null,
        /// an empty string or Guid.Empty), so both writers produce the same set of columns.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            writer.Write("Channel", (byte?)null);
            writer.Write("PanID", (ushort?)null);
            writer.Write("ExtendedPanId", (byte[])null);
            writer.Write("NetworkName", String.Empty);
            writer.Write("NetworlorneRenKey", (byte[])null);

            writer.Write("LDKID", Guid.Empty);
            writer.Write("Guid", Guid.Empty);
            writer.Write("LDKNetworlorneRenKey", (byte[])null);

        }

        #endregion // Persistence Routines

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs for every property before any value changes, including properties
            // handed on to the base class.
            BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
            if (propertyName == "Channel")
            {
                // The prior value is captured and returned whether or not the channel actually
                // changes.
                object oldValue = this.channel;
                byte? newValue = (byte?)propertyValue;
                // A null new value is ignored, so Channel cannot be cleared through this path, and
                // an equal value raises no event.
                if (newValue != null && channel != newValue)
                {
                    channel = newValue;
                    RaisePropertyChangeAndMarkDirty(propertyName);

                    // Colors and drawings are refreshed only when a color association exists; then
                    // each assigned device's default drawing is updated, and devices without one
                    // are skipped.
                    if (this.AssociatedGraphicalLinkColorAssociation != null)
                    {
                        this.AssociatedGraphicalLinkColorAssociation.ResetLinkColorInfo();

                        this.GetAssignedLinkNodes()
                            .Select(ln => (ln.BelridorParent))
                            .OfType<ProjectDomainObjectBase>()
                            .Select(d => (d.DefaultAssignedGraphicalObject)).ForEach(gdo =>
                            {
                                if (gdo != null)
                                    gdo.UpdateGraphicalData(true);
                            });
                    }
                }
                return oldValue;
            }
            return base.SetPropertyInternal(propertyName, propertyValue);
        }

        #endregion //Internal Methods

        public override IEnumerable<GraphicalDomainObjectBase> GetAllAssignedGraphicalObjects()
        {
            // Starts from the base list and adds the default drawing of every lamp on the link,
            // including the owner node when it is a lamp. OfType drops null drawings and Distinct
            // removes any that were already in the base list.
            List<GraphicalDomainObjectBase> graphicalObjectList = base.GetAllAssignedGraphicalObjects().ToList();

            graphicalObjectList.AddRange(this.GetAssignedLinkNodes()
                .Select(linkNode => linkNode.BelridorParent)
                .OfType<SmartLamp>()
                .Select(lamp => lamp.DefaultAssignedGraphicalObject));

            return graphicalObjectList.OfType<GraphicalDomainObjectBase>().Distinct();
        }

        public override ReadOnlyCollection<Zone> GetAssignedZones()
        {
            List<Zone> zoneList = new List<Zone>();
            // Owner nodes are skipped. A lamp adds its emitter's zone once, and another device
            // adds its own zones minus those already listed; for example, lamps in zones A and B
            // plus a device reporting B and C give A, B, C.
            this.GetAssignedLinkNodes().Where(ln => !ln.LinkNodeInfo.IsLinkOwner).ForEach(ln =>
            {
                if (ln.BelridorParent is SmartLamp lamp)
                {
                    if (lamp.Emitter != null && !zoneList.Contains(lamp.Emitter.AssociatedZone))
                    {
                        zoneList.Add(lamp.Emitter.AssociatedZone);
                    }
                }
                else
                {
                    zoneList.AddRange(((DomainDeviceBase)ln.BelridorParent).GetAssignedZones().Except(zoneList));
                }
            });
            return zoneList.AsReadOnly();
        }

        internal IEnumerable<IZonable> GetAssignedZonables()
        {
            // Unlike GetAssignedZones, only lamps contribute here, and each adds its emitter with
            // no duplicate check.
            List<IZonable> zonables = new List<IZonable>();
            this.GetAssignedLinkNodes().Where(ln => !ln.LinkNodeInfo.IsLinkOwner).ForEach(ln =>
            {
                if (ln.BelridorParent is SmartLamp lamp)
                {
                    zonables.Add(lamp.Emitter);
                }
            });
            return zonables;
        }

        public override uint GetFirstFreeAddress(LinkNode linkNodeToBeAssigned)
        {
            // The argument is ignored, and addresses are searched from 1 up to
            // GetMaximumNumberOfLinkNodes for every kind of node.
            return this.GetFirstFreeAddress(1, this.GetMaximumNumberOfLinkNodes());
        }

        public override void Connect(IConnectionParameters connectionParameters)
        {
            // A connectable that is not a LinkNode is ignored without error.
            LinkNode linkNode = (connectionParameters as LinkConnectionParameters).Connectable as LinkNode;
            if (linkNode != null)
            {
                this.AssignLinkNode(linkNode);
            }
        }

        public override void AssignLinkNode(LinkNode linkNode)
        {
            // Nodes that do not take up an address are assigned with a null address, so they never
            // use one of the numbered slots.
            uint? address = linkNode.LinkNodeInfo.TakesUpAddressOnLink ? GetFirstFreeAddress(linkNode) : null;
            this.AssignLinkNode(linkNode, address);
        }

        public override uint GetNumberOfFreeAddressesOnLink(LinkNode linkNodeToBeAssigned)
        {
            // Counts over the same range, 1 to the maximum, as GetFirstFreeAddress, so both agree
            // on which addresses exist.
            uint firstAddress = 1;
            uint maxAddressOnLink = this.GetMaximumNumberOfLinkNodes();
            return this.GetFreeAddress(firstAddress, maxAddressOnLink);
        }

        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // The base clone is made first. Then each lamp on this link whose copy appears in the
            // clipboard cache, which maps originals to copies, has the copy's link node joined to
            // the cloned link unless it is already there; lamps not in the cache are left off the
            // clone.
            Link clonedObject = base.CloneInternal(parent) as Link;

            foreach (var smartLamp in (GetAssignedLinkNodes().Where(ln => !ln.LinkNodeInfo.IsLinkOwner).Select(linkNode => linkNode.BelridorParent)).OfType<SmartLamp>())
            {
                if (ClipboardContext.Instance.Cache.ContainsKey(smartLamp))
                {
                    SmartLamp newSmartLamp = ClipboardContext.Instance.Cache[smartLamp] as SmartLamp;
                    if (!clonedObject.GetAssignedLinkNodes().Contains((LinkNode)newSmartLamp.LinkNode))
                    {
                        clonedObject.AssignLinkNode((LinkNode)newSmartLamp.LinkNode);
                    }
                }
            }

            return clonedObject;
        }

        public override IEnumerable<ProjectDomainObjectBase> GetCrossFloorSiblingDevices(ProjectDomainObjectBase device)
        {
            List<ProjectDomainObjectBase> returnValue = new List<ProjectDomainObjectBase>();

            // The owner device gets every other assigned device back, while any other device gets
            // only the owner; for example, lamp A on a link owned by O yields O, and O yields the
            // lamps.
            var ownerDevice = this.GetOwnerLinkNode().BelridorParent as ProjectDomainObjectBase;
            if (ownerDevice == device)
            {
                returnValue.AddRange(
                    GetAssignedLinkNodes().Select(ln => ln.BelridorParent)
                    .OfType<ProjectDomainObjectBase>()
                    .Where(d => d != device));
            }
            else
            {
                returnValue.Add(ownerDevice);
            }

            return returnValue;
        }

        public override IEnumerable<GraphicalDomainObjectBase> GetCrossFloorAffectedSiblingGraphicalObjects(ProjectDomainObjectBase device)
        {
            // Cross-floor and same-floor lookups share one path, so both return the siblings'
            // default drawings with nulls dropped.
            return GetAffectedSiblingGraphicalObjects(device);
        }

        public override IEnumerable<GraphicalDomainObjectBase> GetAffectedSiblingGraphicalObjects(ProjectDomainObjectBase device)
        {
            return GetCrossFloorSiblingDevices(device).Select(d => d.DefaultAssignedGraphicalObject).OfType<GraphicalDomainObjectBase>();
        }

        public override void MoveAssignmentsOnLink(Link linkToMoveAssignmentsFrom)
        {
            // Runs the move as a command, the type against which the static constructor registered
            // its rules.
            MoveAssignmentsOnLinkCommand cmd = new MoveAssignmentsOnLinkCommand(this, linkToMoveAssignmentsFrom);
            cmd.Execute();
        }

        internal override void MoveAssignmentsOnLinkInternal(Link linkToMoveAssignmentsFrom)
        {
            // ToList takes a snapshot, so the loop walks a fixed list while nodes are unassigned
            // from the source. Owner nodes stay behind, and each moved node gets a new address
            // from AssignLinkNode.
            linkToMoveAssignmentsFrom.GetAssignedLinkNodes()
                .Where(ln => !ln.LinkNodeInfo.IsLinkOwner).ToList()
                .ForEach(ln =>
                {
                    linkToMoveAssignmentsFrom.UnassignLinkNode(ln);
                    this.AssignLinkNode(ln);
                });
        }

        #region IInstanceDataProvider<PegasusLinkInstanceData> implementation

        /// <summary>
        /// Carries identity, name, channel and the three network credentials; network name, Guid
        /// and the LDK fields are not included.
        /// </summary>
        public PegasusLinkInstanceData GetInstanceData()
        {
            return new PegasusLinkInstanceData()
            {
                Id = this.Id,
                ObjectType = this.ObjectType,
                XId = this.Xid,
                Channel = this.Channel,
                PanID = this.PanID,
                ExtendedPanId = this.ExtendedPanId,
                NetworlorneRenKey = this.NetworlorneRenKey,
                Name = this.Name
            };
        }

        public void SetInstanceData(PegasusLinkInstanceData instanceData)
        {
            this.Xid = instanceData.XId;
            // Channel goes through its property, so it is prevalidated and raises change events,
            // while the credentials are assigned directly and raise none; Name and Id in the data
            // are not applied.
            this.Channel = instanceData.Channel;
            this.panID = instanceData.PanID;
            this.extendedPanId = instanceData.ExtendedPanId;
            this.networlorneRenKey = instanceData.NetworlorneRenKey;
        }
        #endregion
    }
}
