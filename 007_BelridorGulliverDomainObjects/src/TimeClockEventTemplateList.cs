/*
 * Holds the time clock event templates of one area template. It loads them from the project
 * database by parent id and creates new ones with either a generated name or a name the caller
 * gives.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    internal class TimeClockEventTemplateList : DomainObjectListBase<TimeClockEventTemplate, AreaTemplate>
    {
        public TimeClockEventTemplateList(AreaTemplate parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = "TimeClockEventTemplate";
        }

        /// <summary>
        /// The parent is fetched again by id before loading and assigned back as the owner
        /// afterwards. The list then points at the currently cached AreaTemplate instead of a
        /// possibly stale instance.
        /// </summary>
        public override void Fetch()
        {
            uint parentId = this.OwnerOfTheList.Id;
            //// to recache the parent because AreaTemplate could be deleted partially,
            //// we need to make sure what we need.
            var area = AreaTemplate.Fetch(parentId);
            FetchTimeClockTemplateList(parentId);
            this.OwnerOfTheList = area;
        }

        /// <summary>
        /// gets all the Time Clock Event Templates in the list by executing a stored procedure.
        /// </summary>
        /// 
        private void FetchTimeClockTemplateList(uint parentAreaTemplateId)
        {

            // A new owner has nothing stored, so the list is left as it is and no query runs.
            if (!OwnerOfTheList.IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_TimeClockEvntTempltInParent"))
                {
                    provider.Add("@InpParentID", parentAreaTemplateId);
                    IBelridorDataReader readData = provider.ExecuteReader();

                    // The owner is replaced before suppression is turned on, so events are muted
                    // on the refreshed instance. After the loop they are set to false, not
                    // restored to an earlier value.
                    OwnerOfTheList = AreaTemplate.Fetch(parentAreaTemplateId);
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (readData.Read())
                    {
                        // Templates already in the cache are reused, and a deleted id gives null,
                        // which is still passed to Add.
                        TimeClockEventTemplate newObject = TimeClockEventTemplate.CreateNewIfNotInCacheElseReturnCachedVersion(readData);
                        base.Add(newObject);
                    }
                    OwnerOfTheList.SuppressListChangedEvent = false;
                }

            }
        }

        /// <summary>
        /// Creates a new Time-clock Event template in this list
        /// </summary>
        /// <returns>
        /// The new TimeClockEventTemplate object
        /// </returns> 
        public TimeClockEventTemplate AddNew(TimeClockEventCommandType commandType)
        {
            // The name comes from GetNextObjectName. The command type chooses the defaults applied
            // in TimeClockEventTemplate's constructor.
            TimeClockEventTemplate timeClockEvent = TimeClockEventTemplate.Create(commandType, GetNextObjectName(3), OwnerOfTheList);
            base.Add(timeClockEvent);
            return timeClockEvent;
        }

        /// <summary>
        /// Creates a new Time Clock Event Template in this list
        /// </summary>
        /// <returns>
        /// The new TimeClockEventTemplate object
        /// </returns> 
        public TimeClockEventTemplate InsertNew(TimeClockEventCommandType commandType, int index)
        {
            // Same as AddNew except that the item goes in at index. Range handling is left to
            // base.Insert.
            TimeClockEventTemplate timeClockEvent = TimeClockEventTemplate.Create(commandType, GetNextObjectName(3), OwnerOfTheList);
            base.Insert(index, timeClockEvent);
            return timeClockEvent;
        }

        /// <summary>
        /// The name given is used unchanged. It is not checked against existing names here.
        /// </summary>
        public TimeClockEventTemplate AddNew(TimeClockEventCommandType commandType, string name)
        {
            TimeClockEventTemplate timeClockEvent = TimeClockEventTemplate.Create(commandType, name, OwnerOfTheList);
            base.Add(timeClockEvent);
            return timeClockEvent;
        }
        public TimeClockEventTemplate InsertNew(TimeClockEventCommandType commandType, int index, string name)
        {
            TimeClockEventTemplate timeClockEvent = TimeClockEventTemplate.Create(commandType, name, OwnerOfTheList);
            base.Insert(index, timeClockEvent);
            return timeClockEvent;
        }

    }
}
