/*
 * Extends the sensor-connection mapping for occupancy/vacancy sensor connections.
 * GetDataDictionary first takes the pairs built by SensorConnectionSQLiteDataWriter, then appends
 * seven occupancy-specific columns. SQLiteTable points the combined row at OccVacSensorConnection.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class OccVacSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
{
    private static readonly object objectLock = new();

    private static OccVacSensorConnectionSQLiteDataWriter? instance = default;

    /// <summary>
    /// Declared with new, so reading Instance through this type returns this writer's own single
    /// object, not whatever the base type's Instance returns.
    /// </summary>
    public static new OccVacSensorConnectionSQLiteDataWriter Instance
    {
        get
        {
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new OccVacSensorConnectionSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.OccVacSensorConnection;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // as yields null for a null or mismatched record instead of throwing, so the base mapping
        // still runs and the extra columns are skipped.
        OccVacSensorConnectionData? data = dataObject as OccVacSensorConnectionData;

        // The base entries go in first. Any Add call below throws if the base map already holds
        // the same key text.
        Dictionary<string, object> dictionary = base.GetDataDictionary(dataObject);

        if (data is not null)
        {
            // These seven keys come from OccVacSensorConnectionTableColumns, and each value is
            // copied from the matching property of the cast record.
            dictionary.Add(OccVacSensorConnectionTableColumns.ContactClosureInputNormalState.ToString(), data.ContactClosureInputNormalState);
            dictionary.Add(OccVacSensorConnectionTableColumns.OccSensorTimeoutInTensOfSeconds.ToString(), data.OccSensorTimeoutInTensOfSeconds);
            dictionary.Add(OccVacSensorConnectionTableColumns.OccupancySensorSensitivity.ToString(), data.OccupancySensorSensitivity);
            dictionary.Add(OccVacSensorConnectionTableColumns.RefProgrammingModelID.ToString(), data.RefProgrammingModelID);
            dictionary.Add(OccVacSensorConnectionTableColumns.SensorType.ToString(), data.SensorType);
            dictionary.Add(OccVacSensorConnectionTableColumns.Name.ToString(), data.Name);
            dictionary.Add(OccVacSensorConnectionTableColumns.SensorSettingsID.ToString(), data.SensorSettingsID);
        }

        return dictionary;
    }
}
