/*
 * Gives pico sensor connections their own shared writer that targets the PicoSensorConnection
 * table. The class has no GetDataDictionary override, so it keeps the column mapping inherited
 * from SensorConnectionSQLiteDataWriter unchanged. The new Instance hides the base one and uses
 * its own lock and field.
 */
using Belridor.Gulliver.InfoObjects;


namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PicoSensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
    {
        public static new PicoSensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PicoSensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        private static readonly object objectLock = new object();
        private static PicoSensorConnectionSQLiteDataWriter instance;
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.PicoSensorConnection; }
        }
    }
}
