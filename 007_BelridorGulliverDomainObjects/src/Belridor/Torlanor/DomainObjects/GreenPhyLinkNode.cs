/*
 * Represents a power-line link node that belongs either to a linear smart lamp or to another
 * device, and is loaded from and saved to the project database. Loading runs through
 * FetchInternal, which checks the delete list and the object cache before reading a row.
 * InitializeFromDatabase fills the fields and registers the object in the cache, and
 * WriteProperties writes them back. New nodes come from Create, which refuses link types that are
 * not GreenPhy. LinkNodeInfo is not stored; it is looked up from the parent's model info by
 * linkNodeNumber on first use.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public class GreenPhyLinkNode : LinkNode, IGloballyUniquelyIdentifiable
    {
        /// <summary>
        /// Used only when loading from the database; the guid and the other fields keep their
        /// defaults until InitializeFromDatabase runs.
        /// </summary>
        private GreenPhyLinkNode()
        {
            ObjectType = ObjectType.GreenPhyLinkNode;
        }
        #region Constructors

        private GreenPhyLinkNode(string name, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent) : base(name, ObjectType.GreenPhyLinkNode, linkNodeInfo, belridorParent)
        {
            // Only brand-new nodes get a fresh guid; loaded nodes take theirs from the Guid
            // column.
            guid = GuidGenerator.NewGuid();
        }

        #endregion

        private System.Guid guid;
        /// <summary>
        /// Set only from the LinkNodeNumber column, and used only as the key for the LinkNodeInfo
        /// lookup.
        /// </summary>
        private int linkNodeNumber;
        private string macAddress = string.Empty;
        #region Public Properties
        public System.Guid Guid
        {
            get
            {
                return guid;
            }
        }

        public string MACAddress
        {
            get
            {
                return macAddress;
            }
        }

        public override LinkNodeInfo LinkNodeInfo
        {
            get
            {
                // The lookup runs only while no value is held, so a node created with its info
                // never searches. The loop does not stop at the first match, so the last entry
                // with a matching number wins. With no match the result stays null and the search
                // runs again on the next read.
                if (linkNodeInfo == null)
                {
                    foreach (var linkNodeInfoData in GetModelInfo().LinkNodeInfoList)
                    {
                        if ((int)linkNodeInfoData.LinkNodeInfoNumber == linkNodeNumber)
                        {
                            linkNodeInfo = linkNodeInfoData;
                        }

                    }
                }
                return linkNodeInfo;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fetches the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        private static GreenPhyLinkNode FetchInternal(uint id, IBelridorDataReader reader)
        {
            // A node listed for deletion is never handed out, even if it is still cached.
            if (DeleteManager.IsContained(ObjectType.GreenPhyLinkNode, id))
            {
                return null;
            }

            GreenPhyLinkNode linkNode = Cache.GetCache().Get(ObjectType.GreenPhyLinkNode, id) as GreenPhyLinkNode;
            // On a cache miss with no reader, the node is read by id. If no row comes back, the
            // empty object still goes to ValidateAndReturn.
            if (linkNode == null)
            {
                linkNode = new GreenPhyLinkNode();
                if (reader == null)
                {
                    using (var provider = DataAccessManager.NewProjectProvider("sel_GreenPhyLinkNode"))
                    {
                        provider.Add("@InpLinkNodeID", id);
                        reader = provider.ExecuteReader();
                        if (reader.Read())
                        {
                            linkNode.InitializeFromDatabase(reader);
                        }
                    }
                }
                else
                {
                    linkNode.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(linkNode);
        }

        internal static GreenPhyLinkNode CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The reader must already be on a row, because the id comes from its current values.
            return FetchInternal(LinkNode.GetLinkNodeIdFromReader(reader), reader);
        }

        public static GreenPhyLinkNode Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        internal static GreenPhyLinkNode Create(string name, LinkNodeInfo linkNodeInfo, ProjectDomainObjectBase belridorParent)
        {
            // Both overloads check the default link type and throw ArgumentException for anything
            // that is not GreenPhy. The LinearSmartLamp overload is chosen when the parent's
            // static type is LinearSmartLamp, as in GreenPhyLinkNodeSingleChild.
            if(!linkNodeInfo.DefaultLinkInfo.LinkType.IsGreenPhy())
            {
                throw new System.ArgumentException("GreenPhy LinkNode can't be created for " + linkNodeInfo.DefaultLinkInfo.LinkType.ToString());
            }
            return new GreenPhyLinkNode(name, linkNodeInfo, belridorParent);
        }

        internal static GreenPhyLinkNode Create(string name, LinkNodeInfo linkNodeInfo, LinearSmartLamp belridorParent)
        {
            if(!linkNodeInfo.DefaultLinkInfo.LinkType.IsGreenPhy())
            {
                throw new System.ArgumentException("GreenPhy LinkNode can't be created for " + linkNodeInfo.DefaultLinkInfo.LinkType.ToString());
            }
            return new GreenPhyLinkNode(name, linkNodeInfo, belridorParent);
        }


        #endregion

        #region Properties that are loaded from the Database

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Change events are silenced while the fields are assigned, and the caller's earlier
            // setting is restored at the end.
            bool oldSuppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            Id = LinkNode.GetLinkNodeIdFromReader(reader);
            Name = reader.GetNotNullString("Name");
            SortOrder = reader.GetNotNullInt32("SortOrder");
            uint? addressOnLink = reader.GetUInt32("AddressOnLink");
            if (addressOnLink.HasValue)
            {
                uint addr = reader.GetNotNullUInt32("AddressOnLink");
                // 254 and 255 are the bytes WriteProperties stores when there is no address, so
                // they load back as no address. For example, a link-owning node without an address
                // is saved as 255 and reloads with AddressOnLink still empty.
                if (addr != 254 && addr != 255)
                {
                    this.AddressOnLink = addr;
                }
            }
            uint? linkAssignedToId = reader.GetUInt32("LinkAssignedToID");
            if (linkAssignedToId.HasValue)
            {
                // The link is not fetched now; only its id is kept, and Link.Fetch resolves it on
                // first access.
                this.linkAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Link>(linkAssignedToId.Value, Link.Fetch);
            }
            this.linkNodeNumber = reader.GetNotNullInt32("LinkNodeNumber");
            ObjectType? parentType = (ObjectType?)reader.GetUInt16("ParentType");
            uint? parentId = reader.GetUInt32("ParentID");
            // ParentType must be present, because .Value throws InvalidOperationException when the
            // column is null.
            SetParent(parentType.Value, parentId);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");

            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            SetWhereUsed(whereUsedId);
            this.macAddress = reader.GetString("MACAddress");
            this.guid = reader.GetGuid("Guid");
            this.MarkOld();
            // The node enters the cache only once it is fully filled, so later FetchInternal calls
            // for this id return this instance.
            Cache.GetCache().Add(this);
            this.SuppressEvent = oldSuppressEvent;
        }

        #endregion

        #region OverRides

        internal override void WriteProperties(IWriter writer)
        {
            // A deleted node writes only its Id.
            writer.Write("Id", this.Id);
            if (!this.IsDeleted)
            {
                writer.Write("Name", this.Name);
                writer.Write("SortOrder", this.SortOrder);
                // Without an address, the byte written depends on whether the node's LinkNodeInfo
                // owns the link: 255 if it does, 254 otherwise.
                if (this.AddressOnLink.HasValue)
                {
                    writer.Write("AddressOnLink", (byte)this.AddressOnLink.Value);
                }
                else if(this.LinkNodeInfo.IsLinkOwner)
                {
                    writer.Write("AddressOnLink", (byte)255);
                }
                else
                {
                    writer.Write("AddressOnLink", (byte)254);
                }
                
                if (this.LinkAssignedTo != null)
                {
                    writer.Write("LinkAssignedToID", this.LinkAssignedTo.Id);
                }
                else
                {
                    // 0 is written when no link is assigned.
                    writer.Write("LinkAssignedToID", 0u);
                }
                // Reading LinkNodeInfo here can trigger the lookup by linkNodeNumber.
                writer.Write("LinkNodeNumber", (byte)this.LinkNodeInfo.LinkNodeInfoNumber);
                writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
                writer.Write("ParentID", this.BelridorParent.Id);
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("MACAddress", this.macAddress);
                writer.Write("Guid", this.guid);
            }
        }

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business-rule pre-validation sees the incoming value before any field is touched.
            // The method returns the previous value, and it raises a change event and marks the
            // node dirty only when the MAC address really differs.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            switch (propertyName)
            {
                case "MACAddress":
                    oldValue = macAddress;
                    if (this.macAddress != (string)propertyValue)
                    {
                        this.macAddress = (string)propertyValue;
                        RaisePropertyChangeAndMarkDirty(propertyName);
                    }
                    break;
                default:
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }

            return oldValue;
        }

        protected override void SetAssignedLink(Link newLink)
        {
            // A node under a LinearSmartLamp stores the link straight into the lazy-loaded field
            // and raises a change only when the link differs. Any other parent uses the base class
            // behaviour.
            if(BelridorParent is LinearSmartLamp)
            {
                if (this.LazyLoadedLinkAssignedTo != newLink)
                {
                    LazyLoadedLinkAssignedTo = newLink;
                    RaisePropertyChangeAndMarkDirty(nameof(LinkAssignedTo));
                }
            }
            else
            {
                base.SetAssignedLink(newLink);
            }
        }
        #endregion


        #region Arch Compliance

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every row of every result set, loading each node into the cache. The nodes
            // themselves are not returned.
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Empty, "reader");
            }
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        private ModelInfo GetModelInfo()
        {
            ModelInfo modelInfo;
            // A LinearSmartLamp parent keeps its model info on SmartLampInfo; any other parent is
            // read as an EnclosureDevice.
            if (BelridorParent.ObjectType == ObjectType.LinearSmartLamp)
            {
                modelInfo = (BelridorParent as LinearSmartLamp).SmartLampInfo.ModelInfo;
            }
            else
            {
                modelInfo = (BelridorParent as EnclosureDevice).ModelInfo;
            }
            return modelInfo;
        }
        #endregion
    }
}
