/*
 * Maps a partition wall record to the PartitionWall table. Instance supplies one writer, built the
 * first time it is read. Given a PartitionWallData, GetDataDictionary writes eleven pairs: the
 * common ObjectID, ParentID, ParentType, Etag and SortOrder columns, the integration ID and name,
 * the two area references, a child programming model reference and notes.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class PartitionWallSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static PartitionWallSQLiteDataWriter? instance = default;

    public static PartitionWallSQLiteDataWriter Instance
    {
        get
        {
            // The outer test avoids locking after the first build; the inner test inside the lock
            // keeps concurrent first callers to a single writer.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new PartitionWallSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }
    public override SQLiteTables SQLiteTable => SQLiteTables.PartitionWall;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];

        // Null or any other record type leaves the dictionary empty rather than throwing.
        if (dataObject is PartitionWallData partitionWallData)
        {
            dictionary.Add(PartitionWallTableColumns.ObjectID.ToString(), partitionWallData.ObjectID);
            dictionary.Add(PartitionWallTableColumns.ParentID.ToString(), partitionWallData.ParentID);
            dictionary.Add(PartitionWallTableColumns.ParentType.ToString(), partitionWallData.ParentType);
            dictionary.Add(PartitionWallTableColumns.Etag.ToString(), partitionWallData.Etag);
            dictionary.Add(PartitionWallTableColumns.SortOrder.ToString(), partitionWallData.SortOrder);
            dictionary.Add(PartitionWallTableColumns.IntegrationID.ToString(), partitionWallData.IntegrationID);
            dictionary.Add(PartitionWallTableColumns.Name.ToString(), partitionWallData.Name);
            // RefAreaAID and RefAreaBID keep the two area references in separate columns, each
            // taken from its own property.
            dictionary.Add(PartitionWallTableColumns.RefAreaAID.ToString(), partitionWallData.RefAreaAID);
            dictionary.Add(PartitionWallTableColumns.RefAreaBID.ToString(), partitionWallData.RefAreaBID);
            dictionary.Add(PartitionWallTableColumns.ChildProgrammingModelID.ToString(), partitionWallData.ChildProgrammingModelID);
            dictionary.Add(PartitionWallTableColumns.Notes.ToString(), partitionWallData.Notes);
        }

        return dictionary;
    }
}
