/*
 * Turns a presence detection group object into a map from column name to value and names the table
 * it belongs to. Every caller gets the same lazily created writer. SQLiteTable and
 * GetDataDictionary override base members, and each call builds a new dictionary, so the writer
 * itself holds no per-object state.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DataProviderObjects.DataObject;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using TableColumnsEnum = Belridor.Gulliver.InfoObjects.SQLiteDBInfo.TableColumnsEnum;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class PresenceDetectionGroupSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static PresenceDetectionGroupSQLiteDataWriter instance = null;

        public static PresenceDetectionGroupSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked check lets calls after the first skip the lock. The second check
                // inside the lock stops two threads that both saw null from each building a
                // writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new PresenceDetectionGroupSQLiteDataWriter();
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
                // This is always the same table, whatever object is passed.
                return SQLiteTables.PresenceDetectionGroup;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // The as cast gives null for a null argument or for any other type, so such input
            // returns an empty dictionary instead of throwing.
            PresenceDetectionGroupData presenceDetectionGroupData = dataObject as PresenceDetectionGroupData;
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            if (presenceDetectionGroupData != null)
            {
                // Keys are enum member names from ToString, so ObjectID becomes "ObjectID". Add
                // throws if a column is added twice.
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.ObjectID.ToString(), presenceDetectionGroupData.ObjectID);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.Xid.ToString(), presenceDetectionGroupData.Xid);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.ParentID.ToString(), presenceDetectionGroupData.ParentID);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.ParentType.ToString(), presenceDetectionGroupData.ParentType);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.ETag.ToString(), presenceDetectionGroupData.Etag);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.SortOrder.ToString(), presenceDetectionGroupData.SortOrder);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.Name.ToString(), presenceDetectionGroupData.Name);
                // The four timeouts are copied unchanged, with no unit conversion or range check,
                // and a null property is stored as a null value.
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.InitialVacancyTimeoutInSeconds.ToString(), presenceDetectionGroupData.InitialVacancyTimeoutInSeconds);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.DelayedVacancyTimeoutInSeconds.ToString(), presenceDetectionGroupData.DelayedVacancyTimeoutInSeconds);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.GracePeriodTimeoutInSeconds.ToString(), presenceDetectionGroupData.GracePeriodTimeoutInSeconds);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.FailsafeTimeoutSeconds.ToString(), presenceDetectionGroupData.FailsafeTimeoutSeconds);
                dataDictionary.Add(TableColumnsEnum.PresenceDetectionGroupTableColumns.PrimaryProcID.ToString(), presenceDetectionGroupData.PrimaryProcID);

            }
            return dataDictionary;
        }
    }
}
