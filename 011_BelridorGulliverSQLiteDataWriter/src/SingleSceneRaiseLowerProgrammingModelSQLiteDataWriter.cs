/*
 * Turns a SingleSceneRaiseLowerProgrammingModelData record into the value set for its SQLite
 * table, through a single shared writer created lazily under a lock. SQLiteTable fixes the target
 * table, and GetDataDictionary fills a fresh dictionary with 19 entries for a matching record. It
 * starts from the ten leading columns common to the programming-model writers here, then adds the
 * jog, raise-from-off and direction settings plus a preset reference and Xid.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SingleSceneRaiseLowerProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
    {

        #region Properties

        /// <summary>
        /// Static lock reserved for the one-time creation inside Instance.
        /// </summary>
        private static readonly object objectLock = new object();

        private static SingleSceneRaiseLowerProgrammingModelSQLiteDataWriter instance;

        public static SingleSceneRaiseLowerProgrammingModelSQLiteDataWriter Instance
        {
            get
            {
                // The lock is skipped once the writer exists; the inner recheck keeps a thread
                // that waited on the lock from overwriting the writer another thread just made.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SingleSceneRaiseLowerProgrammingModelSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Constant for the life of the writer, so every dictionary it produces is aimed at the
        /// same table.
        /// </summary>
        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.SingleSceneRaiseLowerProgrammingModel; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            // Null when the caller passes another model type, which leaves the dictionary empty
            // rather than raising an error.
            DataProviderObjects.SingleSceneRaiseLowerProgrammingModelData SingleSceneRaiseLowerProgrammingModelDataObject = dataObject as DataProviderObjects.SingleSceneRaiseLowerProgrammingModelData;
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
			
			if (SingleSceneRaiseLowerProgrammingModelDataObject != null)
            {
                // The key text is the enum member name, for example ObjectID, and each column may
                // be added only once because Dictionary.Add rejects duplicates.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.ObjectID.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.ObjectID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.ParentID.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.ParentID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.ParentType.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.ParentType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.Etag.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.Etag);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.SortOrder.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.SortOrder);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.LedLogic.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.LedLogic);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.UseReverseLedLogic.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.UseReverseLedLogic);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.Notes.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.Notes);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.LightingControlType.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.LightingControlType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.ReferencePresetForLed.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.ReferencePresetForLed);
                // Jog and JogToLatch are stored as two separate values, with no rule between them
                // applied here.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.Jog.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.Jog);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.JogToLatch.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.JogToLatch);
                // RaiseFromProgrammedOff and RaiseFromOff are distinct columns, and each needs its
                // own Add line to reach the dictionary.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.RaiseFromProgrammedOff.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.RaiseFromProgrammedOff);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.UseActiveScene.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.UseActiveScene);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.LowerToLowEnd.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.LowerToLowEnd);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.RaiseFromOff.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.RaiseFromOff);
                // RaiseLowerDirection and RefPresetId are copied as given; the direction is not
                // checked against any preset.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.RaiseLowerDirection.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.RaiseLowerDirection);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.RefPresetID.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.RefPresetId);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleSceneRaiseLowerProgrammingModelTableColumns.Xid.ToString(), SingleSceneRaiseLowerProgrammingModelDataObject.Xid);
            }

            // Count check: ten shared columns, plus Jog through RefPresetId (eight), plus Xid
            // gives 19 for a matching record.
            return keyValuePairs;
        }

        #endregion

    }
}
