/*
 * Maps a SimpleConditionalProgrammingModelData record to 13 column values for its own SQLite
 * table, through a single lazily created writer. Instance builds the writer once, SQLiteTable
 * fixes the target, and GetDataDictionary copies the fields in column order, keyed by the enum
 * member names. Records of any other type, or null, yield an empty dictionary rather than an
 * error.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SimpleConditionalProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
    {

        #region Properties

        /// <summary>
        /// Only serialises the first construction of the writer; GetDataDictionary uses only
        /// locals, so concurrent mapping calls share no mutable state.
        /// </summary>
        private static readonly object objectLock = new object();

        private static SimpleConditionalProgrammingModelSQLiteDataWriter instance;

        public static SimpleConditionalProgrammingModelSQLiteDataWriter Instance
        {
            get
            {
                // Fast path without the lock once the writer exists; the repeated test inside the
                // lock keeps two racing threads from each assigning a new writer.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SimpleConditionalProgrammingModelSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Always returns the same table member, so the columns added below and this table choice
        /// must stay in step.
        /// </summary>
        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.SimpleConditionalProgrammingModel; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            // A null here means the input is not this model type, which skips every Add below.
            DataProviderObjects.SimpleConditionalProgrammingModelData SimpleConditionalProgrammingModelDataObject = dataObject as DataProviderObjects.SimpleConditionalProgrammingModelData;
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();

            if (SimpleConditionalProgrammingModelDataObject != null)
            {
                // ObjectID, ParentID, ParentType, Etag and SortOrder open the row just as in the
                // other programming-model writers.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.ObjectID.ToString(), SimpleConditionalProgrammingModelDataObject.ObjectID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.ParentID.ToString(), SimpleConditionalProgrammingModelDataObject.ParentID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.ParentType.ToString(), SimpleConditionalProgrammingModelDataObject.ParentType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.Etag.ToString(), SimpleConditionalProgrammingModelDataObject.Etag);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.SortOrder.ToString(), SimpleConditionalProgrammingModelDataObject.SortOrder);
                // LedLogic and UseReverseLedLogic are stored side by side as given; no combination
                // of the two is resolved here.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.LedLogic.ToString(), SimpleConditionalProgrammingModelDataObject.LedLogic);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.UseReverseLedLogic.ToString(), SimpleConditionalProgrammingModelDataObject.UseReverseLedLogic);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.Notes.ToString(), SimpleConditionalProgrammingModelDataObject.Notes);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.LightingControlType.ToString(), SimpleConditionalProgrammingModelDataObject.LightingControlType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.ReferencePresetForLed.ToString(), SimpleConditionalProgrammingModelDataObject.ReferencePresetForLed);
                // RefStateVariable sets this model apart from the single-action and raise-lower
                // writers, which add no such entry.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.RefStateVariable.ToString(), SimpleConditionalProgrammingModelDataObject.RefStateVariable);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.NoLastButtonPressRaiseLower.ToString(), SimpleConditionalProgrammingModelDataObject.NoLastButtonPressRaiseLower);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SimpleConditionalProgrammingModelTableColumns.Xid.ToString(), SimpleConditionalProgrammingModelDataObject.Xid);
            }
            // Worked count: five common columns plus eight model columns gives 13 entries for a
            // matching record, and zero otherwise.
            return keyValuePairs;
        }

        #endregion

    }
}
