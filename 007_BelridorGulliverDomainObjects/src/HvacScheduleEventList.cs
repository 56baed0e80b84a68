/*
 * Holds the schedule events of one HvacDailySchedule. AddNew builds an event from a template and
 * adds it, while Fetch loads the schedule's saved events from the project database, reusing cached
 * instances.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class HvacScheduleEventList : DomainObjectListBase<HvacScheduleEvent, HvacDailySchedule>
    {
        public HvacScheduleEventList(HvacDailySchedule parent, string listName)
            : base(parent, listName)
        {
            this.DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey_DomainObjects_v2.HvacDailyScheduleDefaultName);
        }

        public HvacScheduleEvent AddNew(HvacScheduleEventInfo hvacScheduleEventInfo)
        {
            // The generated name is replaced by the template's event name inside the
            // HvacScheduleEvent constructor.
            HvacScheduleEvent hvacScheduleEvent = HvacScheduleEvent.Create(this.GetNextObjectName(3),
                this.OwnerOfTheList, hvacScheduleEventInfo);

            base.Add(hvacScheduleEvent);
            return hvacScheduleEvent;
        }

        public override void Fetch()
        {
            // A schedule that is still new has no saved rows, so nothing is queried.
            if (!this.OwnerOfTheList.IsNew)
            {
                using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_HvacScheduleEvtsInSchedule"))
                {
                    dbProvider.Add("@InpParentID", this.OwnerOfTheList.Id);
                    IBelridorDataReader reader = dbProvider.ExecuteReader();
                    // List-change notifications on the owner are suppressed for the whole bulk
                    // load and restored after the last row.
                    this.OwnerOfTheList.SuppressListChangedEvent = true;
                    try
                    {
                        while (reader.Read())
                        {
                            HvacScheduleEvent hvacScheduleEvent = HvacScheduleEvent.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                            base.Add(hvacScheduleEvent);
                        }
                    }
                    finally
                    {
                        this.OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
        }
    }
}
