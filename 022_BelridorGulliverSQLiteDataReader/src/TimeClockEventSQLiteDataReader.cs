/*
 * Turns a changed time-clock event into the parent link and property list of its modification
 * record, reading the stored row by object ID through the inherited lookup. Which keys are used
 * depends on the action. A new event is described with table-column numbers, an update with
 * PropertyId numbers. Any other action adds only the parent link.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    public class TimeClockEventSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        public override SQLiteTables SQLiteTable => SQLiteTables.TimeClockEvent;
        public override IList<string> TableColumns => typeof(TimeClockEventTableColumns).GetEnumNames();

        public TimeClockEventSQLiteDataReader(uint systemId)
            : base(systemId)
        {
        }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new TimeClockEventDBData(reader);
        }

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // A null result, from a missing row or another data type, leaves the record unchanged.
            var databaseData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as TimeClockEventDBData;
            if (databaseData != null)
            {
                databaseModificationsDBData.ParentID = databaseData.ParentID;
                databaseModificationsDBData.ParentType = databaseData.ParentType;
                switch (databaseModificationsDBData.DatabaseUpdateAction)
                {
                    // New events also carry the parent ID as a property, alongside name, time and
                    // offset.
                    case DatabaseUpdateActions.Insert:
                        databaseModificationsDBData.AddProperty(
                           (uint)ScheduleBaseTableColumns.ParentId, databaseData.ParentID);
                        databaseModificationsDBData.AddProperty(
                           (uint)TimeClockEventTableColumns.Name, databaseData.Name);
                        databaseModificationsDBData.AddProperty(
                           (uint)TimeClockEventTableColumns.Time, databaseData.Time);
                        databaseModificationsDBData.AddProperty(
                           (uint)TimeClockEventTableColumns.Offset, databaseData.Offset);
                        break;

                    // Updates send the same name, time and offset values, but under PropertyId
                    // keys and without the parent ID.
                    case DatabaseUpdateActions.Update:
                        databaseModificationsDBData.AddProperty(
                           (uint)PropertyId.Name, databaseData.Name);
                        databaseModificationsDBData.AddProperty(
                            (uint)PropertyId.TimeClock, databaseData.Time);
                        databaseModificationsDBData.AddProperty(
                            (uint)PropertyId.TimeClockOffset, databaseData.Offset);
                        break;
                }
            }
        }
    }
}
