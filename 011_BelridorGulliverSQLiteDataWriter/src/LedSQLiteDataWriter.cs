/*
 * Maps an LedData object onto a row of LEDTable. The SQLiteTable override names the target table,
 * and GetDataDictionary turns the object's properties into a dictionary keyed by the
 * LedTableColumns member names; these are the two pieces this writer supplies to
 * SQLiteDataWriterBase. Instance creates the writer lazily on first read and hands every caller
 * that same object. Any other object type, or null, yields an empty dictionary.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Represents LedSQLiteDataWriter
    /// Derived from <see cref="SQLiteDataWriterBase"/>
    /// </summary>
    public class LedSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Singleton instance of the LedSQLiteDataWriter
        /// </summary>
        private static LedSQLiteDataWriter instance;
        /// <summary>
        /// Lock object used when creating the singleton instance
        /// </summary>
        private static readonly object objectLock = new object();
        /// <summary>
        /// Gets the Singleton instance of the LedSQLiteDataWriter
        /// </summary>
        public static LedSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check lets every call after the first return the existing writer
                // without taking the lock.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the writer while this one waited; without it two writers could be built.
                        if (instance == null)
                        {
                            instance = new LedSQLiteDataWriter();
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
                // Every dictionary this writer builds is meant for LEDTable, whatever the LED's
                // parent type.
                return SQLiteDBInfo.SQLiteTables.Led;
            }
        }

        /// <summary>
        /// Get list of data dictionary, with LedTableColumns as keys and data object values as values
        /// </summary>
        /// <param name="dataObject">Type of <see cref="DataObjectBase"/></param>
        /// <returns>data dictionary of type <see cref="Dictionary{String, Object}"/></returns>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A new dictionary on every call, so nothing from an earlier object carries over.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            // A null or non-LED object fails this test, and the empty dictionary is returned
            // unchanged.
            if (dataObject is LedData)
            {
                LedData data = dataObject as LedData;

                // Each key is the enum member's name, e.g. LedTableColumns.ObjectID becomes
                // "ObjectID"; Add throws on a repeated key, so each column may appear only once.
                dataDictionary.Add(LedTableColumns.ObjectID.ToString(), data.ObjectID);
                dataDictionary.Add(LedTableColumns.ParentID.ToString(), data.ParentID);
                dataDictionary.Add(LedTableColumns.ParentType.ToString(), data.ParentType);
                dataDictionary.Add(LedTableColumns.Etag.ToString(), data.Etag);
                dataDictionary.Add(LedTableColumns.SortOrder.ToString(), data.SortOrder);
                dataDictionary.Add(LedTableColumns.DeviceComponentNumber.ToString(), data.DeviceComponentNumber);
                dataDictionary.Add(LedTableColumns.ComponentNumberInCommunicationsMaster.ToString(), data.ComponentNumberInCommunicationsMaster);
                dataDictionary.Add(LedTableColumns.CommunicationsMasterDeviceID.ToString(), data.CommunicationsMasterDeviceID);
                dataDictionary.Add(LedTableColumns.StatusOnIntensity.ToString(), data.StatusOnIntensity);
                dataDictionary.Add(LedTableColumns.NightlightIntensity.ToString(), data.NightlightIntensity);
                dataDictionary.Add(LedTableColumns.LedNumber.ToString(), data.LedNumber);
                dataDictionary.Add(LedTableColumns.LedInfoID.ToString(), data.LedInfoID);
                dataDictionary.Add(LedTableColumns.LedNumberOnLink.ToString(), data.LedNumberOnLink);
                dataDictionary.Add(LedTableColumns.ActiveLedState.ToString(), data.ActiveLedState);
                dataDictionary.Add(LedTableColumns.InactiveLedState.ToString(), data.InactiveLedState);
                dataDictionary.Add(LedTableColumns.ProgrammingModelID.ToString(), data.ProgrammingModelID);
                dataDictionary.Add(LedTableColumns.LedType.ToString(), data.LedType);
                // Lookups go by key, not by insertion position, so the order of these Add calls
                // does not matter.
                dataDictionary.Add(LedTableColumns.Xid.ToString(), data.Xid);
            }
            // Holds either all eighteen LED columns or none at all.
            return dataDictionary;
        }
    }
}
