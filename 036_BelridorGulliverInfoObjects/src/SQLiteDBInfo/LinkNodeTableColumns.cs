/*
 * Numbers link-node columns: LinkType 5, LinkNodeNumber 6, RefLinkID 8, AddressOnLink 9,
 * ExtendedObjectID last at 11.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum LinkNodeTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,       
            LinkType,
            LinkNodeNumber,
            ModelInfoID,
            RefLinkID,
            AddressOnLink,
            LinkNodeType,
            ExtendedObjectID,
            // named by 011's writers
            ModelnfoId,
            Xid
    }
}
