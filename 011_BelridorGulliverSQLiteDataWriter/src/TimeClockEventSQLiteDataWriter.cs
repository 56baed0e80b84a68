/*
 * Builds the column/value map for one TimeClockEventData record for the TimeClockEvents table. A
 * row holds the shared object, parent, etag and sort-order columns and the event's name, offset,
 * time of day, programming model id, schedule flag, BACNet id and Guid. Callers go through the
 * single Instance, and GetDataDictionary produces one map per record.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class TimeClockEventSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// The outer null test keeps reads lock-free after creation. The inner test, made under
    /// objectLock, stops a duplicate writer when two threads race on first use.
    /// </summary>
    public static TimeClockEventSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TimeClockEventSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TimeClockEvent;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // For any input that is not a TimeClockEventData, null included, the block below is
        // skipped and an empty dictionary is returned.
        TimeClockEventData? timeClockEventData = dataObject as TimeClockEventData;

        Dictionary<string, object> timeClockEventDataCollection = new();
        if (timeClockEventData != null)
        {
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.ObjectID.ToString(), timeClockEventData.ObjectID);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.ParentID.ToString(), timeClockEventData.ParentID);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.ParentType.ToString(), timeClockEventData.ParentType);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.Etag.ToString(), timeClockEventData.Etag);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.SortOrder.ToString(), timeClockEventData.SortOrder);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.Name.ToString(), timeClockEventData.Name);
            // Offset, TimeOfDay and DoesEventUseSchedule are all written on every call, whatever
            // their values. A matching record always yields all twelve keys.
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.Offset.ToString(), timeClockEventData.Offset);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.TimeOfDay.ToString(), timeClockEventData.TimeOfDay);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.ProgrammingModelId.ToString(), timeClockEventData.ProgrammingModelId);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.DoesEventUseSchedule.ToString(), timeClockEventData.DoesEventUseSchedule);
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.BacnetID.ToString(), timeClockEventData.BACNetId);
            // BACNetId and Guid are copied straight across. Nothing in this method checks them for
            // uniqueness across events.
            timeClockEventDataCollection.Add(TimeClockEventTableColumns.Guid.ToString(), timeClockEventData.Guid);
        }

        return timeClockEventDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// Static fields, so one writer and one lock serve the whole process.
    /// </summary>
    private static readonly object objectLock = new();
    private static TimeClockEventSQLiteDataWriter? instance;
    #endregion fields
}
