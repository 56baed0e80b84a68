/*
 * Holds the single DateList of a TimeClockEventSchedule and remembers which DateListType it is, so
 * that Fetch loads only the list of that type for the owning schedule. SetNew creates and attaches
 * a fresh list and records its type, so a later Fetch looks up the same kind.
 */
using System.ComponentModel;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Single child for Timeclock Event Schedule, allows different type "DateList"
    /// to be set in the same single child 
    /// </summary>
    internal class DateListSingleChild : DomainObjectSingleChildBase<DateList, TimeClockEventSchedule>
    {
        /// <summary>
        /// Used as the filter for sel_DateListInParent; the first constructor leaves it at the
        /// enum's default value.
        /// </summary>
        private DateListType dateListType;

        public DateListSingleChild(TimeClockEventSchedule parent, string defaultName)
            : base(parent, defaultName)
        {

        }
        public DateListSingleChild(TimeClockEventSchedule parent, string defaultName, DateListType dateListType,
            PropertyChangedEventHandler propertyChangedHandler = null)
            : base(parent, defaultName, propertyChangedHandler)
        {
            this.dateListType = dateListType;
        }
        /// <summary>
        /// Sets a new empty object for this single child.
        /// </summary>
        public DateList SetNew(DateListType dateListType)
        {
            // The new list takes this child's default name and its owner as parent.
            DateList dateList = DateList.Create(DefaultName, Owner, dateListType);

            Set(dateList);
            this.dateListType = dateListType;
            return dateList;
        }

        /// <summary>
        /// Fetches the object
        /// </summary>
        public override void Fetch()
        {
            // A schedule that has not been saved yet has nothing in the database, so no query
            // runs.
            if (!Owner.IsNew)//if its new no stored procedure is need to be invoked
            {
                using (IDBProvider db = DataAccessManager.NewProjectProvider("sel_DateListInParent"))
                {
                    //providing the standard Parameters
                    db.Add("@InpParentID", Owner.Id);
                    db.Add("@InpDateListType", (byte)dateListType);

                    IBelridorDataReader reader = db.ExecuteReader();

                    //suppress event while adding child objects to parent
                    Owner.SuppressListChangedEvent = true;
                    //loop while adding child objects to the parent
                    while (reader.Read())
                    {
                        // Each row is resolved through the cache, and Set is called for every row,
                        // so when there are several rows the last one is kept.
                        var dateListObject = DateList.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        Set(dateListObject);
                    }
                    // resume event activity 
                    Owner.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
