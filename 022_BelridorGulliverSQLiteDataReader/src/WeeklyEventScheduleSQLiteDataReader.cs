/*
 * Turns a changed weekly event schedule into the parent link and property list of its modification
 * record, reading the stored row by object ID through the inherited lookup. Start and end dates
 * are stored as separate month, day and year fields. CustomDate.ToCustomDate joins each set into
 * one value before it is added. New schedules use table-column keys, updates use PropertyId keys,
 * and other actions add only the parent link.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    public class WeeklyEventScheduleSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        public override SQLiteTables SQLiteTable => SQLiteTables.WeeklyEventSchedule;
        public override IList<string> TableColumns => typeof(WeeklyEventScheduleTableColumns).GetEnumNames();

        public WeeklyEventScheduleSQLiteDataReader(uint systemId)
            : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new WeeklyEventScheduleDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as-cast yields null for a missing row or another data type, leaving the record
            // unchanged.
            var databaseData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as WeeklyEventScheduleDBData;
            if (databaseData != null)
            {
                databaseModificationsDBData.ParentID = databaseData.ParentID;
                databaseModificationsDBData.ParentType = databaseData.ParentType;
                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    case DatabaseUpdateActions.Insert:
                        // Both dates pass their parts in month, day, year order; keep that order
                        // in every call.
                        databaseModificationsDBData.AddProperty(
                           (uint)ScheduleBaseTableColumns.StartDate,
                           CustomDate.ToCustomDate(databaseData.StartMonth, databaseData.StartDayOfMonth, databaseData.StartYear));
                        databaseModificationsDBData.AddProperty(
                           (uint)ScheduleBaseTableColumns.EndDate,
                           CustomDate.ToCustomDate(databaseData.EndMonth, databaseData.EndDayOfMonth, databaseData.EndYear));
                        // DaysOfWeek is passed through exactly as stored.
                        databaseModificationsDBData.AddProperty(
                           (uint)WeeklyEventScheduleTableColumns.DaysOfWeek,
                           databaseData.DaysOfWeek);
                        break;
                    // Update sends the same three values as New, keyed by PropertyId numbers
                    // instead of column numbers, so both branches must change together.
                    case DatabaseUpdateActions.Update:
                        databaseModificationsDBData.AddProperty(
                           (uint)PropertyId.ScheduleStartDate,
                           CustomDate.ToCustomDate(databaseData.StartMonth, databaseData.StartDayOfMonth, databaseData.StartYear));
                        databaseModificationsDBData.AddProperty(
                           (uint)PropertyId.ScheduleEndDate,
                           CustomDate.ToCustomDate(databaseData.EndMonth, databaseData.EndDayOfMonth, databaseData.EndYear));
                        databaseModificationsDBData.AddProperty(
                           (uint)PropertyId.ScheduleApplicableDaysOfWeek,
                           databaseData.DaysOfWeek);
                        break;
                }
            }
        }
    }
}
