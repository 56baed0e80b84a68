/*
 * Builds the change record for a saved date list, including its fixed dates. PopulatePropertyData
 * reads the list by ObjectID and copies the parent link. For the Dates and MonthDayRecurrence
 * types, it runs a second query for fixed-date rows whose ParentId is this list's ObjectID. Insert
 * and update both send the recurrence setting and the dates as one read-only list of CustomDate
 * values. Insert keys them with fixed constants, update keys them with DateListTableColumns values
 * and also sends the list type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader;

public class DateListSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    private const uint FixedDateListPropertyId = 3;
    private const uint RecurrenceOverrideSettingPropertyId = 4;

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.DateList;
    public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.DateListTableColumns));
    public DateListSQLiteDataReader(uint systemId) : base(systemId)
    {
    }
    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new DateListDBData(reader);
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        DateListDBData dateListDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as DateListDBData;
        if (dateListDBData == null)
        {
            return;
        }
        databaseModificationsDBData.ParentID = dateListDBData.ParentID;
        databaseModificationsDBData.ParentType = dateListDBData.ParentType;
        // The fixed dates are loaded before the switch, so they are fetched even for an action
        // that ends up sending no dates.
        PopulateFixedDatesDBData(dateListDBData);

        // Stays null for any action but Insert or Update, which skips the date list entirely.
        uint? startingFixedDateColumn = null;
        switch (databaseModificationsDBData.DatabaseUpdateAction)
        {
            case DatabaseUpdateActions.Insert:
                databaseModificationsDBData.AddProperty(RecurrenceOverrideSettingPropertyId, dateListDBData.RecurrenceOverrideSetting);
                startingFixedDateColumn = FixedDateListPropertyId;
                break;
            case DatabaseUpdateActions.Update:
                databaseModificationsDBData.AddProperty((uint)DateListTableColumns.RecurrenceOverrideSetting, dateListDBData.RecurrenceOverrideSetting);
                databaseModificationsDBData.AddProperty((uint)DateListTableColumns.DateListType, dateListDBData.DateListType);
                startingFixedDateColumn = (uint)DateListTableColumns.FixedDateListUpdate;
                break;
        }
        if (startingFixedDateColumn != null)
        {
            List<CustomDate> customDates = new List<CustomDate>();

            // For list types other than Dates and MonthDayRecurrence, FixedDateList is not filled
            // here.
            foreach (DateListFixedDatesDBData fixedDateListDBData in dateListDBData.FixedDateList)
            {
                int? year = fixedDateListDBData.Year;
                //Recurrent override settings does not require the actual year data 
                if (dateListDBData.RecurrenceOverrideSetting == RecurrenceOverrideSettingType.RecurAnnually)
                {
                    year = null;
                }
                // Example: a row with month 3 and day 14 keeps its Year unless the setting is
                // RecurAnnually, in which case the year passed on is null.
                customDates.Add(CustomDate.ToCustomDate(fixedDateListDBData.Month, fixedDateListDBData.DayOfMonth, year));
            }

            // One property carries the whole list; with no fixed-date rows it is an empty
            // read-only list.
            databaseModificationsDBData.AddProperty(startingFixedDateColumn.Value, customDates.AsReadOnly());
        }
    }

    private void PopulateFixedDatesDBData(DateListDBData timeClockDateListData)
    {
        if (timeClockDateListData.DateListType is DateListType.Dates or DateListType.MonthDayRecurrence)
        {
            List<DateListFixedDatesDBData> timeClockFixedDatesList = new List<DateListFixedDatesDBData>();
            // The using block disposes the reader once every row has been wrapped in a
            // DateListFixedDatesDBData.
            using (IBelridorDataReader reader =
                   GetDataReader(GetFixedDatesSelectQuery(timeClockDateListData)))
            {
                while (reader.Read())
                {
                    timeClockFixedDatesList.Add(new DateListFixedDatesDBData(reader));
                }
            }

            timeClockDateListData.FixedDateList = timeClockFixedDatesList;
        }
    }

    private String GetFixedDatesSelectQuery(DateListDBData timeClockDateListData)
    {
        // Selects every DateListFixedDatesTableColumns name from DateListFixedDates through the base
        // SelectQueryFormat, then WhereClauseFormat appends the filter of ParentId equal to the
        // list's ObjectID.
        String fixedDatesSelectQuery = string.Format(SelectQueryFormat,
            string.Join(",", Enum.GetNames(typeof(SQLiteDBInfo.DateListFixedDatesTableColumns))),
            SQLiteDBInfo.SQLiteTables.DateListFixedDates);
        fixedDatesSelectQuery = string.Format(WhereClauseFormat, fixedDatesSelectQuery,
            TableDefaultColumns.ParentID, timeClockDateListData.ObjectID);
        return fixedDatesSelectQuery;
    }
}
