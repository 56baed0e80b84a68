/*
 * Extends the zone-controller user-interface mapping with the slider low-end type and exposes it
 * through its own shared writer for the SliderZoneControllerUi table. Instance hides the parent's
 * Instance with new, so the static type used at the call site decides which writer is returned.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SliderZoneControllerUiSQLiteDataWriter : ZoneControllerUserInterfaceSQLiteDataWriter
    {
        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            DataProviderObjects.SliderZoneControllerUiData SliderZoneControllerUiDataObject = dataObject as DataProviderObjects.SliderZoneControllerUiData;
            // This passes the cast result, not dataObject, so for a record of another type the
            // parent receives null.
            Dictionary<string, object> keyValuePairs = base.GetDataDictionary(SliderZoneControllerUiDataObject);

            // Without a matching record, only the parent's entries are returned.
            if (SliderZoneControllerUiDataObject != null)
            {
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SliderZoneControllerUiTableColumns.SliderLowEndType.ToString(), SliderZoneControllerUiDataObject.SliderLowEndType);
            }

            return keyValuePairs;
        }

        #region Get the Instance
 
        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get{ return InfoObjects.SQLiteDBInfo.SQLiteTables.SliderZoneControllerUi; }
        }

        private static SliderZoneControllerUiSQLiteDataWriter instance = null;


        /// <summary>
        /// Declared with new because a base class already has a static Instance; creation locks on
        /// ZoneControllerUserInterfaceSQLiteDataWriter.objectLock rather than on a lock of its own.
        /// </summary>
        public static new SliderZoneControllerUiSQLiteDataWriter Instance
        {
            get
            {
                // Double-checked: the lock is taken only while instance is still null, and the
                // recheck prevents a second construction.
                if (instance is null)
                {
                    // Ensure thread safety
                    lock (ZoneControllerUserInterfaceSQLiteDataWriter.objectLock)
                    {
                        if (instance is null)
                        {
                            instance = new SliderZoneControllerUiSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion
    }
}
