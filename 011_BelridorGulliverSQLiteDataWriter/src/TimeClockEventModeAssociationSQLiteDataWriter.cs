/*
 * Builds the column/value map for one TimeClockEventModeAssociationData record for the
 * TimeClockEventModeAssociations table. Besides the shared object, parent, etag and sort-order
 * columns, each row holds a time clock mode id and a randomized-minutes value. Callers use the
 * single Instance, and GetDataDictionary fills the map for it.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class TimeClockEventModeAssociationSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// Same double-checked creation as the other writers. Only the first caller to pass both null
    /// tests builds the instance.
    /// </summary>
    public static TimeClockEventModeAssociationSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TimeClockEventModeAssociationSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TimeClockEventModeAssociation;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // A null input or an object of another type leaves the cast null. Nothing is added then,
        // and an empty dictionary comes back.
        TimeClockEventModeAssociationData? timeClockEventModeAssociationData = dataObject as TimeClockEventModeAssociationData;

        Dictionary<string, object> timeClockEventModeAssociationDataCollection = new();
        if (timeClockEventModeAssociationData != null)
        {
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.ObjectID.ToString(), timeClockEventModeAssociationData.ObjectID);
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.ParentID.ToString(), timeClockEventModeAssociationData.ParentID);
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.ParentType.ToString(),
                timeClockEventModeAssociationData.ParentType);
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.Etag.ToString(), timeClockEventModeAssociationData.Etag);
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.SortOrder.ToString(),
                timeClockEventModeAssociationData.SortOrder);
            // TimeClockModeId and RandomizedMinutes are copied unchanged. No range or existence
            // check is made here, so a value of 0 or a mode id with no matching mode row is
            // written as is.
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.TimeClockModeId.ToString(),
                timeClockEventModeAssociationData.TimeClockModeID);
            timeClockEventModeAssociationDataCollection.Add(TimeClockEventModeAssociationTableColumns.RandomizedMinutes.ToString(),
                timeClockEventModeAssociationData.RandomizedMinutes);
        }

        return timeClockEventModeAssociationDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// objectLock exists only to serialize the first construction of instance.
    /// </summary>
    private static readonly object objectLock = new();
    private static TimeClockEventModeAssociationSQLiteDataWriter? instance;
    #endregion fields
}
