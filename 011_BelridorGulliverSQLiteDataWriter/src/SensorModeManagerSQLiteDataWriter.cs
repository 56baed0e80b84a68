/*
 * Flattens a sensor mode manager into the SENSORMODEMANAGER table. The columns are identity and
 * ordering, integration and master processor identifiers, the default mode, two hysteresis times,
 * the time-enable mode with start and end times and their offsets, the filtering algorithm, the
 * child programming model, the associated state variable object and the logging flag. All nineteen
 * values are copied as read, without conversion, so units and ranges are whatever the data object
 * holds. Access goes through one lazily created Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
  public class SensorModeManagerSQLiteDataWriter : SQLiteDataWriterBase
  {
    private static readonly object objectLock = new object();
    private static SensorModeManagerSQLiteDataWriter instance;
    /// <summary>
    /// The writer is built on first access; the inner null check under objectLock stops two racing
    /// threads from each creating one.
    /// </summary>
    public static SensorModeManagerSQLiteDataWriter Instance
    {
      get
      {
        if (instance == null)
        {
          lock (objectLock)
          {
            if (instance == null)
            {
              instance = new SensorModeManagerSQLiteDataWriter();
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
        return SQLiteDBInfo.SQLiteTables.SensorModeManager;
      }
    }

    protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
    {
        // Null or a different data type leaves the returned dictionary empty.
        SensorModeManagerData sensorModeManagerData = dataObject as SensorModeManagerData;
        
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
      if (sensorModeManagerData != null)
      {
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.ID.ToString(), sensorModeManagerData.ObjectID);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.ParentID.ToString(), sensorModeManagerData.ParentID);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.ParentType.ToString(), sensorModeManagerData.ParentType);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.Etag.ToString(), sensorModeManagerData.Etag);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.SortOrder.ToString(), sensorModeManagerData.SortOrder);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.IntegrationID.ToString(), sensorModeManagerData.IntegrationID);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.MASTERPROCESSORID.ToString(), sensorModeManagerData.MasterProcessorID);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.DefaultModeID.ToString(), sensorModeManagerData.DefaultModeID);
        // Lower and upper hysteresis times go into separate columns, with no check here that one
        // is below the other.
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.LowerTransitionHysteresisTime.ToString(), sensorModeManagerData.LowerTransitionHysteresisTime);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.UpperTransitionHysteresisTime.ToString(), sensorModeManagerData.UpperTransitionHysteresisTime);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.SensorTimeEnableMode.ToString(), sensorModeManagerData.SensorTimeEnableMode);
        // Each time is paired with its own offset column, so StartTime and StartTimeOffset land in
        // STARTTIME and STARTTIMEOFFSET without being combined.
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.StartTime.ToString(), sensorModeManagerData.StartTime);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.StartTimeOffset.ToString(), sensorModeManagerData.StartTimeOffset);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.EndTime.ToString(), sensorModeManagerData.EndTime);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.EndTimeOffset.ToString(), sensorModeManagerData.EndTimeOffset);
        dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.FILTERINGALGORITHM.ToString(), sensorModeManagerData.FilteringAlgorithm);
            // The key comes from the enum member's name, so renaming CHILDPROGRAMROGRAMMINGMODELID
            // changes the column name this value is written under.
            dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.CHILDPROGRAMROGRAMMINGMODELID.ToString(), sensorModeManagerData.ChildProgrogrammingModelId);
                dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.ASSOCIATEDSTATEVARIABLEOBJECT.ToString(), sensorModeManagerData.AssociatedStateVariableObject);
                dictionary.Add(SQLiteDBInfo.SensorModeManagerTableColumns.SensorLoggingEnabled.ToString(), sensorModeManagerData.SensorLoggingEnabled);
            }

      return dictionary;
    }
  }
}
