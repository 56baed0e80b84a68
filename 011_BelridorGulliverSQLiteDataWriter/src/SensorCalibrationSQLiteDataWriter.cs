/*
 * Converts a sensor calibration into the SENSORCALIBRATION table's columns: the identity and
 * ordering columns followed by gain, bandwidth and offset. One shared writer is created lazily and
 * reused.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorCalibrationSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorCalibrationSQLiteDataWriter instance;
    /// <summary>
    /// The outer check avoids locking after creation. The inner one, under objectLock, ensures only
    /// one writer is built when threads arrive together.
    /// </summary>
    public static SensorCalibrationSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorCalibrationSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SensorCalibration;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // Null or any other data type gives an empty dictionary.
        SensorCalibrationData sensorCalibrationData = dataObject as SensorCalibrationData;

        Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (sensorCalibrationData != null)
      {
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.ID.ToString(), sensorCalibrationData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.ParentID.ToString(), sensorCalibrationData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.ParentType.ToString(), sensorCalibrationData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.Etag.ToString(), sensorCalibrationData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.SortOrder.ToString(), sensorCalibrationData.SortOrder);
        // The three calibration values go in unchanged: GAIN receives exactly the Gain property,
        // BANDWIDTH the BandWidth property and OFFSET the OffSet property. No scaling or range
        // check is applied here.
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.Gain.ToString(), sensorCalibrationData.Gain);
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.Bandwidth.ToString(), sensorCalibrationData.BandWidth);
        dictionary.Add(SQLiteDBInfo.SensorCalibrationTableColumns.Offset.ToString(), sensorCalibrationData.OffSet);
      }

      return dictionary;
    }
  }
}
