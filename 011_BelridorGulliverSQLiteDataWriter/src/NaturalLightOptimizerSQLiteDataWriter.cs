/*
 * Maps a daylight-optimizer record into one row for the NaturalLightOptimizer table, with one
 * lazily created writer serving every caller. SQLiteTable names the target table.
 * GetDataDictionary turns a record into column-name/value pairs keyed by the column enum names,
 * including the start and end of its active window.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class NaturalLightOptimizerSQLiteDataWriter : SQLiteDataWriterBase
    {
        private static readonly object objectLock = new object();

        private static NaturalLightOptimizerSQLiteDataWriter instance;
        /// <summary>
        /// Double-checked creation: the outer null test skips the lock once the writer exists, and
        /// the inner test stops a second thread that waited on objectLock from building another
        /// instance.
        /// </summary>
        public static NaturalLightOptimizerSQLiteDataWriter Instance
        {
            get
            {
                if (instance == null ) 
                {
                    lock (objectLock)
                    {
                        if (instance == null) instance = new NaturalLightOptimizerSQLiteDataWriter();
                    }
                }                
                return instance;
            }
        }

        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.NaturalLightOptimizer; } }
        /// <summary>
        /// Any object that is not a NaturalLightOptimizerData, including null, makes the as-cast
        /// give null, so the method returns an empty dictionary rather than throwing.
        /// </summary>
        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            NaturalLightOptimizerData naturalLightOptimizerData = dataObject as NaturalLightOptimizerData;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            if (naturalLightOptimizerData != null)
            {
                // Keys are the enum member names, so renaming a member in
                // NaturalLightOptimizerTableColumns changes the column name that is written.
                dictionary.Add(NaturalLightOptimizerTableColumns.ObjectID.ToString(), naturalLightOptimizerData.ObjectID);
                dictionary.Add(NaturalLightOptimizerTableColumns.ParentID.ToString(), naturalLightOptimizerData.ParentID);
                dictionary.Add(NaturalLightOptimizerTableColumns.ParentType.ToString(), naturalLightOptimizerData.ParentType);
                dictionary.Add(NaturalLightOptimizerTableColumns.Etag.ToString(), naturalLightOptimizerData.Etag);
                dictionary.Add(NaturalLightOptimizerTableColumns.SortOrder.ToString(), naturalLightOptimizerData.SortOrder);
                dictionary.Add(NaturalLightOptimizerTableColumns.IntegrationID.ToString(), naturalLightOptimizerData.IntegrationID);
                dictionary.Add(NaturalLightOptimizerTableColumns.StartTime.ToString(), naturalLightOptimizerData.StartTime);
                dictionary.Add(NaturalLightOptimizerTableColumns.EndTime.ToString(), naturalLightOptimizerData.EndTime);
            }

            return dictionary;
        }
    }
}
