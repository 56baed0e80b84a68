/*
 * Writes RF occupancy/vacancy sensor connections. The column mapping is inherited unchanged from
 * ContactClosureInputSensorConnectionSQLiteDataWriter, and only the target table differs. Instance
 * creates one shared writer on first use, with the same double-checked lock as the other writers.
 */
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class RFOccupancyVacancySensorConnectionSQLiteDataWriter : ContactClosureInputSensorConnectionSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static RFOccupancyVacancySensorConnectionSQLiteDataWriter instance;
        public static RFOccupancyVacancySensorConnectionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new RFOccupancyVacancySensorConnectionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }


        /// <summary>
        /// This table override is the only difference from the base writer. A row built here
        /// therefore has the base writer's columns but is aimed at this table.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.RfOccVacSensorConnection;
    }

}
