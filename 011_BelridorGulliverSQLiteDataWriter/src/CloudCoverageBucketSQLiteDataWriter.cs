/*
 * Maps one cloud-coverage bucket to the CloudCoverageBucket table: a named range from
 * MinCloudCoverage to MaxCloudCoverage, with its index and programming-model link. The class has
 * no singleton code of its own; it passes itself as the type argument to
 * SQLiteDataWriterBaseWithInstance. As with the other writers, a null or foreign argument produces
 * an empty dictionary.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.SQLiteDataWriters.DataWriter;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    public class CloudCoverageBucketSQLiteDataWriter : SQLiteDataWriterBaseWithInstance<CloudCoverageBucketSQLiteDataWriter>
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            get { return SQLiteDBInfo.SQLiteTables.CloudCoverageBucket; }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            Dictionary<string, object> dataDictionary = new Dictionary<string, object>();
            CloudCoverageBucketData cloudCoverageBucketData = dataObject as CloudCoverageBucketData;
            if (cloudCoverageBucketData != null)
            {
                // BucketIndex is added before ObjectID, but entries are read by column name, so
                // this order carries no meaning. The key type is spelled
                // CloudcoverageBucketTableColumns, with a lower-case c.
                dataDictionary.Add(CloudcoverageBucketTableColumns.BucketIndex.ToString(), cloudCoverageBucketData.BucketIndex);
                dataDictionary.Add(CloudcoverageBucketTableColumns.ObjectID.ToString(), cloudCoverageBucketData.ObjectID);
                dataDictionary.Add(CloudcoverageBucketTableColumns.ParentID.ToString(), cloudCoverageBucketData.ParentID);
                dataDictionary.Add(CloudcoverageBucketTableColumns.Name.ToString(), cloudCoverageBucketData.Name);
                // Min and max go into separate columns, and nothing here checks that min does not
                // exceed max.
                dataDictionary.Add(CloudcoverageBucketTableColumns.MinCloudCoverage.ToString(), cloudCoverageBucketData.MinCloudCoverage);
                dataDictionary.Add(CloudcoverageBucketTableColumns.MaxCloudCoverage.ToString(), cloudCoverageBucketData.MaxCloudCoverage);
                dataDictionary.Add(CloudcoverageBucketTableColumns.ProgrammingModelId.ToString(), cloudCoverageBucketData.ProgrammingModelId);
                dataDictionary.Add(CloudcoverageBucketTableColumns.ProgrammingModelObjectType.ToString(), cloudCoverageBucketData.ProgrammingModelObjectType);
            }
            return dataDictionary;
        }
    }
}
