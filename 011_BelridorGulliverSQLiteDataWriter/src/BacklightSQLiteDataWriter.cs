/*
 * Converts a BacklightData object into the column map for the Backlight table. ObjectID goes under
 * ClientDeviceId, followed by the parent link, Etag, sort order, the active and idle backlight
 * intensities, and the active timeout. A single shared writer is handed out by Instance.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class BacklightSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static BacklightSQLiteDataWriter instance = null;

        /// <summary>
        /// First access creates the writer inside objectLock. The second null check inside the lock
        /// prevents a second instance when two threads race.
        /// </summary>
        public static BacklightSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new BacklightSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Names the table that the rows built below belong to.
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.Backlight; } }

        protected override System.Collections.Generic.Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or non-BacklightData input casts to null, and the method returns the empty
            // dictionary.
            var backlightData = dataObject as BacklightData;

            var data = new Dictionary<string, object>();

            if (backlightData != null)
            {
                data.Add(SQLiteDBInfo.BacklightTableColumns.ClientDeviceId.ToString(), backlightData.ObjectID);
                data.Add(SQLiteDBInfo.BacklightTableColumns.ParentId.ToString(), backlightData.ParentID);
                data.Add(SQLiteDBInfo.BacklightTableColumns.ParentType.ToString(), backlightData.ParentType);
                data.Add(SQLiteDBInfo.BacklightTableColumns.Etag.ToString(), backlightData.Etag);
                data.Add(SQLiteDBInfo.BacklightTableColumns.SortOrder.ToString(), backlightData.SortOrder);
                // The three backlight values are copied as they are; no range check or conversion
                // is made here.
                data.Add(SQLiteDBInfo.BacklightTableColumns.ActiveBacklightIntensity.ToString(), backlightData.ActiveBacklightIntensity);
                data.Add(SQLiteDBInfo.BacklightTableColumns.IdleBacklightIntensity.ToString(), backlightData.IdleBacklightIntensity);
                data.Add(SQLiteDBInfo.BacklightTableColumns.ActiveBacklightTimeout.ToString(), backlightData.ActiveBacklightTimeout);
            }

            return data;
        }
    }
}
