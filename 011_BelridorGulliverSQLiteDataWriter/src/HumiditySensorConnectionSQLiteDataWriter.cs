/*
 * Points the inherited sensor-connection row mapping at the HumiditySensorConnection table. The
 * class adds only a lazily created shared Instance and an SQLiteTable override. Everything else
 * comes from SensorConnectionSQLiteDataWriter.
 */
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class HumiditySensorConnectionSQLiteDataWriter : SensorConnectionSQLiteDataWriter
    {
        /// <summary>
        /// These fields belong to this class alone, separate from any static fields in the parent.
        /// </summary>
        private static HumiditySensorConnectionSQLiteDataWriter instance = null;
        private static readonly object objectLock = new object();

        public static HumiditySensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new HumiditySensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// This is the only behaviour the class changes. Any row contents come from the parent's
        /// implementation.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.HumiditySensorConnection; }
        }
    }
}
