/*
 * Loads and creates the recurring exception schedules that belong to one parent Schedule. Fetch
 * re-resolves the owner through Schedule.Fetch and then reads the child rows, taking each schedule
 * from the cache-aware factory, with the owner's list-changed events suppressed while rows are
 * added. The AddNew and InsertNew overloads build fresh schedules with
 * RecurringExceptionSchedule.Create, parented to the list owner, and place them with Add or
 * Insert.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal class RecurringExceptionScheduleList : DomainObjectListBase<RecurringExceptionSchedule, Schedule>
    {

        public RecurringExceptionScheduleList(Schedule parent, string listName) : base(parent,listName)
        {
            DefaultItemBaseName = "RecurringExceptionSchedule";
        }
        public override void Fetch()
        {
            // The id is taken from the current owner before it is fetched again, and the owner is
            // replaced afterwards, so the list ends up pointing at the instance Schedule.Fetch
            // returns.
            var id = OwnerOfTheList.Id;
            var parent = Schedule.Fetch(id);
            FetchRecurringExceptionScheduleList(id);
            OwnerOfTheList = parent;
        }

        private void FetchRecurringExceptionScheduleList(uint parentScheduleId)
        {

            // A new owner skips the query entirely, so its list is left as it is.
            if (!OwnerOfTheList.IsNew)
            {
                using( var provider = DataAccessManager.NewProjectProvider("sel_RecurringExSchedInSched"))
                {
                    provider.Add("@ScheduleID", parentScheduleId);
                    var reader = provider.ExecuteReader();
                    // The owner is re-resolved before events are suppressed, so the flag is set
                    // and later cleared on the same instance.
                    OwnerOfTheList = Schedule.Fetch(parentScheduleId);
                    OwnerOfTheList.SuppressListChangedEvent = true;
                    while (reader.Read())
                    {
                        // Each row yields the cached schedule when one exists, otherwise a
                        // schedule built from this row.
                        var recurringScheduleInstance =
                           RecurringExceptionSchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(recurringScheduleInstance);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }

        /// <summary>
        /// Create a new  instance of object of type "Object", and add it to this collecion.
        /// The new object will have a default name in the form of "deafaultname_number" - eg: scene_53
        /// </summary>
        /// <returns>The newly created object</returns>
        public override RecurringExceptionSchedule AddNew()
        {
            // The new schedule is parented to the list owner and starts with the constructor
            // defaults: the first of January of the current year and the Daily type.
            RecurringExceptionSchedule item = RecurringExceptionSchedule.Create(
                GetNextObjectName(3), OwnerOfTheList);
            Add(item);
            return item;
        }

        /// <summary>
        /// Create a new object and add it to this collection at the specified index
        /// </summary>
        /// <param name="index">The index at which newly created object should be added</param>
        /// <returns>Newly created instance</returns>
        public override RecurringExceptionSchedule InsertNew(int index)
        {
            RecurringExceptionSchedule item
                = RecurringExceptionSchedule.Create(GetNextObjectName(3), OwnerOfTheList);
            Insert(index, item);
            return item;
        }

        /// <summary>
        /// Create a new  instance of object of type "Object", and add it to this collecion. 
        /// The new object will have the specified name, if there is another object with same name
        /// then the new OBJECT WILL NOT BE ASSIGNED THE SAME NAME (IT WILL BE RENAMED).
        /// </summary>
        /// <returns>The newly created object</returns>
        public override RecurringExceptionSchedule AddNew(string name)
        {
            // The given name is passed to Create unchanged.
            RecurringExceptionSchedule item = RecurringExceptionSchedule.Create(name, OwnerOfTheList);
            Add(item);
            return item;
        }

        /// <summary>
        /// Create a new object and add it to this collection at the specified index and assign it the 
        /// provided name. If there is another object with same name then the new OBJECT WILL 
        /// NOT BE ASSIGNED THE SAME NAME (IT WILL BE RENAMED)
        /// </summary>
        /// <param name="index">The index at which newly created object should be added</param>
        /// <param name="name">Name of the new object</param>
        /// <returns>Newly created instance</returns>
        public override RecurringExceptionSchedule InsertNew(int index, string name)
        {
            RecurringExceptionSchedule item = RecurringExceptionSchedule.Create(name, OwnerOfTheList);
            Insert(index, item);
            return item;
        }
    }
}
