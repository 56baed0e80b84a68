/*
 * Turns a global preference record into a column-value map for the global preference table.
 * Besides the shared identity columns, the map holds the raise/lower direction and the lower and
 * raise levels. One writer is created lazily behind Instance and shared.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class GlobalPreferenceSQLiteDataWriter : SQLiteDataWriterBase
    {
        #region Singleton
        private static readonly object objectLock = new object();
        private static GlobalPreferenceSQLiteDataWriter instance;

        public static GlobalPreferenceSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null)
                {
                    // Only the thread that still finds instance null inside the lock constructs
                    // the writer, so every caller gets the same object.
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new GlobalPreferenceSQLiteDataWriter();
                        }
                    }
                }
                return instance;
            }
        }
        #endregion

        #region Configuration related
        public override SQLiteTables SQLiteTable => SQLiteTables.GlobalPreference;
        #endregion

        #region Protected methods
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dictGlobalPreference = new ();

            // For null or for any other record type the pattern match fails and the returned map
            // is empty, so callers get no columns rather than an error.
            if (dataObject is GlobalPreferenceData globalPreferenceData)
            {
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.ObjectID.ToString(), globalPreferenceData.ObjectID);
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.ParentID.ToString(), globalPreferenceData.ParentID);
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.ParentType.ToString(), globalPreferenceData.ParentType);
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.Etag.ToString(), globalPreferenceData.Etag);
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.SortOrder.ToString(), globalPreferenceData.SortOrder);
                // Direction and both levels are boxed and stored as given; no ordering between
                // LowerLevel and RaiseLevel is enforced here.
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.RaiseLowerDirection.ToString(), globalPreferenceData.RaiseLowerDirection);
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.LowerLevel.ToString(), globalPreferenceData.LowerLevel);
                dictGlobalPreference.Add(GlobalPreferenceTableColumns.RaiseLevel.ToString(), globalPreferenceData.RaiseLevel);
            }

            return dictGlobalPreference;
        }
        #endregion
    }
}
