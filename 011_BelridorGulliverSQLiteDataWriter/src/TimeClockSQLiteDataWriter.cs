/*
 * Builds the column/value map for one TimeClockData record for the TimeClocks table. Besides the
 * shared object, parent, etag and sort-order columns, a row holds the clock's integration id,
 * name, day start time, catch-up and schedule flags, BACNet id, default mode id, system flag,
 * type, default mode status and Guid. Callers use the single Instance.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class TimeClockSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// The first null test avoids the lock on every read after creation. The second, under
    /// objectLock, makes sure only one writer is ever built.
    /// </summary>
    public static TimeClockSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TimeClockSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TimeClock;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // A null or non-TimeClockData input gives an empty dictionary. A matching record gives all
        // sixteen keys.
        TimeClockData? timeClockData = dataObject as TimeClockData;
        Dictionary<string, object> timeClockDataCollection = new();
        if (timeClockData != null)
        {
            timeClockDataCollection.Add(TimeClockTableColumns.ObjectID.ToString(), timeClockData.ObjectID);
            timeClockDataCollection.Add(TimeClockTableColumns.ParentID.ToString(), timeClockData.ParentID);
            timeClockDataCollection.Add(TimeClockTableColumns.ParentType.ToString(), timeClockData.ParentType);
            timeClockDataCollection.Add(TimeClockTableColumns.Etag.ToString(), timeClockData.Etag);
            timeClockDataCollection.Add(TimeClockTableColumns.SortOrder.ToString(), timeClockData.SortOrder);
            // IntegrationID, like every value here, is copied without validation, so duplicates or
            // empty values pass straight through to the map.
            timeClockDataCollection.Add(TimeClockTableColumns.IntegrationID.ToString(), timeClockData.IntegrationID);
            timeClockDataCollection.Add(TimeClockTableColumns.Name.ToString(), timeClockData.Name);
            timeClockDataCollection.Add(TimeClockTableColumns.DayStartTime.ToString(), timeClockData.DayStartTime);
            timeClockDataCollection.Add(TimeClockTableColumns.CatchupOnPowerup.ToString(), timeClockData.CatchUpOnPowerUp);
            timeClockDataCollection.Add(TimeClockTableColumns.UseAdvancedDefaultSchedule.ToString(), timeClockData.UseAdvancedDefaultSchedule);
            timeClockDataCollection.Add(TimeClockTableColumns.BacNetID.ToString(), timeClockData.BACNetId);
            // DefaultTimeClockModeId holds a mode's id as a plain value. This method does not
            // check that such a mode row exists.
            timeClockDataCollection.Add(TimeClockTableColumns.DefaultTimeClockModeId.ToString(), timeClockData.DefaultTimeClockModeId);
            timeClockDataCollection.Add(TimeClockTableColumns.IsSystemTimeclock.ToString(), timeClockData.IsSystemTimeClock);
            timeClockDataCollection.Add(TimeClockTableColumns.TimeClockType.ToString(), timeClockData.TimeClockType);
            // The DefaultModeStatus column is filled from the DefaultInitialState property. The
            // names differ, so renaming either side has to keep this pairing.
            timeClockDataCollection.Add(TimeClockTableColumns.DefaultModeStatus.ToString(), timeClockData.DefaultInitialState);
            timeClockDataCollection.Add(TimeClockTableColumns.Guid.ToString(), timeClockData.Guid);
        }

        return timeClockDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// Static fields shared by every caller in the process.
    /// </summary>
    private static readonly object objectLock = new();
    private static TimeClockSQLiteDataWriter? instance;
    #endregion fields
}
