/*
 * Holds an HVAC zone's daily schedules. It creates new ones under the localized default base name
 * or a given name, and loads a stored zone's schedules through the cache. It also picks the next
 * numbered name, optionally ignoring disabled schedules.
 */
namespace Belridor.Gulliver.DomainObjects
{
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.DatabaseFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.PCDesigner.DatabaseAccessServices;

    public class HvacDailyScheduleList : DomainObjectListBase<HvacDailySchedule, HVACZone>
    {
        /// <summary>
        /// Returns true for a disabled schedule, so name generation passes over it; items that are
        /// not HvacDailySchedule are never ignored.
        /// </summary>
        private IgnoreItemDelegate ignoreDisabledSchedulesHandler = item => { var schedule = item as HvacDailySchedule; return schedule != null && schedule.ScheduleEnabled == false; };

        public HvacDailyScheduleList(HVACZone parent, string listName)
            : base(parent, listName)
        {
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.HVACZone_HVACDailySchedule);
        }

        public override HvacDailySchedule AddNew()
        {
            // Create gives the new schedule one event per entry of the zone's event info list
            // before the schedule joins the list.
            HvacDailySchedule newItem = HvacDailySchedule.Create(DefaultItemBaseName, OwnerOfTheList);
            base.Add(newItem);
            return newItem;
        }

        public override HvacDailySchedule AddNew(string name)
        {
            HvacDailySchedule newItem = HvacDailySchedule.Create(name, OwnerOfTheList);
            base.Add(newItem);
            return newItem;
        }

        public string GetNextObjectName(bool ignoreDisabledSchedules)
        {
            // Both branches pass 1; they differ only in whether disabled schedules are ignored.
            if (ignoreDisabledSchedules)
                return GetNextObjectName(1, ignoreDisabledSchedulesHandler);
            else
                return GetNextObjectName(1);
        }

        public override void Fetch()
        {
            // A zone that has not been saved has no rows, so nothing is queried.
            if (OwnerOfTheList.IsNew == false)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_HvacDailySchedulesInDevice"))
                {
                    dbProvider.Add("@InpParentID", OwnerOfTheList.Id);

                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // List-changed events are held back for the whole load and turned back on
                    // afterwards. Each row yields the cached instance when one exists.
                    OwnerOfTheList.SuppressListChangedEvent = true;

                    while (reader.Read())
                    {
                        HvacDailySchedule child = HvacDailySchedule.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                        base.Add(child);
                    }

                    OwnerOfTheList.SuppressListChangedEvent = false;
                }
            }
        }
    }
}
