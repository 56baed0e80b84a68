/*
 * Converts sensor settings into the SENSORSETTINGS table's columns: identity and ordering columns,
 * sensitivity, the TimeoutInTensOfSeconds value and the sensor mode. One lazily created writer is
 * shared.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorSettingsSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorSettingsSQLiteDataWriter instance;
    /// <summary>
    /// The outer null test avoids the lock after creation; the inner test under objectLock keeps
    /// concurrent first calls from building two writers.
    /// </summary>
    public static SensorSettingsSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorSettingsSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SensorSettings;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // Null or a non-SensorSettingsData object returns an empty dictionary.
        SensorSettingsData sensorSettingsData = dataObject as SensorSettingsData;

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (sensorSettingsData != null)
      {
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.ID.ToString(), sensorSettingsData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.ParentID.ToString(), sensorSettingsData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.ParentType.ToString(), sensorSettingsData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.Etag.ToString(), sensorSettingsData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.SortOrder.ToString(), sensorSettingsData.SortOrder);
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.Sensitivity.ToString(), sensorSettingsData.Sensitivity);
        // The value is stored unconverted: a TimeoutInTensOfSeconds of 3 is written as 3, not
        // turned into any other unit.
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.TimeoutInTensOfSeconds.ToString(), sensorSettingsData.TimeoutInTensOfSeconds);
        // The SensorMode value is written into this settings row's own column, separate from the
        // SENSORMODE table, which has its own writer.
        dictionary.Add(SQLiteDBInfo.SensorSettingsTableColumns.SensorMode.ToString(), sensorSettingsData.SensorMode);
      }

      return dictionary;
    }
  }
}
