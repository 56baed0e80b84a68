/*
 * Models one link between a tenant space (the RentableSpace parent) and an Area. Instances come
 * from FetchInternal, which returns null for ids pending deletion, reuses a cached instance when
 * there is one, and otherwise builds a new object from a reader row or from its own
 * stored-procedure query. The Area is held in a lazy reference, so loading a row records only the
 * area id. The framework drives the link through the delegates handed over in
 * SetAssociationCallback. WriteProperties serializes the object, writing only the Id once it is
 * deleted.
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
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class RentableSpaceAreaAssociation : ProjectDomainObjectBase, IAssociationObject<RentableSpaceAreaAssociation, Area>
    {
        /// <summary>
        /// Stays null until the AssociatedArea setter or SetAssociatedArea creates it, so the
        /// getter must tolerate null.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, Area> associatedArea;

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills the object from the database; ObjectType is set
        /// here because the base constructor receives no type.
        /// </summary>
        private RentableSpaceAreaAssociation()
            : base()
        {
            ObjectType = ObjectType.RentableSpaceAreaAssociation;
        }

        /// <summary>
        /// The parameter hides the field, so the check and the AssignItemInternal call both act on
        /// the passed Area. A null Area fails at the ObjectType read, before any assignment.
        /// </summary>
        private RentableSpaceAreaAssociation(string name, Area associatedArea, RentableSpace belridorParent)
            : base(ObjectType.RentableSpaceAreaAssociation, name, belridorParent)
        {
            if (associatedArea.ObjectType != ObjectType.Area)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.GenInvalidArguments);
            }

            associatedArea.AssignItemInternal(this);
        }

        #endregion Constructors

        #region Public Members

        /// <summary>
        /// The setter builds the lazy reference on first assignment and later only replaces its
        /// Value, so an existing reference object is reused.
        /// </summary>
        public Area AssociatedArea
        {
            get
            {
                return associatedArea?.Value;
            }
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
        /// The unassign delegate is chosen when this runs: it is bound to the area held at that
        /// moment, or is the framework's null delegate if there is none. A later change of area
        /// does not rebind it.
        /// </summary>
        void IAssociationObject<RentableSpaceAreaAssociation, Area>.SetAssociationCallback(AssociationCallbackMethods<RentableSpaceAreaAssociation, Area> callbackMethods)
        {
            callbackMethods.SetCallbackMethods(GetAssociatedAssignableObject,
                SetAssociatedAssignableObject,
                AssociatedArea != null ? AssociatedArea.UnassignItemInternal : callbackMethods.NullUnassignDelegate,
                LoadAssociatedArea);
        }

        private Area GetAssociatedAssignableObject()
        {
            return AssociatedArea;
        }

        /// <summary>
        /// Raises the change and marks the object dirty only when the area differs, so setting the
        /// same area again leaves it clean.
        /// </summary>
        private void SetAssociatedAssignableObject(Area associatedArea)
        {
            if (AssociatedArea != associatedArea)
            {
                AssociatedArea = associatedArea;
                RaisePropertyChangeAndMarkDirty("AssociatedArea");
            }
        }

        /// <summary>
        /// Same comparison as the setter callback but never marks dirty, because it is used for
        /// loading stored state, not for edits.
        /// </summary>
        private void LoadAssociatedArea(Area associatedArea)
        {
            if (AssociatedArea != associatedArea)
            {
                AssociatedArea = associatedArea;
            }
        }

        #endregion Public Members

        #region Object Life Cycle

        internal static RentableSpaceAreaAssociation Create(string name, Area associatedArea, RentableSpace belridorParent)
        {
            return new RentableSpaceAreaAssociation(name, associatedArea, belridorParent);
        }

        /// <summary>
        /// The id is read from the current row first, so a cached instance can be found without
        /// reading the rest of the row.
        /// </summary>
        internal static RentableSpaceAreaAssociation CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            return FetchInternal(GetObjectIdFromReader(reader), reader);
        }

        private static uint GetObjectIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("RentableSpaceAreaAssociationID").Value;
        }

        internal static RentableSpaceAreaAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        /// <summary>
        /// Callers must handle null, returned for ids in the DeleteManager. On a cache hit the
        /// reader row is ignored and the cached state wins.
        /// </summary>
        private static RentableSpaceAreaAssociation FetchInternal(uint id, IBelridorDataReader reader)
        {
            if (DeleteManager.IsContained(ObjectType.RentableSpaceAreaAssociation, id))
            {
                return null;
            }

            RentableSpaceAreaAssociation obj = (RentableSpaceAreaAssociation)Cache.GetCache().Get(ObjectType.RentableSpaceAreaAssociation, id);
            if (obj == null)
            {
                obj = new RentableSpaceAreaAssociation();
                if (reader == null)
                {
                    // Without a reader the object runs its own single-row query by id.
                    obj.DBFetch(id);
                }
                else
                {
                    obj.InitializeFromDatabase(reader);
                }
            }

            return ValidateAndReturn(obj);
        }
        /// <summary>
        /// If the query returns no row, the object stays unfilled and FetchInternal still passes it
        /// to ValidateAndReturn.
        /// </summary>
        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RentableSpaceAreaAssociation"))
            {
                provider.Add("@RentableSpaceAreaAssociationID", id);

                IBelridorDataReader reader = provider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        protected override void DeleteDescendants()
        {
            //RentableSpaceAreaAssociation is a terminal association level. No tables exist further below.
        }
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The previous SuppressEvent value is restored at the end, so an outer caller's
            // setting survives this call.
            bool previousSuppressEvent = SuppressEvent;
            SuppressEvent = true;

            id = reader.GetUInt32("RentableSpaceAreaAssociationID").Value;
            name = reader.GetNotNullString("Name");

            SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
            SetWhereUsed(reader.GetNotNullUInt32("WhereUsedId") );

            sortOrder = reader.GetInt32("SortOrder").Value;

            // The object is marked old and cached once id, parent and sort order are set, so a
            // later fetch of the same id returns this instance.
            MarkOld();
            Cache.GetCache().Add(this);

            // Records only the area id. Area.Fetch runs when AssociatedArea is first read.
            SetAssociatedArea(reader.GetNotNullUInt32("AssociatedAreaId"));

            xid = reader.GetString("Xid");
            // Rows without an Xid get one generated while loading.
            if (xid == null)
            {
                generateXID(true);
            }

            SuppressEvent = previousSuppressEvent;
        }

        /// <summary>
        /// Walks every row of every result set, putting each association in the cache. Rows whose
        /// id is already cached or pending deletion are skipped by FetchInternal.
        /// </summary>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader)
        {
            if (reader == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.GenNullArgument, "reader");

            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            }
            while (reader.NextResult());
        }

        #endregion Object Life Cycle
        #region Container Service Overrides
        /// <summary>
        /// Only a RentableSpace parent is accepted. It is resolved lazily through
        /// RentableSpace.Fetch, and any other parent type throws.
        /// </summary>
        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            if (parentObjectType == ObjectType.RentableSpace)
            {
                SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, RentableSpace.Fetch));
            }
            else
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.CreationFramework_UnexpectedParentType, parentObjectType, ObjectType);
            }
        }

        private void SetAssociatedArea(uint? associatedAreaID)
        {
            associatedArea = new ReferenceLazyLoad<uint, ObjectType, Area>(associatedAreaID, Area.Fetch);
        }
        #endregion Container Service Overrides

        #region Serialization

        /// <summary>
        /// A deleted object writes only its Id. Otherwise AssociatedArea.Id forces the lazy area to
        /// load.
        /// </summary>
        internal override void WriteProperties(IWriter visitor)
        {
            visitor.Write("Id", Id);
            if (IsDeleted == false)
            {
                visitor.Write("ParentID", BelridorParent.Id);
                visitor.Write("ParentType", (ushort)BelridorParent.ObjectType);
                visitor.Write("AssociatedAreaId", AssociatedArea.Id);
                visitor.Write("SortOrder", this.SortOrder);
                visitor.Write("WhereUsedId", GetWhereUsedId());
                visitor.Write("Xid", this.Xid);
                visitor.Write("Name", this.Name);
            }
        }

        #endregion Serialization

        /// <summary>
        /// Collects every association that points at the given Area id. Ids pending deletion come
        /// back null from FetchInternal and are left out.
        /// </summary>
        internal static List<RentableSpaceAreaAssociation> FetchRentableSpaceAreaAssociationsForAnArea(uint id)
        {
            List<RentableSpaceAreaAssociation> lstRentableSpaceAreaAssociation = new List<RentableSpaceAreaAssociation>();
            using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_RSAreaAssociationAssignedToObject"))
            {
                provider.Add("@AssociatedAreaId", id);

                IBelridorDataReader reader = provider.ExecuteReader();

                while (reader.Read())
                {
                    RentableSpaceAreaAssociation rsAssociation = RentableSpaceAreaAssociation.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    if (rsAssociation != null)
                        lstRentableSpaceAreaAssociation.Add(rsAssociation);
                }
            }

            return lstRentableSpaceAreaAssociation;
        }



    }
}
