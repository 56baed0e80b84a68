/*
 * Maps the link between a partition wall and an adjacent area to the PartitionWallAreaAssociation
 * table. Instance returns one writer, built the first time it is read. GetDataDictionary writes
 * eight pairs: the common ObjectID, ParentID, ParentType, Etag and SortOrder, plus the adjacent
 * area's ID and number and a BACNetID.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class PartitionWallAreaAssociationSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static PartitionWallAreaAssociationSQLiteDataWriter? instance = default;

    public static PartitionWallAreaAssociationSQLiteDataWriter Instance
    {
        get
        {
            // Double-checked creation: there is no lock once instance is set, and the inner test
            // stops two first callers from each assigning a writer.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new PartitionWallAreaAssociationSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.PartitionWallAreaAssociation;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];
        // The type pattern fails for null and for other records, so they produce an empty
        // dictionary.
        if (dataObject is PartitionWallAreaAssociationData partitionWallAreaAssociationData)
        {
            dictionary.Add(PartitionWallAreaAssociationTableColumns.ObjectID.ToString(), partitionWallAreaAssociationData.ObjectID);
            dictionary.Add(PartitionWallAreaAssociationTableColumns.ParentID.ToString(), partitionWallAreaAssociationData.ParentID);
            dictionary.Add(PartitionWallAreaAssociationTableColumns.ParentType.ToString(), partitionWallAreaAssociationData.ParentType);
            dictionary.Add(PartitionWallAreaAssociationTableColumns.Etag.ToString(), partitionWallAreaAssociationData.Etag);
            dictionary.Add(PartitionWallAreaAssociationTableColumns.SortOrder.ToString(), partitionWallAreaAssociationData.SortOrder);
            // AdjacentAreaID and AdjacentAreaNumber are stored as separate columns, each copied
            // from its own property.
            dictionary.Add(PartitionWallAreaAssociationTableColumns.AdjacentAreaID.ToString(), partitionWallAreaAssociationData.AdjacentAreaID);
            dictionary.Add(PartitionWallAreaAssociationTableColumns.AdjacentAreaNumber.ToString(), partitionWallAreaAssociationData.AdjacentAreaNumber);
            dictionary.Add(PartitionWallAreaAssociationTableColumns.BacnetID.ToString(), partitionWallAreaAssociationData.BACNetID);
        }
        // The caller receives a new map on every call, even when it is empty.
        return dictionary;
    }
}
