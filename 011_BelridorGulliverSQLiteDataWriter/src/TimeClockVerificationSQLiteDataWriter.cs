/*
 * Builds the column/value map for one TimeClockVerificationData record for the
 * TimeClockVerifications table. Besides the shared object, parent, etag and sort-order columns, a
 * row holds a time clock id, a sensor id and a sensor threshold level. Callers go through the
 * single Instance, and GetDataDictionary fills one map per record.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class TimeClockVerificationSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// Double-checked creation. Once instance is set, reads return it without taking objectLock.
    /// </summary>
    public static TimeClockVerificationSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TimeClockVerificationSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TimeClockVerification;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // When the input is null or of another type, the cast gives null and the method returns an
        // empty dictionary.
        TimeClockVerificationData? timeClockVerificationData = dataObject as TimeClockVerificationData;

        Dictionary<string, object> timeClockVerificationDataCollection = new();
        if (timeClockVerificationData != null)
        {
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.ObjectID.ToString(), timeClockVerificationData.ObjectID);
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.ParentID.ToString(), timeClockVerificationData.ParentID);
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.ParentType.ToString(), timeClockVerificationData.ParentType);
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.Etag.ToString(), timeClockVerificationData.Etag);
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.SortOrder.ToString(), timeClockVerificationData.SortOrder);
            // The key is built from the enum member TimeclockId, with a lower-case c, while the
            // property is TimeclockID. The key string follows the enum spelling, so it comes out
            // as "TimeclockId".
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.TimeclockID.ToString(), timeClockVerificationData.TimeclockID);
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.SensorID.ToString(), timeClockVerificationData.SensorID);
            // SensorThresholdLevel is stored as given. No range is enforced here, so 0 or a
            // negative value reaches the map unchanged.
            timeClockVerificationDataCollection.Add(TimeClockVerificationTableColumns.SensorThresholdLevel.ToString(), timeClockVerificationData.SensorThresholdLevel);
        }

        return timeClockVerificationDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// objectLock serializes only the first construction of instance.
    /// </summary>
    private static readonly object objectLock = new();
    private static TimeClockVerificationSQLiteDataWriter? instance;
    #endregion fields
}
