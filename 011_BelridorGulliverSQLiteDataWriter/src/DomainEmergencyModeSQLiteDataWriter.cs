/*
 * Builds the column map for a domain's emergency mode record: seven columns covering the ID,
 * parent, etag, sort order and emergency level settings of a DomainEmergencyModeData. It also
 * names the table that record belongs to, and the writer is a lazily created singleton.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class DomainEmergencyModeSQLiteDataWriter : SQLiteDataWriterBase
    {
        /// <summary>
        /// Each writer class has its own lock object, so creating this singleton never waits on
        /// another writer.
        /// </summary>
        private static readonly Object objectLock = new Object();

        private static DomainEmergencyModeSQLiteDataWriter instance;
        public static DomainEmergencyModeSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check skips locking once the instance exists. The locked re-check
                // keeps two racing threads from each creating one.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new DomainEmergencyModeSQLiteDataWriter();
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
                return SQLiteDBInfo.SQLiteTables.DomainEmergencyMode;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // Starts empty rather than from a base map, so only the seven columns below are
            // written.
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();

            DomainEmergencyModeData dataObjectConverted = dataObject as DomainEmergencyModeData;
            // An input that is null or not DomainEmergencyModeData yields an empty map instead of
            // an exception.
            if (dataObjectConverted != null)
            {
                // Keys are enum member names; for example, ObjectID.ToString() gives "ObjectID".
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.ObjectID.ToString(), dataObjectConverted.ObjectID);
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.ParentID.ToString(), dataObjectConverted.ParentID);
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.ParentType.ToString(), dataObjectConverted.ParentType);
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.Etag.ToString(), dataObjectConverted.Etag);
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.SortOrder.ToString(), dataObjectConverted.SortOrder);
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.EmergencySetLevelType.ToString(), dataObjectConverted.EmergencySetLevelType);
                dataDictionary.Add(SQLiteDBInfo.DomainEmergencyModeTableColumns.DefaultEmergencyLevel.ToString(), dataObjectConverted.DefaultEmergencyLevel);
            }

            return dataDictionary;
        }
    }
}
