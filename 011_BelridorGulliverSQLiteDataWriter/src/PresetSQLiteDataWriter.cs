/*
 * Maps a preset object to nine column values for the preset table and shares one lazily created
 * writer among callers. A null or non-preset argument gives an empty dictionary, since the cast
 * result is checked before any Add. Otherwise every property is copied unchanged, with Xid last.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresetSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static object objectLock = new object();
        private static PresetSQLiteDataWriter instance = null;

        public static PresetSQLiteDataWriter Instance
        {
            get
            {
                // Once instance is set, this check skips the lock. The check inside the lock stops
                // a racing thread from building a second writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresetSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }
        public override SQLiteTables SQLiteTable
        {
            get
            {
                return SQLiteTables.Preset;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            PresetData presetData = dataObject as PresetData;
            if (presetData != null)
            {
                // Keys are enum member names via ToString; for example, PresetTableColumns.Name
                // gives "Name". Adding the same member twice makes Add throw.
                dictionary.Add(PresetTableColumns.ObjectID.ToString(), presetData.ObjectID);
                dictionary.Add(PresetTableColumns.ParentID.ToString(), presetData.ParentID);
                dictionary.Add(PresetTableColumns.ParentType.ToString(), presetData.ParentType);
                dictionary.Add(PresetTableColumns.Etag.ToString(), presetData.Etag);
                dictionary.Add(PresetTableColumns.SortOrder.ToString(), presetData.SortOrder);
                // AffectedByGuestPresenceDetection and PresetType are stored as given, with no
                // check between them.
                dictionary.Add(PresetTableColumns.AffectedByGuestPresenceDetection.ToString(), presetData.AffectedByGuestPresenceDetection);
                dictionary.Add(PresetTableColumns.PresetType.ToString(), presetData.PresetType);
                dictionary.Add(PresetTableColumns.Name.ToString(), presetData.Name);
                dictionary.Add(PresetTableColumns.Xid.ToString(), presetData.Xid);
            }

            return dictionary;
        }
    }
}
