/*
 * Maps a colour zone record to its row in the ChromaZone table: identity and parent fields, then
 * the zone number, the level and CCT BACnet identifiers, the control and zone types, the default
 * warm-dim curve and Xid. A single writer is created lazily through Instance. GetDataDictionary
 * returns an empty dictionary for null or any other record type.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class ChromaZoneSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new();
        private static ChromaZoneSQLiteDataWriter instance;
        public static ChromaZoneSQLiteDataWriter Instance
        {
            get
            {
                // Tested before and after taking the lock: the first test avoids locking once the
                // writer exists, and the second prevents a duplicate from a racing thread.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new ChromaZoneSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.ChromaZone; }
        }
		
		protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or non-ChromaZoneData argument makes this null, and the method then returns
            // the empty dictionary built on the next line.
            ChromaZoneData chromaZoneData = dataObject as ChromaZoneData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (chromaZoneData != null)
            {
                dataDictionary.Add(ChromaZoneTableColumns.ObjectID.ToString(), chromaZoneData.ObjectID);
                dataDictionary.Add(ChromaZoneTableColumns.ParentID.ToString(), chromaZoneData.ParentID);
                dataDictionary.Add(ChromaZoneTableColumns.ParentType.ToString(), chromaZoneData.ParentType);
                dataDictionary.Add(ChromaZoneTableColumns.Etag.ToString(), chromaZoneData.Etag);
                dataDictionary.Add(ChromaZoneTableColumns.SortOrder.ToString(), chromaZoneData.SortOrder);
                dataDictionary.Add(ChromaZoneTableColumns.IntegrationID.ToString(), chromaZoneData.IntegrationID);
                dataDictionary.Add(ChromaZoneTableColumns.Name.ToString(), chromaZoneData.Name);
                // ZoneNumber, the two BACnet identifiers, ControlType, ZoneType and
                // DefaultWarmDimCurveId are the zone-specific columns. The five before them are
                // the identity fields shared with the other writers.
                dataDictionary.Add(ChromaZoneTableColumns.ZoneNumber.ToString(),chromaZoneData.ZoneNumber);
                dataDictionary.Add(ChromaZoneTableColumns.LevelBACnetID.ToString(),chromaZoneData.LevelBACnetID);
                dataDictionary.Add(ChromaZoneTableColumns.CCTBACnetID.ToString(), chromaZoneData.CCTBACnetID);
                dataDictionary.Add(ChromaZoneTableColumns.ControlType.ToString(), chromaZoneData.ControlType);
                dataDictionary.Add(ChromaZoneTableColumns.ZoneType.ToString(), chromaZoneData.ZoneType);
                dataDictionary.Add(ChromaZoneTableColumns.DefaultWarmDimCurveId.ToString(), chromaZoneData.DefaultWarmDimCurveId);
                dataDictionary.Add(ChromaZoneTableColumns.Xid.ToString(), chromaZoneData.Xid);
            }
            return dataDictionary;
        }
    }
}
