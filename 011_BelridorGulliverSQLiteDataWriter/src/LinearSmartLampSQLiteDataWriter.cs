/*
 * Points the smart-lamp writer at LinearSmartLampTable and exposes one lazily created shared
 * instance. No GetDataDictionary override appears here, so the column mapping is inherited from
 * the SmartLampBaseSQLiteDataWriter chain, and only the target table differs.
 */
using System.Linq;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LinearSmartLampSQLiteDataWriter
    /// Derived from <see cref="SmartLampBaseSQLiteDataWriter"/>
    /// </summary>
    public class LinearSmartLampSQLiteDataWriter : SmartLampBaseSQLiteDataWriter
    {
        /// <summary>
        /// Singleton instance of the LinearSmartLampSQLiteDataWriter
        /// </summary>

        private static LinearSmartLampSQLiteDataWriter instance;

        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();

        /// <summary>
        /// Sqlite table where we are saving this data
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // Overriding only the table lets linear lamps reuse the inherited mapping while their
            // rows go to a table of their own.
            get { return SQLiteDBInfo.SQLiteTables.LinearSmartLamp; }
        }

        /// <summary>
        /// Gets the Singleton instance of the LinearSmartLampSQLiteDataWriter
        /// </summary>
        public static LinearSmartLampSQLiteDataWriter Instance
        {
            get
            {
                // After the first creation, this check skips the lock entirely.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Rechecked under the lock so that callers racing on first use still share
                        // a single writer.
                        if (instance == null)
                        {
                            instance = new LinearSmartLampSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
