/*
 * Represents a persisted link from a remote switch-leg controller, owned by a control station
 * device, to the SwitchLegController it drives. Loading mirrors the area association: every
 * creation checks DeleteManager and the cache, and initializes either from a fetched row or from a
 * shared reader's current row. During initialization the object enters the cache and then asks the
 * linked controller to load its remote list. The link itself is changed through the getter,
 * setter, unassign and loader delegates handed to the association framework.
 */
using System;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;

namespace Belridor.Gulliver.DomainObjects
{
    public class RemoteSwitchLegController : ProjectDomainObjectBase, IAssociationObject<RemoteSwitchLegController, SwitchLegController>
    {
        #region Fields

        /// <exclude />
        private ReferenceLazyLoad<uint, ObjectType, SwitchLegController> switchLegControllerAssignedTo;

        #endregion

        #region Properties
        public SwitchLegController SwitchLegControllerAssignedTo
        {
            get
            {
                return this.GetAssignedSwitchLegController();
            }
        }

        private SwitchLegController LazyLoadedSwitchLegControllerAssignedTo
        {
            get
            {
                if (switchLegControllerAssignedTo == null)
                {
                    return null;
                }

                return switchLegControllerAssignedTo.Value;
            }
            // The first assignment creates the lazy reference around the value, and later
            // assignments replace the value inside it.
            set
            {
                if (switchLegControllerAssignedTo == null)
                {
                    switchLegControllerAssignedTo = new ReferenceLazyLoad<uint, ObjectType, SwitchLegController>(value);
                }
                else
                {
                    switchLegControllerAssignedTo.Value = value;
                }
            }
        }
        #endregion Properties.

        #region CTOR
        //made private so that no other classes can acidentaly instantiate this class with out correct paramaters like a "name" for the name or the Clone function of the parent class instantiating with the wrong object type
        /// <exclude />
        private RemoteSwitchLegController(string name, DomainDeviceBase belridorParent)
            : base(ObjectType.RemoteSwitchLegController, name, belridorParent)
        {
        }
        /// <exclude />
        private RemoteSwitchLegController()
        {
            // Used only by the fetch path, which sets every other field from a database row.
            this.ObjectType = ObjectType.RemoteSwitchLegController;
        }

        #endregion

        #region Factory Objects

        void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RemoteSwitchLegController"))
            {
                // Looks up a single row by RemoteSwitchLegControllerID. When no row comes back,
                // the object is left uninitialized.
                provider.Add("@InpRemoteSwitchLegControllerID", id);

                IBelridorDataReader childRecords = provider.ExecuteReader();

                if (childRecords.Read() == true)
                {
                    this.InitializeFromDatabase(childRecords);
                }
            }
        }

        /// <exclude />
        public static uint GetRemoteSwitchLegControllerIdFromReader(IBelridorDataReader reader)
        {
            return (uint)reader.GetUInt32("RemoteSwitchLegControllerID");
        }

