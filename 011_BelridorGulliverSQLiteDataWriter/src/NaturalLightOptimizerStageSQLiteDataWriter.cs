/*
 * Maps a stage record of the daylight optimizer into a row for the NaturalLightOptimizerStage
 * table. The row holds only the record's identity, parent link, Etag and sort position. A single
 * writer is built on first use of Instance and then returned to every caller.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalLightOptimizerStageSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();
        private static NaturalLightOptimizerStageSQLiteDataWriter instance;
        public static NaturalLightOptimizerStageSQLiteDataWriter Instance
        {
            get
            {
                // The unlocked is-null test is the fast path: once the field is set, later reads
                // return without taking objectLock.
                if (instance is null)
                {
                    lock (objectLock)
                    {
                        // The ??= repeats the null test under the lock, so a thread that waited
                        // here sees the instance another thread just built and keeps it.
                        instance ??= new NaturalLightOptimizerStageSQLiteDataWriter();
                    }
                }

                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalLightOptimizerStage; } }
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            // A null or differently typed object leaves this variable null, so the method returns
            // the empty dictionary.
            NaturalLightOptimizaerStageData naturalLightOptimizerStageData = dataObject as NaturalLightOptimizaerStageData;
            Dictionary<string, object> dictionary = [];
            if (naturalLightOptimizerStageData != null)
            {
                dictionary.Add(NaturalLightOptimizerStageTableColumns.ObjectID.ToString(), naturalLightOptimizerStageData.ObjectID);
                dictionary.Add(NaturalLightOptimizerStageTableColumns.ParentID.ToString(), naturalLightOptimizerStageData.ParentID);
                dictionary.Add(NaturalLightOptimizerStageTableColumns.ParentType.ToString(), naturalLightOptimizerStageData.ParentType);
                dictionary.Add(NaturalLightOptimizerStageTableColumns.Etag.ToString(), naturalLightOptimizerStageData.Etag);
                dictionary.Add(NaturalLightOptimizerStageTableColumns.SortOrder.ToString(), naturalLightOptimizerStageData.SortOrder);
            }

            return dictionary;
        }

    }
}
