/*
 * Maps the cloud-coverage manager record to the CloudCoverageManager table: identifiers, parent
 * link and the index of the default bucket. Like the bucket writer, it passes itself as the type
 * argument to SQLiteDataWriterBaseWithInstance instead of declaring its own singleton. A null or
 * wrongly typed argument yields an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataWriters.DataWriter;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class CloudCoverageManagerSQLiteDataWriter : SQLiteDataWriterBaseWithInstance<CloudCoverageManagerSQLiteDataWriter>
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.CloudCoverageManager; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            CloudCoverageManagerData cloudCoverageManagerData = dataObject as CloudCoverageManagerData;
            if (cloudCoverageManagerData != null)
            {
                dataDictionary.Add(CloudCoverageManagerTableColumns.ObjectID.ToString(), cloudCoverageManagerData.ObjectID);
                dataDictionary.Add(CloudCoverageManagerTableColumns.LeapObjectID.ToString(), cloudCoverageManagerData.ObjectID);
                dataDictionary.Add(CloudCoverageManagerTableColumns.ParentID.ToString(), cloudCoverageManagerData.ParentID);
                dataDictionary.Add(CloudCoverageManagerTableColumns.ParentType.ToString(), cloudCoverageManagerData.ParentType);
                // The default bucket index is stored as given. Nothing here checks it against the
                // BucketIndex values that the bucket writer stores.
                dataDictionary.Add(CloudCoverageManagerTableColumns.DefaultCloudCoverageBucketIndex.ToString(), cloudCoverageManagerData.DefaultCloudCoverageBucketIndex);
            }
            return dataDictionary;
        }
    }
}
