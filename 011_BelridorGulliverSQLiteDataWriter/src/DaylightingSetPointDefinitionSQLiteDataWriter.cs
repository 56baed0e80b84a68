/*
 * Maps a daylighting set point definition record to the set point definition table: the shared
 * identity and ordering columns plus the set point number. Instance gives a lazily created shared
 * writer. GetDataDictionary builds a new dictionary on every call, so callers never share one
 * result between records.
 */
using System.Collections.Generic;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DaylightingSetPointDefinitionSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        public DaylightingSetPointDefinitionSQLiteDataWriter()
        {
        }

        private static DaylightingSetPointDefinitionSQLiteDataWriter instance = null;
        /// <summary>
        /// Through this getter the writer is created only once. After the first call, the stored
        /// instance is returned without taking the lock.
        /// </summary>
        public static DaylightingSetPointDefinitionSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DaylightingSetPointDefinitionSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// The table identifier is constant and does not vary with the record that is written.
        /// </summary>
        public override Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return Belridor.Gulliver.InfoObjects.SQLiteDBInfo.SQLiteTables.DaylightingSetpointDefinition;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A wrong type or null gives an empty dictionary, which callers receive in place of an
            // error.
            DaylightingSetPointDefinitionData daylightingSetPointDefinitionData = dataObject as DaylightingSetPointDefinitionData;

            Dictionary<string, object> propertyValues = new();

            if (daylightingSetPointDefinitionData != null)
            {
                // Keys are enum member names; for example,
                // DaylightingSetPointDefinitionTableColumns.Etag becomes the key "Etag".
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointDefinitionTableColumns.ObjectId.ToString(), daylightingSetPointDefinitionData.ObjectID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointDefinitionTableColumns.ParentID.ToString(), daylightingSetPointDefinitionData.ParentID);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointDefinitionTableColumns.ParentType.ToString(), daylightingSetPointDefinitionData.ParentType);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointDefinitionTableColumns.Etag.ToString(), daylightingSetPointDefinitionData.Etag);
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointDefinitionTableColumns.SortOrder.ToString(), daylightingSetPointDefinitionData.SortOrder);
                // SetPointNumber is copied as is, with no range check. A matching record yields
                // six entries.
                propertyValues.Add(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DaylightingSetPointDefinitionTableColumns.SetPointNumber.ToString(), daylightingSetPointDefinitionData.SetPointNumber);
            }

            return propertyValues;
        }
    }
}
