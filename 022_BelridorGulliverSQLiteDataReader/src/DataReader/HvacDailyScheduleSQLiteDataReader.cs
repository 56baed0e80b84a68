/*
 * Builds the change record for a saved climate daily schedule. The base class reads the row by
 * ObjectID, and the reader overload of GetProcessorDBData wraps it in an HvacDailyScheduleDBData.
 * PopulatePropertyData copies the parent link. Only for an insert, it also sends the name and the
 * weekdays the schedule is assigned to, which GetDaysAssignedTo folds from seven per-day flags
 * into one DayOfWeekTypes value. Updates and other actions leave just the parent link.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader;

internal class HvacDailyScheduleSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    /// <summary>
    /// Fixed property keys used on insert, not taken from HvacDailyScheduleTableColumns.
    /// </summary>
    private const uint NamePropertyId = 21;
    private const uint HvacDaysAssignedToPropertyId = 2053;

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.HvacDailySchedule;
    public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.HvacDailyScheduleTableColumns));

    public HvacDailyScheduleSQLiteDataReader(uint systemId):base(systemId)
    {
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        HvacDailyScheduleDBData hvacDailyScheduleDBData =
            GetProcessorDBData(databaseModificationsDBData.ObjectID) as HvacDailyScheduleDBData;

        // A null after the as-cast returns before anything is written to the change record.
        if (hvacDailyScheduleDBData == null)
        {
            return;
        }

        databaseModificationsDBData.ParentID = hvacDailyScheduleDBData.ParentID;
        databaseModificationsDBData.ParentType = hvacDailyScheduleDBData.ParentType;

        if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Insert)
        {
            databaseModificationsDBData.AddProperty(NamePropertyId, hvacDailyScheduleDBData.Name);
            // The days go out as a single combined value under one key rather than as seven
            // separate properties.
            databaseModificationsDBData.AddProperty(HvacDaysAssignedToPropertyId, GetDaysAssignedTo(hvacDailyScheduleDBData));
        }

    }
    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new HvacDailyScheduleDBData(reader);
        
    }
    
    /// <summary>
    /// Starts from None and ORs in one flag for each true day field, so the result holds exactly
    /// the set days. Example: Monday and Friday true with the rest false gives Monday |
    /// Friday, and all false gives None.
    /// </summary>
    private DayOfWeekTypes GetDaysAssignedTo (HvacDailyScheduleDBData hvacDailyScheduleDBData)
    {
        DayOfWeekTypes dayAssignedToProp = DayOfWeekTypes.None;
        if (hvacDailyScheduleDBData.HvacDaysAssignedToMonday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Monday;
        }

        if (hvacDailyScheduleDBData.HvacDaysAssignedToTuesday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Tuesday;
        }

        if (hvacDailyScheduleDBData.HvacDaysAssignedToWednesday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Wednesday;
        }

        if (hvacDailyScheduleDBData.HvacDaysAssignedToThursday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Thursday;
        }
            
        if (hvacDailyScheduleDBData.HvacDaysAssignedToFriday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Friday;
        }
            
        if (hvacDailyScheduleDBData.HvacDaysAssignedToSaturday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Saturday;
        }
            
        if (hvacDailyScheduleDBData.HvacDaysAssignedToSunday)
        {
            dayAssignedToProp |= DayOfWeekTypes.Sunday;
        }

        return dayAssignedToProp;
    }
}
