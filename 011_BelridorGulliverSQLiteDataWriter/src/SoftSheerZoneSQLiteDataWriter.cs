/*
 * Sends rows to TABLE_SOFT_SHEER_ZONE and keeps the row mapping inherited from
 * ShadeZoneSQLiteDataWriter, so the two writers differ only in their target table. Instance
 * creates its one object lazily under objectLock with the same double check the other writers use.
 */
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SoftSheerZoneSQLiteDataWriter : ShadeZoneSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static SoftSheerZoneSQLiteDataWriter instance;

        public static SoftSheerZoneSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SoftSheerZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.SoftSheerZone;
            }
        }
    }
}
