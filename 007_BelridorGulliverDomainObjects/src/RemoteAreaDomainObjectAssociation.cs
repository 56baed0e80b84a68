/*
 * Represents one persisted link between a remote control or sensor and an Area it controls.
 * Instances are built either from the current row of a shared reader or by fetching one row by id.
 * Every creation goes through a cache lookup, so each id maps to one live object, and ids already
 * held by DeleteManager resolve to null. The area is held behind a lazy reference, and its owner
 * is resolved through the Fetch method chosen by the stored parent type. Changing the area, or
 * deleting the link, makes the area re-validate the item types that the parent device or sensor
 * brings into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Collections;

namespace Belridor.Gulliver.DomainObjects
{
    public class RemoteAreaDomainObjectAssociation : ProjectDomainObjectBase, IAssociationObject<RemoteAreaDomainObjectAssociation, Area>
	{
        #region Properties
        /// <exclude />
        private ReferenceLazyLoad<uint, ObjectType, Area> associatedArea;

        public Area AssociatedArea
        {
            get
            {
                return GetAssociatedArea();
            }
        }

        /// <summary>
        /// Returns null while no lazy reference exists, so a link loaded without an area id reads
        /// as having no area.
        /// </summary>
        private Area LazyLoadedAssociatedArea
        {
            get
            {
                if (associatedArea == null)
                {
                    return null;
                }

                return associatedArea.Value;
            }
            // The first assignment creates the lazy reference around the value, and later
            // assignments replace the value inside it. Assigning null when no reference exists
            // still creates one that holds null.
            set
            {
                if (associatedArea == null)
                {
                    associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(value);
                }
                else
                {
                    associatedArea.Value = value;
                }
            }
        }

        /// <summary>
        /// Raises SortOrder only on a real change, so setting the same value repeatedly causes no
        /// notifications.
        /// </summary>
        public override int SortOrder
        {
            get => sortOrder;
            internal set
            {
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnPropertyChanged("SortOrder");
                }
            }
        }
        #endregion

        #region Constructor
        /// <exclude />
        private RemoteAreaDomainObjectAssociation()
        {
            // Used only by the fetch path, which fills every other field from a database row. It
            // sets the object type itself because no base constructor receives it here.
            this.ObjectType = ObjectType.RemoteAreaDomainObjectAssociation;
        }
        /// <exclude />
        private RemoteAreaDomainObjectAssociation(string name, ProjectDomainObjectBase belridorParent, Area area)
            : base(ObjectType.RemoteAreaDomainObjectAssociation, name, belridorParent)
        {
            // Registers the new association with the area as soon as it is constructed, so Create
            // leaves both ends linked.
            area.AssignItemInternal(this);
        }
        #endregion Constructor

        #region Create Object
        internal static RemoteAreaDomainObjectAssociation Create(string name, ProjectDomainObjectBase ownerOfTheList, Area area)
        {
            return new RemoteAreaDomainObjectAssociation(name, ownerOfTheList, area);
        }
        /// <summary>
        /// Takes the id from the row the reader is positioned on and then initializes from that
        /// same row, with no second query, unless the id is deleted or already cached.
        /// </summary>
        internal static RemoteAreaDomainObjectAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint remoteDeviceId = (uint)reader.GetUInt32("Id");
            return FetchInternal(remoteDeviceId, reader);
        }
        #endregion Create Object

        #region Fetch
        internal static RemoteAreaDomainObjectAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Both Fetch (reader null) and the bulk loader (reader given) pass through here, so the
        /// deleted check and the cache lookup apply to both.
        /// </summary>
        static RemoteAreaDomainObjectAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids registered with DeleteManager give null even if a database row still exists.
            if (DeleteManager.IsContained(ObjectType.RemoteAreaDomainObjectAssociation, id))
            {
                return null;
            }

            var association = (RemoteAreaDomainObjectAssociation)Cache.GetCache().Get(ObjectType.RemoteAreaDomainObjectAssociation, id);
            if (association == null)
            {
                association = new RemoteAreaDomainObjectAssociation();
                // With no reader the row is queried by id. With a reader the current row is used
                // as it stands, so the caller must already have positioned the reader on the
                // matching row.
                if (reader == null)
                {
                    association.DBFetch(id);
                }
                else
                {
                    association.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(association);
        }

        /// <exclude />
        protected void DBFetch(uint id)
        {
            // If the query returns no row, the object is passed on to ValidateAndReturn without
            // being initialized.
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RemoteAreaDomainObjectAssociation"))
            {
                provider.Add("@Id", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    this.InitializeFromDatabase(reader);
                }
            }
        }

        /// <exclude />
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Nullreferenecisinvalidfor, new object[] { "reader" });
            }

            // Walks every result set the reader returns, not just the first. Rows whose id is
            // already cached return the cached object and do not re-read the row.
            do
            {
                while (reader.Read())
                {
                    RemoteAreaDomainObjectAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }
        #endregion Fetch

        #region Write
        /// <exclude />
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written even for a deleted association; the remaining columns are written only
            // while it is live.
            writer.Write("Id", this.Id);

            if (!this.IsDeleted)
            {
                writer.Write("ParentID", BelridorParent.Id);
                writer.Write("ParentObjectType", (int)this.BelridorParent.ObjectType);
                // Assumes a live association always has an area, because AssociatedArea is
                // dereferenced without a null check.
                writer.Write("AssociatedAreaID", this.AssociatedArea.Id);
                writer.Write("Name", this.Name);
                // DesignRevision is always written as 1.
                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);
                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("WhereUsedId", this.GetWhereUsedId());
            }
        }
        #endregion Write

        #region Initialize From Database
        /// <exclude />
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Suppresses property events while the fields are filled from the row, and restores
            // them at the end.
            SuppressEvent = true;

            uint instance = reader.GetNotNullUInt32("WhereUsedId");
            this.SetWhereUsed(instance);

            this.id = this.GetRemoteDeviceIdFromReader(reader);
            this.name = reader.GetString("Name");

            reader.GetNotNullUInt16("DesignRevision");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");

            // The stored ParentObjectType decides which Fetch resolves ParentID.
            this.SetParent((ObjectType)reader.GetUInt32("ParentObjectType"), reader);

            this.MarkOld();
            // The object enters the cache before the area reference is attached, so any fetch of
            // this id made afterwards finds this instance instead of building a second one.
            Cache.GetCache().Add(this);

            // A null AssociatedAreaID leaves the lazy reference unset, so AssociatedArea then
            // returns null.
            uint? areaId = reader.GetUInt32("AssociatedAreaID");
            if (areaId != null)
            {
                associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(areaId, Area.Fetch);
            }

            this.MarkOld();

            SuppressEvent = false;
        }
        #endregion Initialize From Database

        #region Delete
        /// <exclude />
        protected override void DeleteInternal()
        {
            // The area and the parent are read before the base delete runs, so validation uses the
            // links the association had when deletion started.
            Area area = AssociatedArea;
            var existingDevice = this.BelridorParent as IRemoteAreaControllable;
            base.DeleteInternal();
            // Re-validates the area with isAdded false, treating the parent's item types as
            // removed from it.
            if (area != null)
            {
                ValidateAreaItem(false, area, existingDevice);
            }
        }
        /// <exclude />
        protected override void DeleteDescendants()
        {
            // Nothing beneath this association is deleted along with it.
            return;
        }
        #endregion Delete

        #region Copy Paste

        internal override void CloneAssociations()
        {
            // Acts only during a canvas or classic area paste, and only when both the parent and
            // the area were copied. The clipboard cache maps each original object to its clone.
            if (!PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress() ||
                !ClipboardContext.Instance.Cache.ContainsKey(this.BelridorParent) ||
                !ClipboardContext.Instance.Cache.ContainsKey(this.AssociatedArea))
            {
                return;
            }

            IRemoteAreaControllable belridorParent = ClipboardContext.Instance.Cache[this.BelridorParent] as IRemoteAreaControllable;
            Area clonedArea = ClipboardContext.Instance.Cache[this.AssociatedArea] as Area;
            // Assigns the cloned area to the cloned parent unless that parent already has an
            // association to it, so pasting the same pair twice adds no duplicate link.
            if (!belridorParent.ObservableAssignedRemoteAreaAssociation.Any(association => association.AssociatedArea == clonedArea))
            {
                belridorParent.AssignRemoteAreaAssociation(clonedArea);
            }
        }

        #endregion Copy Paste

        #region Methods

        uint GetRemoteDeviceIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("Id");
        }

        /// <exclude />
        Area GetAssociatedArea()
        {
            return LazyLoadedAssociatedArea;
        }
        #endregion Methods

        #region Associations

        public void SetAssociationCallback(AssociationCallbackMethods<RemoteAreaDomainObjectAssociation, Area> callbackMethods)
        {
            // The unassign delegate is chosen now, not when it is called. It is bound to the area
            // linked at registration, or is the null delegate when there is no area.
            AssociationBase<RemoteAreaDomainObjectAssociation, Area>.UnassignObjectMethod unassignObjectMethod = this.LazyLoadedAssociatedArea == null ?
            callbackMethods.NullUnassignDelegate : this.LazyLoadedAssociatedArea.UnassignRemoteDomainObjectAssociation;
            callbackMethods.SetCallbackMethods(this.GetAssociatedArea, this.SetAssociatedArea, unassignObjectMethod, this.LoadAssociatedRemoteArea);
        }

        private void SetParent(ObjectType objectType, IBelridorDataReader reader)
        {
            // Example: ParentObjectType Sensor resolves ParentID through Sensor.Fetch. Any type
            // other than ControlStationDevice or Sensor falls back to EnclosureDevice.Fetch.
            switch (objectType)
            {
                case ObjectType.ControlStationDevice:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), ControlStationDevice.Fetch));
                    break;
                case ObjectType.Sensor:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), Sensor.Fetch));
                    break;
                default:
                    this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), EnclosureDevice.Fetch));
                    break;
            }
        }

        /// <exclude />
        public override IEnumerable<Link> GetLinksAssignedTo()
        {
            // Collects the links of every device and sensor in the area plus the parent's own
            // links, then drops null entries. Duplicates are kept. The result is empty when the
            // parent is not a ProjectDomainObjectBase.
            var linksAssign = new List<Link>();
            ProjectDomainObjectBase devices = this.BelridorParent as ProjectDomainObjectBase;
            if (devices != null)
            {
                var associatedArea = this.AssociatedArea;
                linksAssign.AddRange(associatedArea.GetAllDevices().SelectMany(d => d.GetLinksAssignedTo()));
                linksAssign.AddRange(associatedArea.GetAllSensors().SelectMany(s => s.GetLinksAssignedTo()));
                linksAssign.AddRange(devices.GetLinksAssignedTo());
                linksAssign.RemoveAll(link => link == null);
            }

            return linksAssign;
        }

        public bool GetAssignmentWarningsStatus()
        {
            bool isRemoteAssignmentWarningRequired = false;
            DomainObjectBase belridorParent = this.BelridorParent;
            var device = belridorParent as DomainDeviceBase;
            // A missing controlling processor makes the comparison null rather than false, so the
            // check runs only for a device with a processor whose IsAthenaProcessor() returns
            // false.
            if (device != null && device.ControllingProcessor?.EnclosureType.IsAthenaProcessor() == false)
            {
                var assignedAreaDevices = this.AssociatedArea.GetAllDevices().Where(d => d.LinkToCommunicationsMasterDevice != null);
                // True only when the device has a master link, the area has devices with master
                // links, and none of them shares the device's master link or controlling
                // processor. Example: device on master A with processor P1, area devices on master
                // B with P2, gives true; one area device on P1 gives false.
                isRemoteAssignmentWarningRequired = device.LinkToCommunicationsMasterDevice != null &&
                    assignedAreaDevices.Any() && !assignedAreaDevices.Any(d => d.LinkToCommunicationsMasterDevice.Equals(device.LinkToCommunicationsMasterDevice) ||
                    (d.ControllingProcessor != null && d.ControllingProcessor.Equals(device.ControllingProcessor)));
            }

            return isRemoteAssignmentWarningRequired;
        }

        private void LoadAssociatedRemoteArea(Area area)
        {
            // Replaces the area without change events, dirty marking or validation; this is the
            // loader handed out in SetAssociationCallback.
            if (this.AssociatedArea != area)
            {
                this.LazyLoadedAssociatedArea = area;
            }
        }

        private void SetAssociatedArea(Area area)
        {
            if (this.AssociatedArea != area)
            {
                // A non-null area is validated as an addition. Clearing to null validates the
                // previous area as a removal, so the previous area is captured before the
                // reference is overwritten.
                Area areaReference = null;
                bool isAdded = false;
                if (area != null)
                {
                    areaReference = area;
                    isAdded = true;
                }
                else
                {
                    areaReference = this.AssociatedArea;
                }

                this.LazyLoadedAssociatedArea = area;
                RaisePropertyChangeAndMarkDirty("AssociatedArea");

                // Runs after the change is raised, on the area picked above rather than on the new
                // value, which may be null.
                ValidateAreaItem(isAdded, areaReference, this.BelridorParent as IRemoteAreaControllable);
            }
        }

        private void ValidateAreaItem(bool isAdded, Area associatedArea, IRemoteAreaControllable parentDevice)
        {
            // Only a DomainDeviceBase parent (through GetAreaItemTypes) or a Sensor parent
            // (through GetAreaItemType) triggers validation. Any other parent, or none, leaves the
            // area as it is.
            if (parentDevice != null)
            {
                if (parentDevice is DomainDeviceBase domainDevice)
                {
                    associatedArea.ValidateAreaItems(isAdded, domainDevice.GetAreaItemTypes(associatedArea));
                }
                else if (parentDevice is Sensor sensor)
                {
                    associatedArea.ValidateAreaItems(isAdded, sensor.GetAreaItemType(associatedArea));
                }
            }
        }
        #endregion Associations

        #region ProcessorTransfer

        public override void CompileProcessorsToTransferTo()
        {
            // Adds only this association's own id to the compiler's processor map.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }
        #endregion ProcessorTransfer
    }
}
