/*
 * Maps a sensor group onto the SENSORGROUP table. The columns are identity and ordering, name,
 * model info, a custom sort order kept apart from the regular one, the BACNetId value and an
 * associated template. Callers reach it only through the lazily created Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorGroupSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorGroupSQLiteDataWriter instance;
    /// <summary>
    /// The lock is taken only while instance is still null; the repeated check inside it keeps
    /// concurrent first calls from producing two writers.
    /// </summary>
    public static SensorGroupSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorGroupSQLiteDataWriter();
            }
          }
        }

        return instance;
      }
    }
    public override SQLiteDBInfo.SQLiteTables SQLiteTable
    {
      get
      {
        return SQLiteDBInfo.SQLiteTables.SensorGroup;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // Null or a foreign data type yields null here and an empty returned dictionary.
        SensorGroupData sensorGroupData = dataObject as SensorGroupData;

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (sensorGroupData != null)
      {
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.ID.ToString(), sensorGroupData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.ParentID.ToString(), sensorGroupData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.ParentType.ToString(), sensorGroupData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.Etag.ToString(), sensorGroupData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.SortOrder.ToString(), sensorGroupData.SortOrder);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.NAME.ToString(), sensorGroupData.Name);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.ModelInfoID.ToString(), sensorGroupData.ModelInfoID);
        // SORTORDER and CUSTOMSORTORDER are written as two separate columns. A group with
        // SortOrder 2 and CustomSortOrder 5 stores 2 and 5 side by side.
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.CustomSortOrder.ToString(), sensorGroupData.CustomSortOrder);
        dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.BACnetID.ToString(), sensorGroupData.BACNetId);
            dictionary.Add(SQLiteDBInfo.SensorGroupTableColumns.AssociatedTemplateID.ToString(), sensorGroupData.AssociatedTemplateID);
        }

      return dictionary;
    }
  }
}
