/*
 * Represents one link between a presence-detection group and an indicator object (a control
 * station device, occupancy group or door), loading it from the project database and keeping one
 * cached instance per id. Rows come in through FetchInternal, which checks the delete manager,
 * then the cache, and only then builds a new object from a reader or a query.
 * InitializeFromDatabase fills the fields, caches the instance and then resolves the indicator
 * through SetAssociatedObject. The isLoadingAssociatedObject flag is shared by the loaders and the
 * AssociatedObject setter, so that a null indicator met during loading does not delete the link.
 * CompileProcessorsToTransferTo decides which processors receive the link.
 */
using System.Collections.Generic;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The association framework reaches the indicator through the callbacks registered in
    /// SetAssociationCallback, not through the field directly.
    /// </summary>
    public class PDGroupPDIndicatorAssociation : ProjectDomainObjectBase, IAssociationObject<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>
    {
        /// <summary>
        /// Lazy reference to the indicator; stays null until the AssociatedObject setter first
        /// runs.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase> associatedObject;
        /// <summary>
        /// True only while a loader is assigning AssociatedObject; it keeps the setter from
        /// deleting this link.
        /// </summary>
        private bool isLoadingAssociatedObject = false;

        static PDGroupPDIndicatorAssociation()
        {
            // Registers a check that runs a DeleteCommand on this type through
            // VerifyActionWillDisableGPD.
            VerifyActionWillDisableGPD.Create(typeof(DeleteCommand), typeof(PDGroupPDIndicatorAssociation), I18NStringKey.CM_ACTION_DS_PD_GROUP_ASSOCIATION_TEXT);
        }

        /// <summary>
        /// Used only by FetchInternal, which fills the object from the database straight after.
        /// </summary>
        private PDGroupPDIndicatorAssociation()
        {
            ObjectType = ObjectType.PDGroupPDIndicatorAssociation;
        }

        private PDGroupPDIndicatorAssociation(string name, ProjectDomainObjectBase associatedObject, PresenceDetectionGroup belridorParent)
            : base(ObjectType.PDGroupPDIndicatorAssociation, name, belridorParent)
        {
            // Only objects that implement IPresenceDetectionGroupIndicator can be linked; a door
            // passes only if it implements that interface.
            if (!(associatedObject is IPresenceDetectionGroupIndicator))
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.IL_PD_DEVICE_FOR_PD_GRP_NOT_VALID);
            }
            
            // Hands this new link to the indicator's AssignItemInternal.
            associatedObject.AssignItemInternal(this);
        }

        public ProjectDomainObjectBase AssociatedObject
        {
            get
            {
                // Returns null when no reference has been created yet.
                return associatedObject != null ? associatedObject.Value : null;
            }
            set
            {
                if (associatedObject == null)
                {
                    associatedObject = new ReferenceLazyLoad<uint, ObjectType, ProjectDomainObjectBase>(value);
                }
                else
                {
                    associatedObject.Value = value;
                }

                // Setting null outside loading deletes the link, so clearing the indicator removes
                // the link from the project; already-deleted links are left alone.
                if (value == null && !IsDeleted && !isLoadingAssociatedObject)
                {
                    Delete(false);
                }
            }
        }

        void IAssociationObject<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>.SetAssociationCallback(AssociationCallbackMethods<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(
                new AssociationBase<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>.GetAssignedObjectMethod(GetAssociatedAssignableObject),
                new AssociationBase<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>.SetAssignedObjectMethod(SetAssociatedAssignableObject),
                AssociatedObject != null ? new AssociationBase<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>.UnassignObjectMethod(AssociatedObject.UnassignItemInternal) : callbackMethods.NullUnassignDelegate,
                new AssociationBase<PDGroupPDIndicatorAssociation, ProjectDomainObjectBase>.LoadAssignedObjectMethod(LoadAssociatedObject));
        }

        public ProjectDomainObjectBase GetAssociatedAssignableObject()
        {
            return AssociatedObject;
        }

        public void SetAssociatedAssignableObject(ProjectDomainObjectBase associatedObject)
        {
            // Only a real change raises the event and marks the object dirty, so assigning the
            // same indicator again does not make the project dirty.
            if (AssociatedObject != associatedObject)
            {
                AssociatedObject = associatedObject;
                RaisePropertyChangeAndMarkDirty("AssociatedObject");
            }
        }

        private void LoadAssociatedObject(ProjectDomainObjectBase associatedObject)
        {
            // Unlike SetAssociatedObjectAssignableObject, this path raises no change event and
            // does not mark the object dirty, and the flag keeps a null value from deleting the
            // link.
            if (AssociatedObject != associatedObject)
            {
                isLoadingAssociatedObject = true;
                try
                {
                    AssociatedObject = associatedObject;
                }
                finally
                {
                    isLoadingAssociatedObject = false;
                }
            }
        }

        #region Public Methods
        internal static PDGroupPDIndicatorAssociation Create(string name, ProjectDomainObjectBase associatedObject, PresenceDetectionGroup belridorParent)
        {
            return new PDGroupPDIndicatorAssociation(name, associatedObject, belridorParent);
        }

        /// <summary>
        /// Returns the cached instance when the reader's id is already loaded, and otherwise builds
        /// one from the current reader row.
        /// </summary>
        internal static PDGroupPDIndicatorAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetObjectIdFromReader(reader), reader);
        }

        private static uint GetObjectIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("PDGroupPDIndicatorAssociationID").Value;
        }

        internal static PDGroupPDIndicatorAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        private static PDGroupPDIndicatorAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            // Ids queued in the delete manager always give null, even if a cached copy still
            // exists.
            if (DeleteManager.IsContained(ObjectType.PDGroupPDIndicatorAssociation, id))
            {
                return null;
            }
            PDGroupPDIndicatorAssociation pdGroupPdIndicatorAssociation = (PDGroupPDIndicatorAssociation)Cache.GetCache().Get(ObjectType.PDGroupPDIndicatorAssociation, id);
            if (pdGroupPdIndicatorAssociation == null)
            {
                pdGroupPdIndicatorAssociation = new PDGroupPDIndicatorAssociation();
                // With no reader, the row is queried by id; with a reader, the current row is used
                // as it is.
                if (reader == null)
                {
                    pdGroupPdIndicatorAssociation.DBFetch(id);
                }
                else
                {
                    pdGroupPdIndicatorAssociation.InitializeFromDatabase(reader);
                }
            }
            return ValidateAndReturn(pdGroupPdIndicatorAssociation);
        }

        /// <summary>
        /// If the query returns no row, the object is left uninitialised and is not added to the
        /// cache.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PDGroupPDIndicatorAssociation"))
            {
                provider.Add("@PDGroupPDIndicatorAssociationID",id);
                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }
        #endregion

        protected override void DeleteDescendants() { }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events are suppressed while fields are set, and the caller's previous setting is
            // restored at the end.
            bool suppressEvent = this.SuppressEvent;
            this.SuppressEvent = true;
            id = reader.GetUInt32("PDGroupPDIndicatorAssociationID").Value;
            name = reader.GetNotNullString("Name");
            SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId"));
            sortOrder = reader.GetInt32("SortOrder").Value;
            MarkOld();

            // Caching before the indicator is resolved means any lookup of this id made during
            // that resolution finds this instance instead of building a second one.
            Cache.GetCache().Add(this);

            SetAssociatedObject((ObjectType)reader.GetUInt16("AssociatedObjectType").Value, reader.GetNotNullUInt32("AssociatedObjectId"));
            xid = reader.GetString("Xid");

            // Rows stored without an Xid get one generated during loading.
            if (xid == null)
            {
                generateXID(true);
            }

            // MarkOld is called again because the steps after the first call can change the
            // object's state.
            MarkOld();
            this.SuppressEvent = suppressEvent;
            Cache.GetCache().Add(this);
        }

        #region LoadAllObjectsFromDB Method

        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null) throw new BelridorInvalidArgumentException(I18NStringKey.IL_EXCEPTION_NULL_ARGUMENT, "reader");
            // Walks every result set the reader returns, not only the first, and caches each row.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());
        }
        #endregion

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // A presence-detection group is the only parent allowed; any other type throws. The
            // parent is fetched lazily through PresenceDetectionGroup.Fetch.
            if (parentObjectType == ObjectType.PresenceDetectionGroup)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>.TypeFetchMethod(PresenceDetectionGroup.Fetch)));
            }
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.DM_INVALID_BELRIDOR_PARENT, parentObjectType, ObjectType);
        }

        private void SetAssociatedObject(ObjectType associatedObjectType, uint associatedObjectID)
        {
            isLoadingAssociatedObject = true;
            try
            {
                // An indicator type not listed here leaves AssociatedObject unassigned. A Fetch
                // that returns null assigns null, but the flag stops the setter from deleting the
                // link.
                switch (associatedObjectType)
                {
                    case ObjectType.ControlStationDevice:
                        AssociatedObject = ControlStationDevice.Fetch(associatedObjectID);
                        break;
                    case ObjectType.OccupancyGroup:
                        AssociatedObject = OccupancyGroup.Fetch(associatedObjectID);
                        break;
                    case ObjectType.Door:
                        AssociatedObject = Door.Fetch(associatedObjectID);
                        break;
                }
            }
            finally
            {
                isLoadingAssociatedObject = false;
            }
        }

        internal override void WriteProperties(IWriter visitor)
        {
            visitor.Write("Id", Id);
            // A deleted link, or one with no indicator, writes only its Id.
            if (!IsDeleted && AssociatedObject != null)
            {
                visitor.Write("ParentID", BelridorParent.Id);
                visitor.Write("ParentType", (ushort)BelridorParent.ObjectType);
                visitor.Write("AssociatedObjectId", AssociatedObject.Id);
                visitor.Write("AssociatedObjectType", (ushort)AssociatedObject.ObjectType);
                visitor.Write("SortOrder", SortOrder);
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("Xid", Xid);
                visitor.Write("Name", Name);
            }
        }

        #region Fetch List Methods

        /// <summary>
        /// Gathers every link whose indicator has the given id. Links that the delete manager says
        /// are deleted come back null and are left out.
        /// </summary>
        internal static List<PDGroupPDIndicatorAssociation> FetchPDGroupPDIndicatorAssociationsForADevice(uint id)
        {
            List<PDGroupPDIndicatorAssociation> pdGroupPDIndicatorAssociationList = new List<PDGroupPDIndicatorAssociation>();
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_PDGPDIAssociationAssignedToObject"))
            {
                provider.Add("@AssociatedObjectId", id);
                IBelridorDataReader reader = provider.ExecuteReader();
                while (reader.Read())
                {
                    PDGroupPDIndicatorAssociation pdGroupPdIndicatorAssociation = PDGroupPDIndicatorAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (pdGroupPdIndicatorAssociation != null)
                    {
                        pdGroupPDIndicatorAssociationList.Add(pdGroupPdIndicatorAssociation);
                    }
                }
            }
            return pdGroupPDIndicatorAssociationList;
        }
        #endregion

        public override void CompileProcessorsToTransferTo()
        {
            PresenceDetectionGroup parentGroup = (PresenceDetectionGroup)this.BelridorParent;
            // A link with no indicator is mapped by id alone, with no processor list.
            if (this.AssociatedObject == null)
            {
                ObjectToProcessorMap.Add(this.Id);
            }
            else
            {
                var associatedObjectProcessors = AssociatedObject.ProcessorsToTransferToIds;
                var parentProcessors = parentGroup.ProcessorsToTransferToIds;
                var parentMasterProcessorId = parentGroup.MasterProcessorId;
                // All three must be present: for example, indicator processors [2], group
                // processors [1, 3] and master 1 map the link to 1 and 3 with master 1; an empty
                // indicator list maps it by id alone.
                if (associatedObjectProcessors.Any() && parentProcessors.Any() && parentMasterProcessorId.HasValue)
                {
                    ObjectToProcessorMap.Add(this, parentProcessors, parentMasterProcessorId);
                }
                else
                {
                    ObjectToProcessorMap.Add(this.Id);
                }
            }
        }
    }
}
