/*
 * Produces the column map for one door record in the door table. It copies the header fields, name
 * and integration ID, door type, sensor connection and processor references, extended object ID,
 * integration device references and programming model reference. A single shared writer is created
 * lazily behind a lock.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DoorSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Guards only the first creation of this class's instance.
        /// </summary>
        private static readonly object objectLock = new object();

        private static DoorSQLiteDataWriter instance;
        public static DoorSQLiteDataWriter Instance
        {
            get
            {
                // Fast path once created. The second null check inside the lock keeps concurrent
                // first callers from creating two writers.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DoorSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteDBInfo.SQLiteTables.Door;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The empty map is created up front, so an input that is not DoorData still returns a
            // map, just with no entries.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            DoorData dataObjectConverted = dataObject as DoorData;
            if (dataObjectConverted != null)
            {
                // A DoorData always yields all 14 keys, even when a reference-type property such
                // as Name is null. Such a value is stored as a null entry, because Dictionary
                // values may be null.
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.ObjectID.ToString(), dataObjectConverted.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.ParentID.ToString(), dataObjectConverted.ParentID);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.ParentType.ToString(), dataObjectConverted.ParentType);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.Etag.ToString(), dataObjectConverted.Etag);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.SortOrder.ToString(), dataObjectConverted.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.Name.ToString(), dataObjectConverted.Name);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.IntegrationID.ToString(), dataObjectConverted.IntegrationID);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.DoorType.ToString(), dataObjectConverted.DoorType);
                // Reference IDs are copied as values only. Nothing here checks that the referenced
                // sensor connection, processor, integration device or programming model exists.
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.RefSensorConnectionID.ToString(), dataObjectConverted.RefSensorConnectionID);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.PrimaryProcID.ToString(), dataObjectConverted.PrimaryProcID);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.ExtendedObjectID.ToString(), dataObjectConverted.ExtendedObjectID);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.RefIntegrationDevice.ToString(), dataObjectConverted.RefIntegrationDevice);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.UniqueIdForIntegrationDevice.ToString(), dataObjectConverted.UniqueIdForIntegrationDevice);
                dataDictionary.Add(SQLiteDBInfo.DoorTableColumns.RefProgrammingModel.ToString(), dataObjectConverted.RefProgrammingModel);
            }

            return dataDictionary;
        }
    }
}
