/*
 * Sends the sensor-connection mapping to the TemperatureSensorConnections table. There is no
 * GetDataDictionary override, so SensorConnectionSQLiteDataWriter supplies all the column/value
 * pairs; this class adds only its own instance and table.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class TemperatureSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
{
        #region properties
    /// <summary>
    /// This class keeps its own lock and instance fields, so its single instance is separate from
    /// every other writer's.
    /// </summary>
    public static TemperatureSensorConnectionSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new TemperatureSensorConnectionSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.TemperatureSensorConnection;

    #endregion properties

    #region fields
    private static readonly object objectLock = new();
    private static TemperatureSensorConnectionSQLiteDataWriter? instance;
    #endregion fields
}
