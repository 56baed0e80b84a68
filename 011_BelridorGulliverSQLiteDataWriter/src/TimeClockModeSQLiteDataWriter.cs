/*
 * Builds the column/value map for one TimeClockModeData record for the TimeClockModes table. A row
 * holds the shared object, parent, etag and sort-order columns plus the mode's name, randomized
 * minutes, mode type, processor preset id and catch-up flag. Callers reach the one writer through
 * Instance.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class TimeClockModeSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// Double-checked lazy creation. The lock is taken only while instance is still null.
    /// </summary>
    public static TimeClockModeSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TimeClockModeSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TimeClockMode;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // A null or mismatched input leaves the cast null, so the caller gets back an empty
        // dictionary, not an exception.
        TimeClockModeData? timeClockModeData = dataObject as TimeClockModeData;

        Dictionary<string, object> timeClockModeDataCollection = new();
        if (timeClockModeData != null)
        {
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.ObjectID.ToString(), timeClockModeData.ObjectID);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.ParentID.ToString(), timeClockModeData.ParentID);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.ParentType.ToString(), timeClockModeData.ParentType);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.Etag.ToString(), timeClockModeData.Etag);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.SortOrder.ToString(), timeClockModeData.SortOrder);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.Name.ToString(), timeClockModeData.Name);

            // This RandomizedMinutes is the mode's own value, written to the mode table.
            // Event-mode associations carry a separate RandomizedMinutes column of their own.
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.RandomizedMinutes.ToString(), timeClockModeData.RandomizedMinutes);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.TimeClockModeType.ToString(), timeClockModeData.TimeClockModeType);
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.PresetIdForProcessor.ToString(), timeClockModeData.PresetIdForProcessor);
            // IsCatchUpMode and the other values go in unchanged. This method applies no defaults,
            // so the record's values at call time are what get stored.
            timeClockModeDataCollection.Add(TimeClockModeTableColumns.IsCatchUpMode.ToString(), timeClockModeData.IsCatchUpMode);
        }

        return timeClockModeDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// objectLock only guards the first creation of instance.
    /// </summary>
    private static readonly object objectLock = new();
    private static TimeClockModeSQLiteDataWriter? instance;
    #endregion fields
}
