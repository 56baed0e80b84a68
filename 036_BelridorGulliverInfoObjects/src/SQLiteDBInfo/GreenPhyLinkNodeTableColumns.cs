/*
 * Numbers link-node columns where LinkNodeNumber is 5, whereas LinkNodeTableColumns puts it at 6;
 * MACAddress ends at 8.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum GreenPhyLinkNodeTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        LinkNodeNumber,
        LinkID,
        AddressOnLink,
        MACAddress
    }
}
