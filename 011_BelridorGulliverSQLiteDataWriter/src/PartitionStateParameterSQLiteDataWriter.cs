/*
 * Maps a partition state parameter record to the PartitionStateParameters table as three pairs:
 * ObjectID, State and Delay. The writer itself is a single object that Instance builds once under
 * a lock.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class PartitionStateParameterSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static PartitionStateParameterSQLiteDataWriter? instance = default;

    public static PartitionStateParameterSQLiteDataWriter Instance
    {
        get
        {
            // Checked both before and after taking the lock, so later reads stay lock-free and
            // concurrent first reads still share one writer.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new PartitionStateParameterSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandPartitionStateParameter;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];

        // Only a PartitionStateParameterData fills the map; null or any other record returns it
        // empty.
        if (dataObject is PartitionStateParameterData partitionStateParameterData)
        {
            dictionary.Add(PartitionStateParameterTableColumns.ObjectID.ToString(), partitionStateParameterData.ObjectID);
            dictionary.Add(PartitionStateParameterTableColumns.State.ToString(), partitionStateParameterData.State);
            dictionary.Add(PartitionStateParameterTableColumns.Delay.ToString(), partitionStateParameterData.Delay);
        }

        return dictionary;
    }
}
