/*
 * Maps a sensor mode onto the SENSORMODE table. The columns are identity and ordering, name, mode
 * number, the lower and upper bound levels, the system-mode flag and an associated variable-state
 * identifier. The shared instance is created lazily, and the mapping returns an empty set for
 * anything that is not SensorModeData.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorModeSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorModeSQLiteDataWriter instance;
    /// <summary>
    /// Double-checked creation under objectLock, so concurrent first reads still yield one writer.
    /// </summary>
    public static SensorModeSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorModeSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SensorMode;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        SensorModeData sensorModeData = dataObject as SensorModeData;

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (sensorModeData != null)
      {
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.ID.ToString(), sensorModeData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.ParentID.ToString(), sensorModeData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.ParentType.ToString(), sensorModeData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.Etag.ToString(), sensorModeData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.SortOrder.ToString(), sensorModeData.SortOrder);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.Name.ToString(), sensorModeData.Name);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.ModeNumber.ToString(), sensorModeData.ModeNumber);
        // The two bounds are copied as given. This method does not require the lower bound to be
        // below the upper, so a mode with 40 and 20 is written as 40 and 20.
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.LowerBoundModeLevel.ToString(), sensorModeData.LowerBoundModeLevel);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.UpperBoundModeLevel.ToString(), sensorModeData.UpperBoundModeLevel);
        dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.IsSystemMode.ToString(), sensorModeData.IsSystemMode);
            // The column named VARIABLESTATEHANDLE receives the AssociatedVaraibleStateID
            // property, so the column and property names differ.
            dictionary.Add(SQLiteDBInfo.SensorModeTableColumns.VARIABLESTATEHANDLE.ToString(), sensorModeData.AssociatedVaraibleStateID);
        }

      return dictionary;
    }
  }
}
