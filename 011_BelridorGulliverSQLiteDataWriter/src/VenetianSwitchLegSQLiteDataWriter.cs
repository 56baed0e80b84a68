/*
 * Writes venetian switch leg rows to VENETIAN_SWITCH_LEG using the shade switch leg column mapping
 * without the home lift position column.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class VenetianSwitchLegSQLiteDataWriter : ShadeSwitchLegSQLiteDataWriter
    {
        private static readonly object objectLock = new object();
        private static VenetianSwitchLegSQLiteDataWriter instance;

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static new VenetianSwitchLegSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked locking on this class's own lock gives one venetian writer,
                // separate from the shade switch leg writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new VenetianSwitchLegSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Gets the SQLitetable.
        /// </summary>
        /// <value>
        /// The SQLitetable.
        /// </value>
        override public SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.VenetianSwitchLeg;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Builds the full shade switch leg row first, so any column added to the base mapping
            // also reaches the venetian table unless it is removed here.
            var dataDictionary = base.GetDataDictionary(dataObject);
            // Remove returns false rather than throwing when the key is absent, so this step also
            // works when the base returns an empty dictionary for a non-matching object.
            dataDictionary.Remove(SQLiteDBInfo.ShadeSwitchLegTableColumns.HOME_LIFT_POSITION.ToString());
            return dataDictionary;
        }
    }
}
