/*
 * Links a daily routine to one timeclock event, with a flag that enables or disables that event in
 * the routine. A new link is created through Create, which checks that the event exists and
 * belongs to the same project and then registers the link with the event. Saved links are loaded
 * through FetchInternal, which uses the delete list and the cache before it reads a row. The
 * association callbacks let the event side read, set and load the link. The remaining methods copy
 * links on paste, write their columns, and map each link to the processors of its event for
 * transfer.
 */
using System;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using System.Reflection;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains the object that will be contained under DailyRoutines
    /// </summary>
    [Serializable]
    public class RoutineEventAssociation : ProjectDomainObjectBase, IAssociationObject<RoutineEventAssociation, TimeClockEvent>
    {
        #region IAssociationObject Implementation (for TimeClockEventAssignedTo)

        /// <summary>
        /// Registers the callbacks used by the association with the assigned TimeClockEvent.
        /// </summary>
        /// <param name="callbackMethods"></param>
        void IAssociationObject<RoutineEventAssociation, TimeClockEvent>.SetAssociationCallback(AssociationCallbackMethods<RoutineEventAssociation, TimeClockEvent> callbackMethods)
        {
            // The unassign delegate is chosen when the callbacks are registered: it is bound to
            // whichever event is assigned at that moment, or to the null delegate when none is.
            callbackMethods.SetCallbackMethods(
                new AssociationBase<RoutineEventAssociation, TimeClockEvent>.GetAssignedObjectMethod(GetAssociatedTimeClockEvent),
                new AssociationBase<RoutineEventAssociation, TimeClockEvent>.SetAssignedObjectMethod(SetAssociatedTimeClockEvent),
                LazyLoadedTimeClockEventAssignedTo == null ? callbackMethods.NullUnassignDelegate : LazyLoadedTimeClockEventAssignedTo.UnassignRoutineEventAssociation,
                new AssociationBase<RoutineEventAssociation, TimeClockEvent>.LoadAssignedObjectMethod(LoadAssociatedTimeClockEvent));
        }

        private TimeClockEvent GetAssociatedTimeClockEvent()
        {
            return LazyLoadedTimeClockEventAssignedTo;
        }

        private void SetAssociatedTimeClockEvent(TimeClockEvent newTimeClockEventAssignedTo)
        {
            // The previous event is captured before the field changes, so it can still be marked
            // when the link is cleared.
            TimeClockEvent oldTimeClockEvent = LazyLoadedTimeClockEventAssignedTo;
            if (LazyLoadedTimeClockEventAssignedTo != newTimeClockEventAssignedTo)
            {
                LazyLoadedTimeClockEventAssignedTo = newTimeClockEventAssignedTo;
                RaisePropertyChangeAndMarkDirty("TimeClockEventAssignedTo");
            
            }
            // The repercussion of setting new TCE must be handled irrespective of whether it's same, yet unassigned or newObject
            if (newTimeClockEventAssignedTo != null)
                newTimeClockEventAssignedTo.RaisePropertyChangeAndMarkDirty("RoutineEventAssociations");
            else
                oldTimeClockEvent.RaisePropertyChangeAndMarkDirty("RoutineEventAssociations");
        }

        /// <summary>
        /// Unlike SetAssociatedTimeClockEvent, this sets the reference without raising a change or
        /// marking anything dirty.
        /// </summary>
        private void LoadAssociatedTimeClockEvent(TimeClockEvent newAssignedTC)
        {
            if (LazyLoadedTimeClockEventAssignedTo != newAssignedTC)
            {
                LazyLoadedTimeClockEventAssignedTo = newAssignedTC;
            }
        }

        #endregion

        #region Private Members

        #region Associations

        /// <summary>
        /// Stays null until an event is first assigned, and then holds a lazily loaded reference to
        /// that event.
        /// </summary>
        Belridor.Gulliver.Infrastructure.ReferenceLazyLoad.ReferenceLazyLoad<uint, ObjectType, TimeClockEvent> timeClockEventAssignedTo;

        #endregion

        #region Attributes

        /// <summary>
        /// New links start enabled; loading from the database replaces this with the stored value.
        /// </summary>
        bool timeClockEventEnabled = true;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Used only by FetchInternal, which fills the empty instance from the database afterward.
        /// </summary>
        private RoutineEventAssociation() 
        {
            ObjectType = ObjectType.RoutineEventAssociation;
        }

        /// <summary>
        /// Used when creating a new object.
        /// </summary>
        private RoutineEventAssociation(string name, TimeClockEvent timeClockEvent, DailyRoutine belridorParent)
            : base(ObjectType.RoutineEventAssociation, name, belridorParent)
        {
            // Both checks run before the link is registered with the event, so a rejected argument
            // leaves the event untouched.
            if (timeClockEvent == null)
                throw new BelridorInvalidArgumentException(I18NStringKey.RES_DOM_EXP_RoutineEventAssociation_MustHaveTimeClockEvent);

            // The project ancestor of this object comes through the parent routine given to the
            // base constructor, so the parent must already be set by this point.
            if (timeClockEvent.GetAncestorObject(ObjectType.Project) != GetAncestorObject(ObjectType.Project))
                throw new BelridorInvalidArgumentException(I18NStringKey.RES_DOM_EXP_RoutineEventAssociation_TimeClockEventMustBeInSameProject);

            // Registration with the event is the last step of construction.
            timeClockEvent.AssignRoutineEventAssociation(this);
        }

        #endregion

        #region Private Properties

        private TimeClockEvent LazyLoadedTimeClockEventAssignedTo
        {
            get
            {
                // Returns null when no event has ever been assigned, instead of creating an empty
                // reference.
                if (timeClockEventAssignedTo == null)
                    return null;

                return timeClockEventAssignedTo.Value;
            }

            set
            {
                // The wrapper is created on the first assignment, and later assignments reuse it.
                if (timeClockEventAssignedTo == null)
                    timeClockEventAssignedTo = new ReferenceLazyLoad<uint, ObjectType, TimeClockEvent>(value);
                else
                    timeClockEventAssignedTo.Value = value;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Read-only from outside; changing the event goes through the association callbacks.
        /// </summary>
        public TimeClockEvent TimeClockEventAssignedTo
        {
            get
            {
                return LazyLoadedTimeClockEventAssignedTo;
            }
        }

        public bool TimeClockEventEnabled
        {
            get
            {
                return timeClockEventEnabled;
            }
            internal set
            {
                // Only a real change raises the event and marks the object dirty, so writing the
                // same value again leaves it clean.
                if (timeClockEventEnabled != value)
                {
                    timeClockEventEnabled = value;
                    RaisePropertyChangeAndMarkDirty("TimeClockEventEnabled");
                }
            }
        }

        #endregion

        #region Cache Related Functions

        private static RoutineEventAssociation FetchInternal(uint id, Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Links that are waiting to be deleted resolve to null, even when they are still in
            // the cache.
            if (DeleteManager.IsContained(ObjectType.RoutineEventAssociation, id)) return null;
            RoutineEventAssociation routineEventAssociationToReturn = Cache.GetCache().Get(ObjectType.RoutineEventAssociation, id) as RoutineEventAssociation;

            // The database is read only on a cache miss. With no reader, the row is fetched by id;
            // with a reader, the current row is used.
            if (routineEventAssociationToReturn == null)
            {
                routineEventAssociationToReturn = new RoutineEventAssociation();
                if (reader == null)
                    routineEventAssociationToReturn.DBFetch(id);
                else
                    routineEventAssociationToReturn.InitializeFromDatabase(reader);
            }

            return DomainObjectBase.ValidateAndReturn(routineEventAssociationToReturn);
        }

        /// <summary>
        /// Creates a new RoutineEventAssociation instance with specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns> 
        internal static RoutineEventAssociation Create(string name, TimeClockEvent timeClockEvent, DailyRoutine belridorParent)
        {
            RoutineEventAssociation instance = new RoutineEventAssociation(name, timeClockEvent, belridorParent);

            return instance;
        }

        /// <summary>
        /// Create a RoutineEventAssociation from a reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        internal static RoutineEventAssociation CreateNewIfNotInCacheElseReturnCachedVersion(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            return FetchInternal(GetRoutineEventAssociationIdFromReader(reader), reader);
        }

        /// <summary>
        /// Fetches a RoutineEventAssociation from the database with a particular ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static RoutineEventAssociation Fetch(uint id)
        {
            return FetchInternal(id, null);
        }

        public static uint GetRoutineEventAssociationIdFromReader(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // The ID column must not be null, because reading .Value from an empty nullable
            // throws.
            return reader.GetUInt32("RoutineEventAssociationID").Value;
        }

        #endregion

        #region Persistance Related Functions


        protected void DBFetch(uint id)
        {
            using (IDBProvider provider = Belridor.Gulliver.Infrastructure.DatabaseFramework.DataAccessManager.NewProjectProvider("sel_RoutineEventAssociation"))
            {
                provider.Add("@InpRoutineEventAssociationID", id);

                Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader result = provider.ExecuteReader();
                // When no row matches, the instance stays empty and is never added to the cache.
                if (result.Read())
                {
                    this.InitializeFromDatabase(result);
                }
            }
        }

        protected override void InitializeFromDatabase(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Events are muted while the fields are filled in, so loading does not look like a
            // user edit.
            SuppressEvent = true;

            id = GetRoutineEventAssociationIdFromReader(reader);
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
            needsTransfer = reader.GetBool("NeedsTransfer");
            timeClockEventEnabled = reader.GetBool("TimeClockEventEnabled");

            // The stored parent type decides which routine kind SetParent loads lazily.
            ObjectType dailyRoutineType = (ObjectType)reader.GetUInt16("ParentDailyRoutineType").Value;
            SetParent(dailyRoutineType, reader.GetUInt32("ParentDailyRoutineID"));

            MarkOld();

            // The link is in the cache before its event is loaded, so any lookup of this id while
            // the event loads its members gets this instance back from FetchInternal.
            Cache.GetCache().Add(this);

            TimeClockEvent timeClockEventAssignedTo = TimeClockEvent.Fetch(reader.GetNotNullUInt32("TimeClockEventAssignedToID"));
            // A deleted or missing event is skipped, and the link stays in the cache without its
            // event's members loaded.
            if (timeClockEventAssignedTo != null && !timeClockEventAssignedTo.IsDeleted)
                timeClockEventAssignedTo.GetMembers();

            // MarkOld is repeated after the event is loaded, so anything recorded while the
            // event's members loaded does not leave this link marked as changed.
            MarkOld();

            SuppressEvent = false;
        }

        protected override void DeleteDescendants()
        {
            //RoutineEventAssociation doesn't have any children to delete.
        }

        #endregion

        #region Copy/Paste Functions

        /// <summary>
        /// Can be cloned only under a ReusableRoutine, and the event must already have been cloned
        /// into the clipboard cache during the same paste.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            RoutineEventAssociation clonedRoutineEventAssociation = null;

            if (parent.ObjectType == ObjectType.ReusableRoutine)
            {
                ReusableRoutine clonedReusableRoutine = (ReusableRoutine)parent;
                TimeClockEvent clonedTimeClockEvent = (TimeClockEvent)ClipboardContext.Instance.Cache[this.TimeClockEventAssignedTo];

                clonedRoutineEventAssociation = clonedReusableRoutine.AddNewRoutineEventAssociation(clonedTimeClockEvent);
                // The original is mapped to its clone so that later steps of the same paste can
                // find the copy.
                ClipboardContext.Instance.Cache.Add(this, clonedRoutineEventAssociation);

                // The flag is copied after the link is created, because
                // AddNewRoutineEventAssociation builds the link with the default enabled state.
                clonedRoutineEventAssociation.TimeClockEventEnabled = this.TimeClockEventEnabled;
            }
            else
            {
                throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
            }

            return clonedRoutineEventAssociation;
        }


        protected override bool IsCloneOfInternal(DomainObjectBase target)
        {

            // Only the enabled flag is compared; the cast throws when the target is not a
            // RoutineEventAssociation.
            RoutineEventAssociation comparableObject = (RoutineEventAssociation)target;
            if (this.TimeClockEventEnabled != comparableObject.TimeClockEventEnabled)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region SetPropertyFunctions

        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Business rules check the new value before anything is changed.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object oldPropertyValue = null;
            if (propertyName == "TimeClockEventEnabled")
            {
                oldPropertyValue = this.TimeClockEventEnabled;
                TimeClockEventEnabled = (bool)propertyValue;
            }
            else
                oldPropertyValue = base.SetPropertyInternal(propertyName, propertyValue);

            // The value from before the change is returned to the caller, and names other than
            // TimeClockEventEnabled are handled by the base class.
            return oldPropertyValue;
        }

        #endregion

        #region Public Methods

        public override void CompileProcessorsToTransferTo()
        {
            // An event must be assigned here, because its processor list and master processor
            // decide where the link is transferred.
            ReadOnlyCollection<uint> processorIds = this.TimeClockEventAssignedTo.ProcessorsToTransferToIds;
            uint? masterProcessorId = this.TimeClockEventAssignedTo.MasterProcessorId;

            // The link is mapped to processors only when the event has at least one processor and
            // a master; in any other case, only the link's Id is registered.
            if (processorIds.Count > 0 && masterProcessorId != null)
                ObjectToProcessorMap.Add(this, processorIds, masterProcessorId);
            else
                ObjectToProcessorMap.Add(Id);
        }

        #endregion

        #region Persistence related function


        internal override void WriteProperties(IWriter writer)
        {
            writer.Write("Id", this.Id);
            // A deleted link writes only its Id and NeedsTransfer; every other column is written
            // only while it still exists.
            if (!IsDeleted)
            {
                writer.Write("WhereUsedId", GetWhereUsedId());

                writer.Write("ObjectType", (ushort)this.ObjectType);

                // The parent's id and type are written so that SetParent can pick the right
                // routine kind when the link is loaded again.
                writer.Write("ParentDailyRoutineID", this.BelridorParent.Id);
                writer.Write("ParentDailyRoutineType", (ushort)this.BelridorParent.ObjectType);

                // The design revision is always written as 1.
                writer.Write("DesignRevision", (ushort)1);
                writer.Write("DatabaseRevision", this.DatabaseRevision);

                writer.Write("SortOrder", new int?(SortOrder));

                writer.Write("Name", Name);
                writer.Write("TimeClockEventAssignedToID", TimeClockEventAssignedTo.Id);
                writer.Write("TimeClockEventEnabled", this.timeClockEventEnabled);
            }
            writer.Write("NeedsTransfer", this.NeedsTransfer);
        }

        public static void LoadAllObjectsFromDB(Belridor.PCDesigner.DatabaseAccessServices.IBelridorDataReader reader)
        {
            // Goes through every result set and every row in it, handing each row to the
            // cache-aware factory.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                }
            } while (reader.NextResult());

        }

        protected override void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // Only ReusableRoutine and OneTimeRoutine parents are handled; any other type leaves
            // the parent unset.
            switch (parentObjectType)
            {
                case ObjectType.ReusableRoutine:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ReusableRoutine.Fetch));
                    break;

                case ObjectType.OneTimeRoutine:
                    SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, OneTimeRoutine.Fetch));
                    break;
            }
        }

        #endregion
    }
}