        /// <exclude />
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.Nullreferenecisinvalidfor, new object[] { "reader" });
            }
            // Reads every result set, and passes each row through the cache check so that
            // already-loaded ids are not rebuilt.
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
        #region IDomainObject Members

        /// <exclude />
        public override bool CanBeDeletedExternally()
        {
            // Always false, so this object is never offered for deletion on its own.
            return false;
        }

        /// <exclude />
        protected override void DeleteDescendants()
        {
            // Returns at once; nothing beneath this object is deleted along with it.
            return;
        }

        /// <exclude />
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            this.SuppressEvent = true;

            // The id is set before the other fields, which follow from the same row.
            this.id = GetRemoteSwitchLegControllerIdFromReader(reader);

            uint instanceType = reader.GetNotNullUInt32("WhereUsedId");
            // The four template values can be null, while WhereUsedId, Name, DatabaseRevision and
            // SortOrder are read with not-null getters.
            this.templateID = reader.GetUInt32("TemplateID");
            this.templateUsedID = reader.GetUInt32("TemplateUsedID");
            this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            this.SetWhereUsed(instanceType);
            this.name = reader.GetNotNullString("Name");
            this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            this.sortOrder = reader.GetNotNullInt32("SortOrder");

            ObjectType deviceType = (ObjectType)reader.GetByte("ParentDeviceType");

            // Only a ControlStationDevice parent is accepted; any other stored parent type throws
            // NotSupportedException and stops the load before the object is cached.
            if (deviceType == ObjectType.ControlStationDevice)
            {
                this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDeviceID"), ControlStationDevice.Fetch));
            }
            else
            {
                throw new NotSupportedException(stringManager.GetExceptionString(I18NStringKey.Unsupportedstationtype, deviceType.ToString()));
            }

            this.MarkOld();
            this.SuppressEvent = false;

            // The object is cached before the linked controller is touched, so a fetch of this id
            // made while that controller loads its remote list returns this instance.
            Cache.GetCache().Add(this);
            // This method never stores the link itself. When an assigned id is present and that
            // controller is found and not deleted, the controller is asked to load its remote
            // switch-leg controllers, and the link is set through the callbacks registered in
            // SetAssociationCallback.
            if (reader.GetUInt32("SwitchLegControllerAssignedToID").HasValue)
            {
                SwitchLegController switchLegController = SwitchLegController.Fetch(reader.GetUInt32("SwitchLegControllerAssignedToID").Value);
                if (switchLegController != null && !switchLegController.IsDeleted)
                {
                    switchLegController.GetRemoteSwitchLegControllers();
                }
            }
            this.MarkOld();
        }

        /// <exclude />
        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);

            // A deleted object writes only its Id; every other column is written only while it is
            // live.
            if (!this.IsDeleted)
            {
                writer.Write("WhereUsedId", this.GetWhereUsedId());
                // Template ids are refreshed from the parent before they are written, so the
                // stored values follow the current parent rather than those read at load time.
                this.SetTemplateIDBasedOnParent();
                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);

                writer.Write("ObjectType", (ushort)this.ObjectType);

                writer.Write("ParentDeviceID", this.BelridorParent.Id);
                writer.Write("ParentDeviceType", (ushort)this.BelridorParent.ObjectType);

                ushort designRevision = 1;
                writer.Write("DesignRevision", designRevision);

                writer.Write("DatabaseRevision", this.DatabaseRevision);
                writer.Write("SortOrder", SortOrder);

                writer.Write("Name", this.Name);

                if (this.SwitchLegControllerAssignedTo != null)
                {
                    writer.Write("SwitchLegControllerAssignedToID", this.SwitchLegControllerAssignedTo.Id);
                }
                else
                {
                    // With no assigned controller, the column is written as a null int? rather
                    // than omitted.
                    writer.Write("SwitchLegControllerAssignedToID", default(int?));
                }
            }
        }

        #endregion
        #region Compiler

        /// <exclude />
        public override void CompileProcessorsToTransferTo()
        {
            // Adds only this object's own id to the compiler's processor map.
            Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(this.Id);
        }

        #endregion

        #region Associations

        private SwitchLegController GetAssignedSwitchLegController()
        {
            return this.LazyLoadedSwitchLegControllerAssignedTo;
        }
        /// <summary>
        /// Skips work when the same controller is set again. Assigning while no controller is
        /// linked always runs, even with null, and raises SwitchLegControllerAssignedTo and marks
        /// the object dirty.
        /// </summary>
        private void SetAssignedSwitchLegController(SwitchLegController newSwitchLegController)
        {
            if (LazyLoadedSwitchLegControllerAssignedTo == null || LazyLoadedSwitchLegControllerAssignedTo.Equals(newSwitchLegController) == false)
            {
                LazyLoadedSwitchLegControllerAssignedTo = newSwitchLegController;

                RaisePropertyChangeAndMarkDirty("SwitchLegControllerAssignedTo");
            }
        }
        /// <summary>
        /// Same equality rule as the setter, but without events or dirty marking, so the link can
        /// be filled during loading without counting as an edit.
        /// </summary>
        private void LoadAssignedSwitchLegController(SwitchLegController newSwitchLegController)
        {
            if (LazyLoadedSwitchLegControllerAssignedTo == null || LazyLoadedSwitchLegControllerAssignedTo.Equals(newSwitchLegController) == false)
            {
                LazyLoadedSwitchLegControllerAssignedTo = newSwitchLegController;
            }
        }
        public void SetAssociationCallback(AssociationCallbackMethods<RemoteSwitchLegController, SwitchLegController> callbackMethods)
        {
            // The unassign delegate is picked at registration: the current controller's
            // UnAssignRemoteSwitchLegController, or the null delegate when none is linked.
            callbackMethods.SetCallbackMethods(this.GetAssignedSwitchLegController, this.SetAssignedSwitchLegController, LazyLoadedSwitchLegControllerAssignedTo != null ? this.LazyLoadedSwitchLegControllerAssignedTo.UnAssignRemoteSwitchLegController : callbackMethods.NullUnassignDelegate, this.LoadAssignedSwitchLegController);
        }

        #endregion Associations
        #region INTERNAL CREATE

        /// <exclude />
        internal static RemoteSwitchLegController CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            uint remoteSwitchLegControllerId = GetRemoteSwitchLegControllerIdFromReader(reader);
            return FetchInternal(remoteSwitchLegControllerId, reader);
        }

        private static RemoteSwitchLegController FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Deleted ids give null even if a row exists; otherwise the cached instance wins over
            // a new read.
            if (DeleteManager.IsContained(ObjectType.RemoteSwitchLegController, id))
            {
                return null;
            }

            RemoteSwitchLegController remoteSwitchLegController = Cache.GetCache().Get(ObjectType.RemoteSwitchLegController, id) as RemoteSwitchLegController;
            if (remoteSwitchLegController == null)
            {
                remoteSwitchLegController = new RemoteSwitchLegController();
                if (reader == null)
                {
                    remoteSwitchLegController.DBFetch(id);
                }
                else
                {
                    remoteSwitchLegController.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(remoteSwitchLegController);
        }

        /// <exclude />
        public static RemoteSwitchLegController Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <exclude />
        internal static RemoteSwitchLegController Create(string name, DomainDeviceBase belridorParent)
        {
            // The only path that creates a new unsaved instance, because both constructors are
            // private.
            return new RemoteSwitchLegController(name, belridorParent);
        }

        #endregion
    }
}
