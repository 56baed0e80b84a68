/*
 * Models a device's power-supply tie to a link and its per-link number. Instances come from the
 * cache, from a database row, or from Create, and WriteProperties persists them. Loading a row
 * also loads the link's members, so the association joins that link's member list. The association
 * framework reaches the link through the callbacks registered in SetAssociationCallback.
 * SetAssociatedLink does the real reassignment: it stores the link, frees non-shade powered
 * devices when the link is removed, notifies the old and new links, and refreshes cross-floor
 * notes and graphics. The parent device is resolved lazily, with the fetch method chosen by the
 * stored parent type.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Services.Core.LAPFramework;
using System.Collections.ObjectModel;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// A power supply link association is an association between a device and a link.
    /// </summary>
    public class PowerSupplyLinkAssociation : ProjectDomainObjectBase, IAssociationObject<PowerSupplyLinkAssociation, Link>
    {
        #region private fields
        /// <summary>
        /// backing variable for the assigned link
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Link> linkAssignedTo;
        #endregion

        #region constructor/destructors
        /// <summary>
        /// Creates an instance of PowerSupplyLinkAssociation.
        /// </summary>
        private PowerSupplyLinkAssociation()
            : base()
        {
            // Used only by FetchInternal, which then fills every other field from a database row;
            // the type set here is what WriteProperties stores in the ObjectType column.
            ObjectType = ObjectType.PowerSupplyLinkAssociation;
        }

        /// <summary>
        /// Creates an instance of PowerSupplyLinkAssociation.
        /// Private constructor. This function is private as this object is always created through the static method Create.
        /// </summary>
        /// <param name="name">Name of the PowerSupplyLinkAssociation.</param>
        /// <param name="link">Link.</param>
        /// <param name="belridorParent">Parent device under which this association is created.</param>
        private PowerSupplyLinkAssociation(string name, Link link, DomainDeviceBase belridorParent)
            : base(ObjectType.PowerSupplyLinkAssociation, name, belridorParent)
        {
            // Checked first because GetLinkAssociationIdentifier dereferences the link straight
            // away.
            if (link == null)
            {
                throw new BelridorInvalidArgumentException(I18NConst.NULL_LINK);
            }

            // Computed from the link's current associations. This object is not yet among them,
            // because AddNew registers it with the link only after Create returns, so it never
            // counts itself.
            LinkAssociationIdentifier = GetLinkAssociationIdentifier(link);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the link the remote is assigned to.
        /// </summary>
        public Link LinkAssignedTo
        {
            // Returns null when no link has been stored yet.
            get { return LazyLoadedLinkAssignedTo; }
        }

        /// <summary>
        /// Property to hide the call to resolve the reference to the associated linkn.
        /// This is used to enforce inversion of control, and helps prevent accidental
        /// recursion in lazy loading.
        /// </summary>
        private Link LazyLoadedLinkAssignedTo
        {
            get
            {
                // The lazy wrapper stays null until the setter first runs, through
                // SetAssociatedLink, UnassignPowerDrawnDevicesForNonShadeDevices or
                // LoadAssociatedLink; until then, reads give null rather than throwing.
                if (this.linkAssignedTo == null)
                {
                    return null;
                }
                else
                {
                    return this.linkAssignedTo.Value;
                }
            }

            set
            {
                if (this.linkAssignedTo == null)
                {
                    // The first assignment wraps the link; later assignments replace the value
                    // inside the same wrapper.
                    this.linkAssignedTo = new ReferenceLazyLoad<uint, ObjectType, Link>(value);
                }
                else
                {
                    this.linkAssignedTo.Value = value;
                }
            }
        }

        /// <summary>
        /// Used for soring power supply link associations
        /// </summary>
        public int CalculatedSortOrder
        {
            get;
            internal set;
        }

        /// <summary>
        /// A 1-based number that is unique among one link's associations. It is chosen once at
        /// creation, read back from the LinkAssociationIdentifier column, and shown in DisplayName.
        /// </summary>
        internal int LinkAssociationIdentifier
        {
            get;
            private set;
        }

        /// <summary>
        ///  Get the Display Name string for this PowerSupplyLinkAssociation
        /// </summary>
        /// <returns> PowerSupplyLinkAssociation number </returns>
        public string DisplayName
        {
            get
            {
                // The identifier is formatted into the localized display string, so identifier 2
                // yields that string filled in with "2".
                return VisualIdManager.GetManager().GetString(I18NConst.DISPLAYNAME_POWER_SUPPLY_LINK_ASSOCIATION, LinkAssociationIdentifier.ToString());
            }
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Used to get the PowerSupplyLinkAssociation from the cache.  If not in cache, a fetch is performed.
        /// </summary>
        /// <param name="id">The id to fetch.</param>
        /// <param name="reader">The reader to fetch from, if null fetch from db.</param>
        /// <returns>The PowerSupplyLinkAssociation.</returns>
        private static PowerSupplyLinkAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Objects pending deletion are reported as absent even when they are still cached.
            if (DeleteManager.IsContained(ObjectType.PowerSupplyLinkAssociation, id))
            {
                return null;
            }

            // On a cache hit, the cached instance is returned as is and the reader row is not
            // re-read.
            PowerSupplyLinkAssociation PowerSupplyLinkAssociation = Cache.GetCache().Get(ObjectType.PowerSupplyLinkAssociation, id) as PowerSupplyLinkAssociation;

            if (PowerSupplyLinkAssociation == null)
            {
                // The bare constructor only sets the type; InitializeFromDatabase fills the rest
                // and adds the object to the cache.
                PowerSupplyLinkAssociation = new PowerSupplyLinkAssociation();

                if (reader == null)
                {
                    // If DBFetch finds no row, the object keeps its default fields when it reaches
                    // ValidateAndReturn.
                    PowerSupplyLinkAssociation.DBFetch(id);
                }
                else
                {
                    PowerSupplyLinkAssociation.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(PowerSupplyLinkAssociation);
        }

        /// <summary>
        /// Creates a new PowerSupplyLinkAssociation.
        /// </summary>
        /// <param name="name">Name of the PowerSupplyLinkAssociation.</param>
        /// <param name="link">Link.</param>
        /// <param name="belridorParent">The device this association is part of.</param>
        /// <returns>The new PowerSupplyLinkAssociation.</returns>
        internal static PowerSupplyLinkAssociation Create(string name, Link link, DomainDeviceBase belridorParent)
        {
            // Create does not register the object with any list or link; AddNew in the list class
            // does both.
            return new PowerSupplyLinkAssociation(name, link, belridorParent);
        }

        internal static PowerSupplyLinkAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // The id comes from the current row, so the caller must already have moved the reader
            // onto a row with Read.
            return FetchInternal(GetPowerSupplyLinkAssociationIdFromReader(reader), reader);
        }

        /// <summary>
        /// Used to fetch the PowerSupplyLinkAssociation from cache else fetch from db.
        /// </summary>
        /// <param name="id">The id to fetch.</param>
        /// <returns>The PowerSupplyLinkAssociation.</returns>
        public static PowerSupplyLinkAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetPowerSupplyLinkAssociationIdFromReader(IBelridorDataReader reader)
        {
            // The id column must be non-null for every row read through here.
            return reader.GetUInt32(SqliteColumnName.PowerSupplyLinkAssociationID).Value;
        }
        #endregion

        #region Database Operations

        /// <summary>
        /// Fetch a power supply link association from the db
        /// </summary>
        /// <param name="id">The id of the PowerSupplyLinkAssociation to fetch.</param>
        protected void DBFetch(uint id)
        {
            // The provider is disposed when the block ends, so the reader is only used inside it.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PowerSupplyLinkAssociation"))
            {
                provider.Add(Param.InpPowerSupplyLinkAssociationID, id);
                IBelridorDataReader reader = provider.ExecuteReader();
                // Only the first row is used; with no row, nothing is initialized.
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }			
        }

        /// <summary>
        /// This function initializes from the database.
        /// </summary>
        /// <param name="reader">The reader from which to initialize the object.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Suppresses change events while fields are filled from the row, and is cleared again
            // once loading finishes.
            this.SuppressEvent = true;

            id = PowerSupplyLinkAssociation.GetPowerSupplyLinkAssociationIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32(SqliteColumnName.WhereUsedId);
            this.templateID = reader.GetUInt32(SqliteColumnName.TemplateID);
            this.templateUsedID = reader.GetUInt32(SqliteColumnName.TemplateUsedID);
            this.templateReferenceID = reader.GetUInt32(SqliteColumnName.TemplateReferenceID);
            this.templateInstanceNumber = reader.GetUInt32(SqliteColumnName.TemplateInstanceNumber);
            this.SetWhereUsed(whereUsedId);
            this.name = reader.GetString(SqliteColumnName.Name);
            this.databaseRevision = reader.GetNotNullUInt16(SqliteColumnName.DatabaseRevision);
            this.sortOrder = reader.GetNotNullInt32(SqliteColumnName.SortOrder);
            this.LinkAssociationIdentifier = reader.GetNotNullInt32(SqliteColumnName.LinkAssociationIdentifier);

            // The parent type is read first so that SetParent can pick the matching fetch method
            // for the lazy parent reference.
            ObjectType parentType = (ObjectType)reader.GetUInt16(SqliteColumnName.ParentType).Value;
            this.SetParent(parentType, reader.GetUInt32(SqliteColumnName.ParentDeviceID));
            // Marks the object as persisted before it is cached, so it is not treated as new.
            MarkOld();

            // Cached before the link loads its members, so any fetch of this id during that load
            // finds this instance instead of building a second one.
            Cache.GetCache().Add(this);

            // Link is lazy loaded, so need to fetch all of the members of the
            // link and the PowerSupplyLinkAssociation on the link becomes
            // part of the link's member list.  For this to work, the link
            // must be loaded.
            uint linkId = reader.GetNotNullUInt32(SqliteColumnName.LinkAssignedToID);
            // A missing or deleted link is skipped, and the association then loads without joining
            // any member list.
            Link link = Link.Fetch(linkId);
            if (link != null && !link.IsDeleted)
            {
                link.GetMembers();

            }
            // Marked old again so that nothing changed on this object while the link loaded its
            // members leaves it needing a save.
            MarkOld(); 
            
            this.SuppressEvent = false;
        }

        /// <summary>
        /// This object has no descendants of its own to delete.
        /// </summary>
        protected override void DeleteDescendants()
        {

        }

        protected override void DeleteInternal()
        {
            // Called while LinkAssignedTo and BelridorParent are still set, before the base
            // deletion runs.
            TLinkNode.LoadTLinkNodeForDeviceByLinkAssignedTo(this.BelridorParent, this.LinkAssignedTo);
            base.DeleteInternal();
        }
        #endregion Database Operations


        #region Compiler

        /// <summary>
        /// Mark the object for compilation
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //Link association for radio ra products are leaf nodes, unlike RA2 where they are sub processors
            if(GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                // For Radio RA products, only this object's own id is added to the processor map,
                // treating it as a leaf instead of walking down through the base class.
                Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
            }
            else

            {
                base.CompileProcessorsToTransferTo();
            }
        }
        #endregion

        #region Deffered Update
        /// <summary>
        /// Method to set template ids for dependant objects
        /// </summary>
        internal override void SetTemplateIDBasedOnParent()
        {
            // The parent's template ids are set first so the base call can derive this object's
            // ids from them.
            this.BelridorParent.SetTemplateIDBasedOnParent();
            base.SetTemplateIDBasedOnParent();
        }

        #endregion

        #region IAssociationObject<PowerSupplyLinkAssociation,Link> Members

        void IAssociationObject<PowerSupplyLinkAssociation, Link>.SetAssociationCallback(AssociationCallbackMethods<PowerSupplyLinkAssociation, Link> callbackMethods)
        {
            // The unassign delegate is bound to whichever link is assigned when the callbacks are
            // set; with no link, the framework's null delegate is used instead. A later link
            // change does not rebind it unless this method runs again.
            callbackMethods.SetCallbackMethods(
                new AssociationBase<PowerSupplyLinkAssociation, Link>.GetAssignedObjectMethod(this.GetAssociatedLink),
                new AssociationBase<PowerSupplyLinkAssociation, Link>.SetAssignedObjectMethod(this.SetAssociatedLink),
                this.LazyLoadedLinkAssignedTo == null ? callbackMethods.NullUnassignDelegate : new AssociationBase<PowerSupplyLinkAssociation, Link>.UnassignObjectMethod(this.LazyLoadedLinkAssignedTo.UnassignPowerSupplyLinkAssociation),
                new AssociationBase<PowerSupplyLinkAssociation, Link>.LoadAssignedObjectMethod(LoadAssociatedLink));
        }

        private Link GetAssociatedLink()
        {
            return LazyLoadedLinkAssignedTo;
        }

        private void SetAssociatedLink(Link newLinkAssignedTo)
        {
            // A direct cast, so the parent must be a DomainDeviceBase.
            DomainDeviceBase belridorParent = (DomainDeviceBase)BelridorParent;
            // Captured before UnassignPowerDrawnDevicesForNonShadeDevices overwrites the backing
            // field with the new link.
            Link oldLinkAssignedTo = LazyLoadedLinkAssignedTo;

            List<GraphicalDomainObjectBase> graphicalObjects = new List<GraphicalDomainObjectBase>();
            if(oldLinkAssignedTo != null)
            {
                // The old link's affected graphics are gathered before the change, so cross-floor
                // notes are refreshed for both links.
                graphicalObjects.AddRange(oldLinkAssignedTo.GetAffectedSiblingGraphicalObjects(belridorParent));
            }

            // Setting the same link again skips storing it and raising the property change from
            // there, but the notifications and refreshes below still run.
            if (this.LazyLoadedLinkAssignedTo != newLinkAssignedTo)
            {
                // Unassigning power drawn devices in case of changing link or removing link
                UnassignPowerDrawnDevicesForNonShadeDevices(newLinkAssignedTo);
            }

            if (newLinkAssignedTo != null)
            {
                // The new link is told about the device first, then about the changed association
                // list.
                newLinkAssignedTo.OnAddingNewDeviceOnLink(belridorParent);
                newLinkAssignedTo.OnPowerSupplyLinkAssociationListChanged(belridorParent,BelridorListChangedType.ItemAdded);
                
            }
            else
            {
                // With a null link, the old link is notified only when this association is being
                // deleted; a plain unassignment does not notify it here.
                if(this.IsDeleted)
                {
                    oldLinkAssignedTo.OnRemovingDeviceFromLink(belridorParent);
                    oldLinkAssignedTo.OnPowerSupplyLinkAssociationListChanged(belridorParent,BelridorListChangedType.ItemDeleted);
                }
            }

            

            if (newLinkAssignedTo != null)
            {
                graphicalObjects.AddRange(newLinkAssignedTo.GetAffectedSiblingGraphicalObjects(belridorParent));
            }

            // Refreshes cross-floor reference notes for the old link's and new link's graphics
            // together.
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(graphicalObjects);

            //Link power supply information with graphical domain object only for power supply device without input children
            if (belridorParent.ChildLinkNodes.Count == 0 && belridorParent.ModelInfo.PowerSupplyInfo != null
                && !belridorParent.IsDeviceSpecificPluginPowerSupply)
            {
                // Runs only when the device has no child link nodes, has power-supply info, and is
                // not a device-specific plug-in supply.
                belridorParent.UpdateGraphicalPowerInformations();
            }

            // For an MPWR enclosure, shade devices powered by its outputs that still communicate
            // through the previous link have their link node taken off that link.
            if (belridorParent.ModelInfo.EnclosureDeviceInfo != null && belridorParent.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.MPWR)
            {
                ReadOnlyCollection<PowerSupplyOutput> outputs = belridorParent.ObservablePowerSupplyOutputs;
                foreach (PowerSupplyOutput mpwrShadePowerSupplyOutput in outputs)
                {
                    BelridorObservableReadOnlyCollection<DomainDeviceBase> assignedPowerDrawnDevices =
                        mpwrShadePowerSupplyOutput.ObservableAssignedPowerDrawnDevices;
                    // Counts down so that if unassigning removes a device from this collection,
                    // the indexes still to be visited stay valid.
                    for (int loop = assignedPowerDrawnDevices.Count; loop > 0; loop--)
                    {
                        DomainDeviceBase shadeDevice = assignedPowerDrawnDevices[loop - 1];
                        // Compared by reference with the previous link, so shades on any other
                        // link are left alone.
                        if (shadeDevice != null && oldLinkAssignedTo != null && ReferenceEquals(shadeDevice.LinkToCommunicationsMasterDevice, oldLinkAssignedTo))
                        {
                            oldLinkAssignedTo.UnassignLinkNode(shadeDevice.LinkNodeToCommunicationsMasterDevice);
                        }
                    }
                }
            }
            //link association is unchanged on the graphic, so raise the change to trigger a graphic update
            if (belridorParent != null && belridorParent.DefaultAssignedGraphicalObject != null)
            {
                belridorParent.DefaultAssignedGraphicalObject.RaisePropertyChangeAndMarkDirty("LinkAssignedTo");
            }
        }

        /// <summary>
        /// this function unassign power drawn devices on power supply link association for non shade devices on unassigning or reassigning link.
        /// </summary>
        /// <param name="newLinkAssignedTo"></param>
        private void UnassignPowerDrawnDevicesForNonShadeDevices(Link newLinkAssignedTo)
        {
            // Swapping the backing field here is why SetAssociatedLink reads the old link before
            // calling in.
            Link oldLinkAssignedTo = LazyLoadedLinkAssignedTo;
            LazyLoadedLinkAssignedTo = newLinkAssignedTo;
            // Powered devices are freed only when the link is removed; moving to another link
            // keeps them assigned.
            if (newLinkAssignedTo == null)
            {
                ReadOnlyCollection<PowerSupplyOutput> powerSupplyOutputs = (BelridorParent as DomainDeviceBase).ObservablePowerSupplyOutputs;
                foreach (PowerSupplyOutput powerSupplyOutput in powerSupplyOutputs)
                {
                    // Shades are excluded because the MPWR loop in SetAssociatedLink handles them.
                    // ToList takes a snapshot, because unassigning changes the collection being
                    // filtered.
                    List<DomainDeviceBase> unAssignedNonShadeDevices = powerSupplyOutput.ObservableAssignedPowerDrawnDevices
                        .Where(d => !d.IsShadeEnclosureDevice() && d.LinkToCommunicationsMasterDevice != null && d.LinkToCommunicationsMasterDevice.Equals(oldLinkAssignedTo))
                        .ToList();
                    foreach (DomainDeviceBase unAssignedDevice in unAssignedNonShadeDevices)
                    {
                        powerSupplyOutput.UnassignPowerDrawnDevice(unAssignedDevice);
                    }
                }
            }
            // raise property change on powersupplylinkassociation after link assignment.
            this.RaisePropertyChangeAndMarkDirty("LinkAssignedTo");
        }

        /// <summary>
        /// this function helps to check the powersupplyoutput is supplying power to a shade device
        /// </summary>
        /// <param name="powersupplyDevice"></param>
        /// <returns></returns>
        private bool IsSupplyingPowerToShade(DomainDeviceBase powersupplyDevice)
        {
            // Scans every output and returns true at the first shade enclosure found; a device
            // with no outputs, or with no shades on them, gives false.
            ReadOnlyCollection<PowerSupplyOutput> powerSupplyOutputs = powersupplyDevice.ObservablePowerSupplyOutputs;
            foreach (PowerSupplyOutput powerSupplyOutput in powerSupplyOutputs)
            {
                BelridorObservableReadOnlyCollection<DomainDeviceBase> assignedPoweredDevices = powerSupplyOutput.ObservableAssignedPowerDrawnDevices;
                foreach (DomainDeviceBase assignedPowerDrawnDevice in assignedPoweredDevices)
                {
                    if (assignedPowerDrawnDevice.IsShadeEnclosureDevice())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void LoadAssociatedLink(Link newLinkAssignedTo)
        {
            //We need to willfully ignore the dirty flag while swapping devices
            //This is because in the Swap device method we purposely set this flag.
            //But this method is called at a later point in time.
            //so by this time if the dirty flag is not suppressed its resulting in
            //toggling of the dirty flag. because of which we are missig saving the
            //power supply association in the database. 
            if (this.LazyLoadedLinkAssignedTo != newLinkAssignedTo)
            {
                // Stores the link without notifying any link or marking this object dirty, unlike
                // SetAssociatedLink.
                this.LazyLoadedLinkAssignedTo = newLinkAssignedTo;
            }
        }

        #endregion IAssociationObject<PowerSupplyLinkAssociation,Link> Members


        #region Write

        internal override void WriteProperties(IWriter writer)
        {
            // The Id is written even for deleted objects; all other columns are written only for
            // live ones.
            writer.Write(SqliteColumnName.Id, this.Id);
            if (this.IsDeleted == false)
            {

                writer.Write(SqliteColumnName.WhereUsedId, this.GetWhereUsedId());

                // Template ids are refreshed from the parent chain just before they are written,
                // so the stored values match the current parent.
                this.SetTemplateIDBasedOnParent();

                writer.Write(SqliteColumnName.TemplateID, this.TemplateID);
                writer.Write(SqliteColumnName.TemplateUsedID, this.TemplateUsedID);
                writer.Write(SqliteColumnName.TemplateReferenceID, this.TemplateReferenceID);
                writer.Write(SqliteColumnName.TemplateInstanceNumber, this.TemplateInstanceNumber);
                writer.Write(SqliteColumnName.ObjectType, (ushort)this.ObjectType);
                writer.Write(SqliteColumnName.ParentDeviceID, this.BelridorParent.Id);
                writer.Write(SqliteColumnName.ParentType, (ushort)this.BelridorParent.ObjectType);
                writer.Write(SqliteColumnName.DesignRevision, (UInt16)ProductLimits.DesignRevision.RP4Sids);
                writer.Write(SqliteColumnName.DatabaseRevision, this.DatabaseRevision);
                writer.Write(SqliteColumnName.SortOrder, this.SortOrder);
                writer.Write(SqliteColumnName.LinkAssociationIdentifier, this.LinkAssociationIdentifier);
                writer.Write(SqliteColumnName.Name, this.Name);
                // A live association must have a link here, since its Id is read without a null
                // check.
                writer.Write(SqliteColumnName.LinkAssignedToID, this.LinkAssignedTo.Id);
            }
        }
        #endregion

        #region Loading DomainObjects For SQlite File

        /// <summary>
        /// This function loads PowerSupplyLinkAssociation from Db
        /// </summary>
        /// <param name="reader">Database row</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            // Walks every result set the reader returns, and each row goes through the cache-aware
            // path, so rows that are already cached are not reloaded.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion

        /// <summary>
        /// Returns the lowest free positive number among the link's associations. For example, with
        /// identifiers {1, 3}, the count is 2, n=1 is taken and n=2 is free, so 2 is returned. With
        /// {1, 2}, both are taken and the result is 3. Checking only up to Count is enough, because
        /// Count identifiers cannot fill all of 1..Count+1.
        /// </summary>
        private int GetLinkAssociationIdentifier(Link link)
        {
            List<int> associationIdentifiersInUse = new List<int>();
            for (int i = 0; i < link.PowerSupplyLinkAssociations.Count; i++)
            {
                associationIdentifiersInUse.Add(link.PowerSupplyLinkAssociations[i].LinkAssociationIdentifier);
            }

            for (int n = 1; n <= link.PowerSupplyLinkAssociations.Count; n++)
            {
                if (!associationIdentifiersInUse.Contains(n))
                {
                    return n;
                }
            }

            return link.PowerSupplyLinkAssociations.Count + 1;
        }

        /// <summary>
        /// overriding set parent method to set the lazy loaded type for the parent
        /// </summary>
        /// <param name="parentObjectType"></param>
        /// <param name="parentID"></param>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only enclosure devices, control stations and processors get a lazy parent; any other
            // parent type leaves the parent unset.
            switch (parentObjectType)
            {
                case ObjectType.EnclosureDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, EnclosureDevice.Fetch));
                    break;
                case ObjectType.ControlStationDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ControlStationDevice.Fetch));
                    break;
                case ObjectType.Processor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID,Processor.FetchProcessor));
                    break;
            }
        }

    }
}
