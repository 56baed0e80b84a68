/*
 * Links a time-clock event to a time-clock mode and stores that link's randomized minutes, kept in
 * step with the mode. Instances come from the cache, from a reader row or from their own query.
 * Each new instance goes into the cache before its mode is fetched, so the mode's loading of its
 * associations finds this same object. The mode side drives the link through the delegates given
 * in SetAssociationCallback. Setting or loading a mode subscribes to the mode's RandomizedMinutes
 * changes. When written out, a vacation-mode time clock replaces the stored minutes with a fixed
 * value. The list class loads the associations under an event, creates new ones, and schedules a
 * matching one for deletion.
 */
using System;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Association object whose one side is a TimeClockMode, with a TimeClockEvent as its parent.
    /// </summary>
    public class TimeClockEventModeAssociation : ProjectDomainObjectBase, IAssociationObject<TimeClockEventModeAssociation, TimeClockMode>
    {
        /// <summary>
        /// Starts out null; the LazyLoadedAssociatedTimeClockMode setter creates it on the first
        /// assignment.
        /// </summary>
        private ReferenceLazyLoad<uint, ObjectType, TimeClockMode> timeClockModeAssociatedTo;
        // added to improve performance
        private int randomizedMinutes;
        /// <summary>
        /// Written in place of the stored minutes whenever the owning time clock is in vacation
        /// mode.
        /// </summary>
        private const ushort RANDOMIZED_MINUTES_FOR_VACATION = 15;

        /// <summary>
        /// Registers, once for the whole type, a business rule tied to DeleteCommand on this
        /// association type.
        /// </summary>
        static TimeClockEventModeAssociation()
        {
            CannotDeleteLastTimeClockEventModeAssociationInTimeClockEvent.Create (typeof (DeleteCommand), typeof (TimeClockEventModeAssociation), I18NStringKey.sR_TIMECLOCKEVENTMODEASSOCIATION_p50nl);
        }

        /// <summary>
        /// Used only by FetchInternal; it sets just the object type, and everything else comes from
        /// InitializeFromDatabase.
        /// </summary>
        private TimeClockEventModeAssociation()
        {
            this.ObjectType = ObjectType.TimeClockEventModeAssociation;
        }

        private TimeClockEventModeAssociation (string name, TimeClockMode associatedTimeClockMode, TimeClockEvent belridorParent)
            : base (ObjectType.TimeClockEventModeAssociation, name, belridorParent)
        {
            // The link is made by handing this object to the mode's AssignItemInternal rather than
            // by setting the mode field here.
            associatedTimeClockMode.AssignItemInternal (this);
        }

        private TimeClockMode LazyLoadedAssociatedTimeClockMode
        {
			// Returns null until some mode has been assigned or loaded.
			get { return timeClockModeAssociatedTo != null ? timeClockModeAssociatedTo.Value : null; }
            set
            {
                // Reuses the existing lazy reference when there is one, and otherwise wraps the
                // value in a new reference.
                if (this.timeClockModeAssociatedTo != null)
                    timeClockModeAssociatedTo.Value = value;
                else
                    this.timeClockModeAssociatedTo = new ReferenceLazyLoad<uint,
                    ObjectType, TimeClockMode>(value);
            }
        }

        public TimeClockMode AssociatedTimeClockMode
        {
            get { return LazyLoadedAssociatedTimeClockMode; }
        }

        public int RandomizedMinutes
        {
            get { return this.randomizedMinutes; }
            // Goes through SetProperty rather than the field, and SetPropertyInternal below
            // handles this property name.
            set { SetProperty("RandomizedMinutes", value); }
        }

        private static TimeClockEventModeAssociation FetchInternal (uint id, IBelridorDataReader reader)
        {
            // An id already recorded by DeleteManager yields null, so a pending deletion is not
            // brought back as a live object.
            if (DeleteManager.IsContained (ObjectType.TimeClockEventModeAssociation, id))
            {
                return null;
            }
            // Cache
            TimeClockEventModeAssociation timeClockEventModeAssociation = Cache.GetCache().Get (ObjectType.TimeClockEventModeAssociation, id) as TimeClockEventModeAssociation;

            // if null, create the object
            if (timeClockEventModeAssociation == null)
            {
                timeClockEventModeAssociation = new TimeClockEventModeAssociation();
                // A null reader means the call came from Fetch(id), so the object runs its own
                // query. Otherwise it is filled from the caller's current row. On a cache hit the
                // row is ignored.
                if (reader == null)
                {
                    // use the arg to fetch
                    timeClockEventModeAssociation.DBFetch (id);
                }
                else
                {
                    timeClockEventModeAssociation.InitializeFromDatabase (reader);
                }
            }
            return DomainObjectBase.ValidateAndReturn<TimeClockEventModeAssociation> (timeClockEventModeAssociation);
        }

        internal static TimeClockEventModeAssociation Create (string name, TimeClockMode associatedTimeClockMode, TimeClockEvent belridorParent)
        {
            return new TimeClockEventModeAssociation (name, associatedTimeClockMode, belridorParent);
        }

        internal static TimeClockEventModeAssociation CreateNewIfNotInCacheElseReturnCachedVersion (IBelridorDataReader reader)
        {
            uint id = GetTimeClockEventModeAssociationIdFromReader (reader);
            // Reads the id from the current row so the cache can be checked before any other
            // column is used.
            return FetchInternal (id, reader);
        }

        /// <summary>
        /// Hides the base Fetch and routes through the same cache-first path, passing no reader.
        /// </summary>
        public new static TimeClockEventModeAssociation Fetch (uint id)
        {
            return FetchInternal (id, null);
        }
        public static uint GetTimeClockEventModeAssociationIdFromReader(IBelridorDataReader reader)
        {
            return reader.GetUInt32("TimeClockEventModeAssociationID").Value;
        }

        protected void DBFetch (uint id)
        {
			// When the query returns no row, the new object is left unfilled and still goes on to
			// ValidateAndReturn.
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider ("sel_TimeClockEventModeAssn"))
            {
				dbProvider.Add ("@TimeClockEventModeAssociationID", id);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
              
                if (reader.Read())
                {
                    InitializeFromDatabase (reader);
                }
            }
        }

        /// <summary>
        /// Sets the propertyValue with the reference to the specified <see cref="DomainObjectBase"/>
        /// specified by the passed-in Id and DomainObjectType of object from the propertyName.
        /// </summary>
        /// <param name="propertyName">Name of single child property.</param>
        /// <param name="propertyValue"></param>
        /// <returns>The old property value.</returns>
        public override object SetPropertyInternal (string propertyName, object propertyValue)
        {
            // Pre-validation runs for every property name before any value changes, so a rule can
            // reject the change first.
            BusinessRuleManager.GetInstance().PreValidate (this.GetType(), this, propertyName, propertyValue);
            object oldValue;
            if (propertyName == "RandomizedMinutes")
            {
                oldValue = this.randomizedMinutes;
                // The value is converted to int before comparing. Dirty marking and the change
                // event happen only when the value actually differs, but the old value is returned
                // either way.
                if (this.randomizedMinutes != Convert.ToInt32 (propertyValue))
                {
                    this.randomizedMinutes = Convert.ToInt32 (propertyValue);
                    RaisePropertyChangeAndMarkDirty (propertyName);
                }
            }
            else
            {
                oldValue = base.SetPropertyInternal (propertyName, propertyValue);
            }
            return oldValue;
        }

        /// <summary>
        /// Initializes all the properties from the provided the <see cref="IBelridorDataReader"/>.
        /// </summary>
        /// <param name="reader">
        /// <see cref="IBelridorDataReader"/> containing data from database.
        /// </param>
        protected override void InitializeFromDatabase (IBelridorDataReader reader)
        {
            // Events are suppressed during the load so that filling the fields does not raise
            // property changes.
            this.SuppressEvent = true;
            // Fields are written directly rather than through properties, which avoids validation
            // and dirty marking while loading.
            this.id = GetTimeClockEventModeAssociationIdFromReader(reader);
            uint whereUsedID = reader.GetNotNullUInt32 ("WhereUsedId");
            SetWhereUsed (whereUsedID);
            this.name = reader.GetNotNullString ("Name");
            this.randomizedMinutes = reader.GetNotNullInt32 ("RandomizedMinutes");
            this.sortOrder = reader.GetInt32 ("SortOrder").Value;
            this.needsTransfer = reader.GetBool ("NeedsTransfer");
            // The parent event is not fetched now; it loads on first access through
            // TimeClockEvent.Fetch.
            SetParent (new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> (reader.GetUInt32 ("TimeClockEventID").Value, TimeClockEvent.Fetch));
            // The object is marked old and added to the cache before the mode is fetched. Any
            // lookup of this id made while the mode loads its associations then returns this
            // instance.
            MarkOld();
            Cache.GetCache().Add (this);
            // The mode is not stored here. It is fetched so that
            // GetAssignedTimeClockEventModeAssociations loads its associations, and the link to
            // this object is expected to come from that load.
            TimeClockMode timeClockMode = TimeClockMode.Fetch (reader.GetUInt32 ("TimeClockModeID").Value);
            timeClockMode.GetAssignedTimeClockEventModeAssociations();
            // Marks the object old a second time, so nothing that happened while the mode loaded
            // leaves it flagged as modified.
            MarkOld();
            this.SuppressEvent = false;
        }

        /// <summary>
        /// DeleteDescendants of the item, if any exists.
        /// </summary>
        protected override void DeleteDescendants()
        {
        }

        internal override void WriteProperties (IWriter writer)
        {
            // Id and NeedsTransfer are always written; all other fields are written only for
            // objects that are not deleted.
            writer.Write ("Id", this.Id);

            if (!IsDeleted)
            {
                writer.Write ("WhereUsedId", GetWhereUsedId());
                writer.Write ("ObjectType", (ushort)this.ObjectType);

                writer.Write ("ParentId", this.BelridorParent.Id);
                writer.Write ("ParentType", (ushort)this.BelridorParent.ObjectType);

                ushort designRevisionForThisObjectType = 1;
                writer.Write ("DesignRevision", designRevisionForThisObjectType);
                writer.Write ("DatabaseRevision", this.DatabaseRevision);

                writer.Write ("SortOrder", this.SortOrder);
                writer.Write ("Name", this.name);

                // Needs an assigned mode, because the mode's Id is read directly.
                writer.Write ("TimeClockModeID", LazyLoadedAssociatedTimeClockMode.Id);
                writer.Write ("TimeClockEventID", BelridorParent.Id);
                // Uses GetRandomizedMinutes, so the vacation override applies only to the written
                // output while the stored field keeps the mode's value.
                writer.Write ("RandomizedMinutes", GetRandomizedMinutes());
            }
            writer.Write ("NeedsTransfer", NeedsTransfer);
        }

        internal ushort GetRandomizedMinutes()
        {
            // The grandparent is reached through the parent event. For example, a stored value of
            // 7 under an ordinary time clock is written as 7, but under a VacationMode time clock
            // it is written as 15.
            ushort rm = (ushort)this.randomizedMinutes;
            TimeClock tc = BelridorParent.BelridorParent as TimeClock;
            if (tc != null && tc.TimeClockType == TimeClockType.VacationMode)
            {
                rm = RANDOMIZED_MINUTES_FOR_VACATION;
            }

            return rm;
        }

        /// <summary>
        /// Loads all the objects in the read stream to cache
        /// </summary>
        /// <param name="reader"><see cref="IBelridorDataReader"/> containing data from database.</param>
        public static void LoadAllObjectsFromDB (IBelridorDataReader reader)
        {
            // The do/while loop reads every row of the current result set, then moves on through
            // NextResult until no sets remain, caching each association along the way.
            do
            {
                while (reader.Read())
                {
                    CreateNewIfNotInCacheElseReturnCachedVersion (reader);
                }
            }
            while (reader.NextResult());
        }                

        public void SetAssociationCallback (AssociationCallbackMethods<TimeClockEventModeAssociation, TimeClockMode> callbackMethods)
        {
            // The unassign delegate is picked when this method runs: the mode's
            // UnassignItemInternal if a mode is set, otherwise the null delegate from the callback
            // helper.
            callbackMethods.SetCallbackMethods (GetAssociatedTimeClockMode, SetAssociatedTimeClockMode, (LazyLoadedAssociatedTimeClockMode == null ? callbackMethods.NullUnassignDelegate : LazyLoadedAssociatedTimeClockMode.UnassignItemInternal), LoadAssociatedTimeClockMode);
        }

        private TimeClockMode GetAssociatedTimeClockMode()
        {
            return LazyLoadedAssociatedTimeClockMode;
        }

        /// <summary>
        /// The path for changing the mode. It does nothing when given the same mode, and otherwise
        /// copies the mode's minutes, subscribes to the mode and marks this object dirty.
        /// </summary>
        private void SetAssociatedTimeClockMode (TimeClockMode timeClockModeAssociatedTo)
        {
            if (LazyLoadedAssociatedTimeClockMode == timeClockModeAssociatedTo)
            {
                return;
            }

            if (LazyLoadedAssociatedTimeClockMode != null)
                LazyLoadedAssociatedTimeClockMode.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler (timeClockModeAssociatedTo_PropertyChanged);
            LazyLoadedAssociatedTimeClockMode = timeClockModeAssociatedTo;
            UpdateRandomizedMinutes();
            RaisePropertyChangeAndMarkDirty ("AssociatedTimeClockMode");
        }

        /// <summary>
        /// The loading path for the mode. It subscribes to the mode but keeps the minutes read from
        /// the database and does not mark the object dirty.
        /// </summary>
        private void LoadAssociatedTimeClockMode (TimeClockMode timeClockModeAssociatedTo)
        {
            LazyLoadedAssociatedTimeClockMode = timeClockModeAssociatedTo;
            SubscribeForTimeClockModePropertyChange();
        }

        private void UpdateRandomizedMinutes()
        {
            if (LazyLoadedAssociatedTimeClockMode != null)
            {
                // Writes the field directly, so copying the minutes raises no RandomizedMinutes
                // change of its own; the AssociatedTimeClockMode change raised afterwards covers
                // it.
                this.randomizedMinutes = LazyLoadedAssociatedTimeClockMode.RandomizedMinutes;
                SubscribeForTimeClockModePropertyChange();
            }
        }

        private void SubscribeForTimeClockModePropertyChange()
        {
            // Removing the handler before adding it keeps a single subscription, however many
            // times set or load is called for the same mode.
            LazyLoadedAssociatedTimeClockMode.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler (timeClockModeAssociatedTo_PropertyChanged);
            LazyLoadedAssociatedTimeClockMode.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler (timeClockModeAssociatedTo_PropertyChanged);
        }

        void timeClockModeAssociatedTo_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (LazyLoadedAssociatedTimeClockMode != null)
                if (e.PropertyName == "RandomizedMinutes")
                {
                    // Goes through the public setter, so a change in the mode's minutes is
                    // validated here, marks this object dirty and raises its own change event.
                    this.RandomizedMinutes = LazyLoadedAssociatedTimeClockMode.RandomizedMinutes;
                }
        }
    }

    /// <summary>
    /// Defines a typed List collection that contains the <see cref= "TimeClockEventModeAssociation">time clock event mode associations</see>.
    /// </summary>
    public class TimeClockEventModeAssociationList : DomainObjectListBase<TimeClockEventModeAssociation, TimeClockEvent>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref= "TimeClockEventModeAssociationList"/> class.
        /// </summary>
        /// <param name="parent">Parent for this List.</param>
        /// <param name="listName">Name of the list property.</param>
        public TimeClockEventModeAssociationList (TimeClockEvent parent, string listName) : base (parent, listName)
        {
            // New associations get their names from this localized base name through
            // GetNextObjectName.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString  (I18NStringKey.cDEFAULT_NAME_TIMECLOCKEVENTMODEASSN_nfe4t, null);
        }

        /// <summary>
		/// Fetches time clock event mode association list for parent  from the Database.
		/// </summary>
        public override void Fetch()
        {
			uint parentTimeClockEventId = OwnerOfTheList.Id;

			// Loads the associations belonging to the owning event, identified by its id.
			FetchTimeClockEventModeAssociationList (parentTimeClockEventId);
        }

        /// <summary>
        /// Fetches time clock event mode association list for parent  from the Database.
        /// </summary>
        private void FetchTimeClockEventModeAssociationList (uint parentTimeClockEventId)
        {
            // An unsaved event has nothing stored, so the query is skipped.
            if (OwnerOfTheList.IsNew)
                return;

			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider ("sel_TmclkEvtModeAssnInTmclkEvt"))
            {
				dbProvider.Add ("@InpTimeClockEventID", parentTimeClockEventId);

                IBelridorDataReader reader = dbProvider.ExecuteReader();
                // Notifications on the owning event are suppressed while the rows are added, and
                // restored once the reader is exhausted.
                OwnerOfTheList.SuppressListChangedEvent = true;
                while (reader.Read())
                {
                    TimeClockEventModeAssociation timeClockEventModeAssociation =
                        TimeClockEventModeAssociation.CreateNewIfNotInCacheElseReturnCachedVersion (reader);
                    base.Add (timeClockEventModeAssociation);
                }
                OwnerOfTheList.SuppressListChangedEvent = false;
            }
        }

        /// <summary>
        /// Creates a new instance of type <see cref= "TimeClockEventModeAssociation"/>
        /// and populates the child item list with default values.
        /// </summary>
        /// <returns><see cref= "TimeClockEventModeAssociation"/> taken as item type for child item list.</returns>
        public TimeClockEventModeAssociation AddNew (TimeClockMode timeClockMode)
        {
            string sensorBaseName = GetNextObjectName();
            // Create passes the mode through, and the mode's AssignItemInternal links the new
            // child before the child is appended.
            TimeClockEventModeAssociation child = TimeClockEventModeAssociation.Create(sensorBaseName, timeClockMode, OwnerOfTheList);
            base.Add (child);
            return child;
        }

        /// <summary>
        /// Remove a time  clock eventmode association under a timeclock event
        /// </summary>
        /// <param name="timeClockMode">time clock mode which association needs to be removed</param>
        /// <returns>False if not found</returns>
        public bool RemoveMode(TimeClockMode timeClockMode)
        {
            TimeClockEventModeAssociation timeClockEventModeAssociation = null;
            // Stops at the first association whose mode equals the given one, so only that one is
            // scheduled for deletion even if others match.
            foreach (TimeClockEventModeAssociation association in Items)
            {
                if (association.AssociatedTimeClockMode.Equals(timeClockMode))
                {
                    timeClockEventModeAssociation = association;
                    break;
                }
            }
            if (timeClockEventModeAssociation == null)
            {
                return false;
            }
            // Delete schedules the removal; the association is not taken out of the list at this
            // point.
            timeClockEventModeAssociation.Delete(); //schedule for deletion
            return true;
        }

    }
}
