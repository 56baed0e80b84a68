/*
 * Writes RF temperature-sensor connections. The columns come unchanged from
 * SensorConnectionSQLiteDataWriter, and this class only redirects them to its own table through a
 * shared instance created on first use.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RFTemperatureSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static RFTemperatureSensorConnectionSQLiteDataWriter instance;
        public static RFTemperatureSensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RFTemperatureSensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// Overriding only the table means the inherited column mapping is reused in full. To
        /// change the columns for this table alone, GetDataDictionary would also have to be
        /// overridden here.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RfTemperatureSensorConnection;
    }
}
