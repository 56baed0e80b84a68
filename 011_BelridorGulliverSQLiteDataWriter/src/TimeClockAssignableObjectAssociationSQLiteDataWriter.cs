/*
 * Builds the column/value map for one TimeClockAssignableObjectAssociationData record for the
 * TimeClockAssignableObjectAssociations table. The record holds the shared object, parent, etag
 * and sort-order columns, plus an assignable object's id and type, a control type and an
 * assignment command group. Callers reach the one shared writer through Instance, and the table it
 * names is the one the map belongs to.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class TimeClockAssignableObjectAssociationSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// Double-checked creation. After the first build, reads skip the lock, and two threads that
    /// both see null still build only one writer.
    /// </summary>
    public static TimeClockAssignableObjectAssociationSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TimeClockAssignableObjectAssociationSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TimeClockAssignableObjectAssociation;
    #endregion properties

    #region methods
    /// <summary>
    /// The as-cast gives null when the input is null or some other data type. In that case the
    /// method returns an empty dictionary instead of throwing, so a caller has to check Count to
    /// know whether anything was mapped.
    /// </summary>
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        TimeClockAssignableObjectAssociationData? timeClockAssignableObjectAssociationData = dataObject as TimeClockAssignableObjectAssociationData;

        Dictionary<string, object> timeClockAssignableObjectAssociationDataCollection = new();
        if (timeClockAssignableObjectAssociationData != null)
        {
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.ObjectID.ToString(),
                timeClockAssignableObjectAssociationData.ObjectID);
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.ParentID.ToString(), timeClockAssignableObjectAssociationData.ParentID);
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.ParentType.ToString(), 
                timeClockAssignableObjectAssociationData.ParentType);
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.Etag.ToString(), timeClockAssignableObjectAssociationData.Etag);
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.SortOrder.ToString(),
                timeClockAssignableObjectAssociationData.SortOrder);
            // The AssignableObjectId column takes its value from the AssignableObjectAssignedToID
            // property. The names differ, so renaming either side has to keep this pairing.
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.AssignableObjectId.ToString(),
                timeClockAssignableObjectAssociationData.AssignableObjectAssignedToID);
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.ControlType.ToString(), timeClockAssignableObjectAssociationData.ControlType);
            timeClockAssignableObjectAssociationDataCollection.Add(TimeClockAssignableObjectAssociationTableColumns.AssignableObjectType.ToString(),
                timeClockAssignableObjectAssociationData.AssignableObjectType);
            // Dictionary.Add throws on a repeated key, so each column enum member can be added
            // only once in this method.
            timeClockAssignableObjectAssociationDataCollection.Add(
                TimeClockAssignableObjectAssociationTableColumns.AssignmentCommandGroup.ToString(), timeClockAssignableObjectAssociationData.AssignmentCommandGroup);
        }

        return timeClockAssignableObjectAssociationDataCollection;
    }
    #endregion methods

    #region fields
    /// <summary>
    /// Both fields are static, so every caller in the process shares the one writer and the one
    /// lock.
    /// </summary>
    private static readonly object objectLock = new();
    private static TimeClockAssignableObjectAssociationSQLiteDataWriter? instance;
    #endregion fields
}
