/*
 * Keeps a schedule's one-time events as a list owned by a parent Schedule. Fetch reloads the
 * parent and, for a parent that is already stored, reads its events from the project database,
 * reusing cached instances. The AddNew and InsertNew overloads create each event against the
 * current owner, either with a given name or with one from GetNextObjectName(3), then append it or
 * insert it at an index. OwnerOfTheList is shared state that both the fetch path and the create
 * methods read and replace.
 */
namespace Belridor.Gulliver.DomainObjects {

    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    /// <summary>
    /// Collection of objects of type OneTimeSchedule
    /// </summary>
    internal class OneTimeScheduleList : DomainObjectListBase<OneTimeSchedule, Schedule> {

        /// <summary>
        /// Create an instance of OneTimeScheduleList.
        /// </summary>
        /// <param name="parent">Parent Schedule object.</param>
        /// <param name="listName">Name of the list</param>
        public OneTimeScheduleList(Schedule parent, string listName)
            : base(parent, listName) {
            // Stores the localized one-time event label as the list's default item base name.
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.EventListOneTimeLabel);
        }

        #region public methods
        /// <summary>
        /// Fetch list of OneTimeSchedules from the data store.
        /// </summary>
        /// <remarks>Parent Schedule will be fetched from data store and that object will be used as parent</remarks>
        public override void Fetch() {
            // Read parent Schedule ID
            uint parentScheduleId = this.OwnerOfTheList.Id;

            // The Schedule fetched here, before the list is read, is the one left as owner by the
            // assignment below, replacing the one set inside FetchOneTimeScheduleList.
            Schedule parentSchedule = Schedule.Fetch(parentScheduleId);
            // The IsNew check inside runs against the owner the list had before this call, because
            // the owner is only replaced afterwards.
            this.FetchOneTimeScheduleList(parentScheduleId);

            this.OwnerOfTheList = parentSchedule;
        }

        /// <summary>
        /// Add a new OneTimeSchedule
        /// </summary>
        /// <remark>Default values will be used to create the entry</remark>
        /// <returns>Created OneTimeSchedule object</returns>
        public override OneTimeSchedule AddNew() {
            // Create new OneTimeSchedule
            OneTimeSchedule temp = OneTimeSchedule.Create(this.GetNextObjectName(3), this.OwnerOfTheList);

            // The event is built with the current owner before it is appended, so it never exists
            // without a parent.
            this.Add(temp);

            return temp;
        }

        /// <summary>
        /// Insert a new OneTimeSchedule at a specified index
        /// </summary>
        /// <returns>Created OneTimeSchedule instance.</returns>
        /// <remarks>Default values will be used to create new instance</remarks>
        public override OneTimeSchedule InsertNew(int index) {
            // Create new OneTimeSchedule
            OneTimeSchedule temp = OneTimeSchedule.Create(this.GetNextObjectName(3), this.OwnerOfTheList);
            // Same creation as the parameterless AddNew, but the event goes in at the given
            // position instead of the end.
            this.Insert(index, temp);

            return temp;
        }

        /// <summary>
        /// Add a new OneTimeSchedule with specified name
        /// </summary>
        /// <param name="name">Name of the new OneTimeSchedule</param>
        /// <returns>Created OneTimeSchedule object</returns>
        public override OneTimeSchedule AddNew(string name) {
            // Create new OneTimeSchedule
            OneTimeSchedule temp = OneTimeSchedule.Create(name, this.OwnerOfTheList);

            // The caller's name is used unchanged, with no default naming.
            this.Add(temp);

            return temp;
        }

        /// <summary>
        /// Insert a new OneTimeSchedule object with specified name at a specific index
        /// </summary>
        /// <param name="index">Index at which the new object to be inserted</param>
        /// <param name="name">Name of the new OneTimeSchedule to be inserted</param>
        /// <returns>Inserted object</returns>
        public override OneTimeSchedule InsertNew(int index, string name) {
            // Create new OneTimeSchedule
            OneTimeSchedule temp = OneTimeSchedule.Create(name, this.OwnerOfTheList);
            // Combines a caller-given name with a chosen position.
            this.Insert(index, temp);

            return temp;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Fetch the OneTimeSchedules belonging to the given Schedule from the data store.
        /// </summary>
        /// <param name="parentScheduleId">ID of the parent Schedule</param>
        private void FetchOneTimeScheduleList(uint parentScheduleId) {
            // An owner that is not yet stored has no rows to read, so the list stays as it is and
            // no query runs.
            if (!this.OwnerOfTheList.IsNew) {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_OneTimeSchedulesInSchedule")) {
                    // The cast to uint? selects the nullable parameter overload for the schedule
                    // ID.
                    provider.Add("@ScheduleID", (uint?)parentScheduleId);
                    IBelridorDataReader reader = provider.ExecuteReader();

                    // The owner is reloaded from the store before rows are added, so the
                    // suppression flag below is set on that reloaded instance.
                    this.OwnerOfTheList = Schedule.Fetch(parentScheduleId);
                    // List-changed events on the owner stay off while rows are added one by one
                    // and are turned back on after the loop.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read()) {
                        // A row whose event is already cached yields that same instance, so
                        // repeated fetches share objects instead of making duplicates.
                        OneTimeSchedule oneTimeSchedule = OneTimeSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(oneTimeSchedule);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        #endregion
    }
}
