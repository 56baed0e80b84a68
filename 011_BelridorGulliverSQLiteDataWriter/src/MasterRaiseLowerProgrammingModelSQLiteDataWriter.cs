/*
 * Writes MasterRaiseLowerProgrammingModelData into MasterRaiseLowerProgrammingModelTable.
 * GetDataDictionary copies the five common identity and ordering fields plus thirteen raise/lower
 * options into a dictionary keyed by MasterRaiseLowerProgrammingModelTableColumns member names,
 * and SQLiteTable names the destination. Instance lazily creates the one writer that all callers
 * share. An object of another type, or null, leaves the dictionary empty.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents MasterRaiseLowerProgrammingModelSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class MasterRaiseLowerProgrammingModelSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the MasterRaiseLowerProgrammingModelSQLiteDataWriter
        /// </summary>
        private static MasterRaiseLowerProgrammingModelSQLiteDataWriter instance;
        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();
        /// <summary>
        /// Gets the Singleton instance of the MasterRaiseLowerProgrammingModelSQLiteDataWriter
        /// </summary>
        public static MasterRaiseLowerProgrammingModelSQLiteDataWriter Instance
        {
            get
            {
                // Skips the lock once the writer has been created.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Rechecked under the lock so that threads racing on first use share a
                        // single writer.
                        if (instance == null)
                        {
                            instance = new MasterRaiseLowerProgrammingModelSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Overrides SQLiteDataWriterBase.SQLiteTable
        /// </summary>
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                // Every raise/lower programming dictionary is meant for this one table.
                return SQLiteDBInfo.SQLiteTables.MasterRaiseLowerProgrammingModel;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with MasterRaiseLowerProgrammingModelTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null rather than throwing when the object is another type or is
            // null.
            var data = dataObject as MasterRaiseLowerProgrammingModelData;
            // Created fresh per call, so options from one model never appear in another's
            // dictionary.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // Only a matching object is mapped; otherwise the empty dictionary is returned.
            if (data != null)
            {
                // Keys are enum member names, e.g.
                // MasterRaiseLowerProgrammingModelTableColumns.Etag gives "Etag"; a duplicate key
                // would make Add throw.
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.SortOrder.ToString(), data.SortOrder);

                // LedLogic and UseReverseLedLogic go to separate columns; this writer neither
                // combines them nor checks them against each other.
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.LedLogic.ToString(), data.LedLogic);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.UseReverseLedLogic.ToString(), data.UseReverseLedLogic);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.Notes.ToString(), data.Notes);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.LightingControlType.ToString(), data.LightingControlType);
                // ReferencePresetForLed is written as a plain value; the preset it refers to is
                // not written here.
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.ReferencePresetForLed.ToString(), data.ReferencePresetForLed);
                // Jog and JogToLatch are copied independently, so any dependency between them is
                // not enforced by this writer.
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.Jog.ToString(), data.Jog);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.JogToLatch.ToString(), data.JogToLatch);
                // Each raise/lower option gets its own key on every write, so a column is never
                // left out because of its value.
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.RaiseFromProgrammedOff.ToString(), data.RaiseFromProgrammedOff);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.UseActiveScene.ToString(), data.UseActiveScene);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.LowerToLowEnd.ToString(), data.LowerToLowEnd);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.RaiseFromOff.ToString(), data.RaiseFromOff);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.RaiseLowerDirection.ToString(), data.RaiseLowerDirection);
                dataDictionary.Add(MasterRaiseLowerProgrammingModelTableColumns.Xid.ToString(), data.Xid);

            }

            // Eighteen entries for a matching model, none otherwise.
            return dataDictionary;
        }
    }
}
