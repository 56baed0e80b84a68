/*
 * Maps a PegasusLinkNodeData record to the PegasusLinkNode table. Instance hands out one writer,
 * built the first time it is read. GetDataDictionary writes twelve pairs: the common ObjectID,
 * ParentID, ParentType, Etag and SortOrder columns, followed by the node's number, its link
 * reference, its address on the link, EUI64, unicast IPv6 address, joiner credentials and Xid.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

public class PegasusLinkNodeSQLiteDataWriter : SQLiteDataWriterBase
{
    private static readonly object objectLock = new();

    private static PegasusLinkNodeSQLiteDataWriter? instance = default;

    public static PegasusLinkNodeSQLiteDataWriter Instance
    {
        get
        {
            // Double-checked locking: there is no lock once the writer exists, and the inner test
            // keeps threads that arrive together from each creating one.
            if (instance is null)
            {
                lock (objectLock)
                {
                    if (instance is null)
                    {
                        instance = new PegasusLinkNodeSQLiteDataWriter();
                    }
                }
            }
            return instance;
        }
    }

    public override SQLiteTables SQLiteTable => SQLiteTables.PegasusLinkNode;

    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        Dictionary<string, object> dictionary = [];

        // Null or any other record type returns the dictionary empty, without an exception.
        if (dataObject is PegasusLinkNodeData pegasusLinkNodeData)
        {
            dictionary.Add(PegasusLinkNodeTableColumns.ObjectID.ToString(), pegasusLinkNodeData.ObjectID);
            dictionary.Add(PegasusLinkNodeTableColumns.ParentID.ToString(), pegasusLinkNodeData.ParentID);
            dictionary.Add(PegasusLinkNodeTableColumns.ParentType.ToString(), pegasusLinkNodeData.ParentType);
            dictionary.Add(PegasusLinkNodeTableColumns.Etag.ToString(), pegasusLinkNodeData.Etag);
            dictionary.Add(PegasusLinkNodeTableColumns.SortOrder.ToString(), pegasusLinkNodeData.SortOrder);
            dictionary.Add(PegasusLinkNodeTableColumns.LinkNodeNumber.ToString(), pegasusLinkNodeData.LinkNodeNumber);
            dictionary.Add(PegasusLinkNodeTableColumns.PegasusLinkID.ToString(), pegasusLinkNodeData.PegasusLinkID);
            dictionary.Add(PegasusLinkNodeTableColumns.AddressOnLink.ToString(), pegasusLinkNodeData.AddressOnLink);
            // EUI64 and UnicastIPv6Address are passed through as the record holds them; no
            // formatting or validation happens here.
            dictionary.Add(PegasusLinkNodeTableColumns.EUI64.ToString(), pegasusLinkNodeData.EUI64);
            dictionary.Add(PegasusLinkNodeTableColumns.UnicastIPv6Address.ToString(), pegasusLinkNodeData.UnicastIPv6Address);
            // JoinerCredentials and Xid are copied unchanged into the map, like every other
            // property here.
            dictionary.Add(PegasusLinkNodeTableColumns.JoinerCredentials.ToString(), pegasusLinkNodeData.JoinerCredentials);
            dictionary.Add(PegasusLinkNodeTableColumns.Xid.ToString(), pegasusLinkNodeData.Xid);
        }

        return dictionary;
    }
}
