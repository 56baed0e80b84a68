/*
 * Holds the exception schedules of one Schedule. Fetch fetches the owning schedule again by id,
 * runs a stored procedure keyed by that id, and adds each row through the exception schedule
 * cache; a new owner is skipped. New items are created bound to the owner, with a caller's name or
 * a generated one, and are appended or inserted at an index. The default base name comes from
 * localized strings.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.PCDesigner.DatabaseAccessServices;
    using System.IO;

    /// <summary>
    /// Is used to hold all the exception schedule for a parent schedule. Schedule holds a child of this type.
    /// </summary>
    internal class ExceptionScheduleList : DomainObjectListBase<ExceptionSchedule, Schedule>
    {
        /// <summary>
        /// constructor
        /// </summary>
        public ExceptionScheduleList(Schedule parent, string listName) : base(parent, listName)
        {
            // Sets DefaultItemBaseName from the localized ExceptionSchedule string.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ExceptionSchedule, null);
        }
        /// <summary>
        /// Fetches Members Objects from DB.
        /// </summary>
        public override void Fetch()
        {
            // The id is taken before OwnerOfTheList is replaced by the instance that
            // Schedule.Fetch returns.
            uint scheduleId = this.OwnerOfTheList.Id;
            Schedule schedule = Schedule.Fetch(scheduleId);
            this.FetchExceptionScheduleList(scheduleId);
            this.OwnerOfTheList = schedule;
        }
        /// <summary>
        /// Fetch for the list of Exception Schedules given its parent.
        /// </summary>
        /// <param name="parentScheduleId">ExceptionSchedule parentID</param>
        private void FetchExceptionScheduleList(uint parentScheduleId)
        {
            // A new owner has no stored exception schedules, so no query is run.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ExceptionSchedInSched"))
                {
                    dbProvider.Add("@ScheduleID", parentScheduleId);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // The owner is swapped for the fetched schedule before events are switched
                    // off, so the switch and the later switch back act on the same object.
                    this.OwnerOfTheList = Schedule.Fetch(parentScheduleId);
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row is resolved through the cache, so schedules already loaded are
                        // reused and not duplicated.
                        ExceptionSchedule exceptionSchedule = ExceptionSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        this.Add(exceptionSchedule);
                    }
                    this.OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
        /// <summary>
        /// Adds a New Exception Schedule in Schedule Object
        /// </summary>
        /// <returns>ExceptionSchedule</returns>
        public override ExceptionSchedule AddNew()
        {
            // The name comes from GetNextObjectName with the argument 3, as in InsertNew; the item
            // is appended to the end.
            ExceptionSchedule item = ExceptionSchedule.Create(GetNextObjectName(3), this.OwnerOfTheList);
            this.Add(item);
            return item;
        }
        /// <summary>
        /// Inserts a New Exception Schedule in Shcedule Object
        /// </summary>
        /// <returns>ExceptionSchedule</returns>
        public override ExceptionSchedule InsertNew(int index)
        {
            // Same as AddNew, except the item is placed at index and not appended.
            ExceptionSchedule exceptionSchedule = ExceptionSchedule.Create(GetNextObjectName(3), this.OwnerOfTheList);
            this.Insert(index, exceptionSchedule);
            return exceptionSchedule;
        }
        /// <summary>
        /// Adds a New Exception Schedule with a particular name in the Scedule Object.
        /// </summary>
        /// <returns>ExceptionSchedule</returns>
        public override ExceptionSchedule AddNew(string name)
        {
            // The caller's name is used as given, and no generated name is made.
            ExceptionSchedule item = ExceptionSchedule.Create(name, this.OwnerOfTheList);
            this.Add(item);
            return item;
        }
        /// <summary>
        /// Inserts a New Exception Schedule with a particular index and name in the schedule.
        /// </summary>
        /// <returns>ExceptionSchedule</returns>
        public override ExceptionSchedule InsertNew(int index, string name)
        {
            // Uses the caller's name and places the item at index.
            ExceptionSchedule item = ExceptionSchedule.Create(name, this.OwnerOfTheList);
            this.Insert(index, item);
            return item;
        }
    }
}
