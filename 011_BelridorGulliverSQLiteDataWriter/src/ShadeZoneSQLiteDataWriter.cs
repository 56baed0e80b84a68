/*
 * Adds the shade-group link column to the generic zone mapping and serves it through one shared
 * writer bound to the ShadeZone table. The parent zone writer builds the base dictionary, and this
 * override appends AssignedShadeGroupID only when the record really is ShadeZoneData.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeZoneSQLiteDataWriter : ZoneSQLiteDataWriter
    {

        #region Properties

        private static readonly object objectLock = new object();

        private static ShadeZoneSQLiteDataWriter instance;

        public static ShadeZoneSQLiteDataWriter Instance
        {
            get
            {
                // Creates the writer once; the second test inside the lock covers two threads
                // arriving together.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.ShadeZone; } }

        #endregion
        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            DataProviderObjects.ShadeZoneData ShadeZoneDataObject = dataObject as DataProviderObjects.ShadeZoneData;
            // The full dataObject, not the cast result, goes to the parent, so the parent's
            // columns are built even when the cast fails.
            Dictionary<string, object> keyValuePairs = base.GetDataDictionary(dataObject);

            if (ShadeZoneDataObject != null)
            {
                // This key must not collide with one the parent already added, since Add throws on
                // duplicates.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeZoneTableColumns.AssignedShadeGroupID.ToString(), ShadeZoneDataObject.AssignedShadeGroupID);
            }

            return keyValuePairs;
        }

        #endregion
    }
}
