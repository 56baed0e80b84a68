/*
 * Turns a ShadeGroupSensorAssociationData record into a column-name-to-value dictionary for one
 * SQLite table, served through a single lazily created writer. Callers reach the writer through
 * Instance, and SQLiteTable fixes which table it targets. GetDataDictionary copies seven fields
 * off the record, each keyed by the name of its column enum member. Any other kind of data object
 * gives back an empty dictionary.
 */
using System.Collections.Generic;
using InfoObjects = Belridor.Gulliver.InfoObjects;
using DataProviderObjects = Belridor.Gulliver.DataProviderObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ShadeGroupSensorAssociationSQLiteDataWriter : SQLiteDataWriterBase
    {

        #region Properties

        /// <summary>
        /// Guards only the first creation of the shared writer; once instance is set, Instance
        /// never takes it again.
        /// </summary>
        private static readonly object objectLock = new object();

        private static ShadeGroupSensorAssociationSQLiteDataWriter instance;

        public static ShadeGroupSensorAssociationSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked first test keeps every call after creation lock-free; the second
                // test inside the lock stops a thread that also saw null from building a second
                // writer.
                if (instance == null)
                {
                    // Ensure thread safety
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ShadeGroupSensorAssociationSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        { get { return InfoObjects.SQLiteDBInfo.SQLiteTables.ShadeGroupSensorAssociation; } }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the key value pair dictionary from the data object needed to insert or update into the database
        /// </summary>
        /// <param name="dataObject">IDataobject to read and construct the dictionary object from</param>
        /// <returns>Dictionary of KeyValuePair</returns>
        protected override Dictionary<string, object> GetDataDictionary(DataProviderObjects.IDataObject dataObject)
        {
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            // The as-cast gives null instead of throwing when dataObject is another data type or
            // is itself null, which leads to the empty result below.
            DataProviderObjects.ShadeGroupSensorAssociationData ShadeGroupSensorAssociationDataObject = dataObject as DataProviderObjects.ShadeGroupSensorAssociationData;

            if (ShadeGroupSensorAssociationDataObject != null)
            {
                // Enum ToString yields the member name, so the key here is the text ObjectID;
                // Dictionary.Add throws on a repeated key, so each column can be listed once.
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.ObjectID.ToString(), ShadeGroupSensorAssociationDataObject.ObjectID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.ParentID.ToString(), ShadeGroupSensorAssociationDataObject.ParentID);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.ParentType.ToString(), ShadeGroupSensorAssociationDataObject.ParentType);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.Etag.ToString(), ShadeGroupSensorAssociationDataObject.Etag);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.SortOrder.ToString(), ShadeGroupSensorAssociationDataObject.SortOrder);
                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.AssignedSensorID.ToString(), ShadeGroupSensorAssociationDataObject.AssignedSensorID);

                keyValuePairs.Add(InfoObjects.SQLiteDBInfo.ShadeGroupSensorAssociationTableColumns.SensorBaseType.ToString(), ShadeGroupSensorAssociationDataObject.SensorBaseType);
            }

            return keyValuePairs;
        }

        #endregion

    }
}
