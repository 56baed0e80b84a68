/*
 * Converts a SingleActionProgrammingModelData record into 19 column values for its SQLite table,
 * behind one shared writer created on first use. Instance hands out that writer, SQLiteTable fixes
 * the table, and GetDataDictionary reads the record's fields into a new dictionary keyed by column
 * enum member names. The mapping shares its first ten columns with the other programming-model
 * writers, then adds press, double-tap and hold settings.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class SingleActionProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
    {

        #region Properties

        /// <summary>
        /// Held only while the single writer is first constructed.
        /// </summary>
        private static readonly object objectLock = new object();
        
        private static SingleActionProgrammingModelSQLiteDataWriter instance;

        public static SingleActionProgrammingModelSQLiteDataWriter Instance
        {
            get
            {
                // An unlocked test handles the common case, and a locked retest ensures two first
                // callers cannot both construct a writer.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SingleActionProgrammingModelSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.SingleActionProgrammingModel; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            // The as-cast yields null for other record types and for null input; either way the
            // returned dictionary is empty.
            DataProviderObjects.SingleActionProgrammingModelData SingleActionProgrammingModelDataObject = dataObject as DataProviderObjects.SingleActionProgrammingModelData;
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
			
			if (SingleActionProgrammingModelDataObject != null)
            {
                // Each key is the column enum member's name from ToString, such as ObjectID, so
                // the key text changes if an enum member is renamed.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.ObjectID.ToString(), SingleActionProgrammingModelDataObject.ObjectID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.ParentID.ToString(), SingleActionProgrammingModelDataObject.ParentID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.ParentType.ToString(), SingleActionProgrammingModelDataObject.ParentType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.Etag.ToString(), SingleActionProgrammingModelDataObject.Etag);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.SortOrder.ToString(), SingleActionProgrammingModelDataObject.SortOrder);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.LedLogic.ToString(), SingleActionProgrammingModelDataObject.LedLogic);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.UseReverseLedLogic.ToString(), SingleActionProgrammingModelDataObject.UseReverseLedLogic);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.Notes.ToString(), SingleActionProgrammingModelDataObject.Notes);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.LightingControlType.ToString(), SingleActionProgrammingModelDataObject.LightingControlType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.ReferencePresetForLed.ToString(), SingleActionProgrammingModelDataObject.ReferencePresetForLed);
                // AllowDoubleTap, HeldButtonAction and HoldTime are written as independent values;
                // nothing here ties HoldTime to whether a hold action is set.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.AllowDoubleTap.ToString(), SingleActionProgrammingModelDataObject.AllowDoubleTap);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.HeldButtonAction.ToString(), SingleActionProgrammingModelDataObject.HeldButtonAction);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.HoldTime.ToString(), SingleActionProgrammingModelDataObject.HoldTime);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.StopQedShadesIfMoving.ToString(), SingleActionProgrammingModelDataObject.StopQedShadesIfMoving);
                // The three preset references for press, double tap and hold are copied as they
                // stand, with no lookup or validation here.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.RefPresetID.ToString(), SingleActionProgrammingModelDataObject.RefPresetId);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.RefDoubleTapPresetID.ToString(), SingleActionProgrammingModelDataObject.RefDoubleTapPresetId);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.RefHoldPresetID.ToString(), SingleActionProgrammingModelDataObject.RefHoldPresetId);
                // NoLastButtonPressRaiseLower and Xid close the row, matching the last two columns
                // of the conditional model writer.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.NoLastButtonPressRaiseLower.ToString(), SingleActionProgrammingModelDataObject.NoLastButtonPressRaiseLower);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.SingleActionProgrammingModelTableColumns.Xid.ToString(), SingleActionProgrammingModelDataObject.Xid);
            }
            // A matching record yields 19 entries, ten shared leading columns plus nine
            // single-action ones; a non-matching one yields none.
            return keyValuePairs;
        }

        #endregion

    }
}
