/*
 * Numbers area-association columns: the shared five, then AreaAssociatedToID at 5.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum IntegrationPortAreaAssociationTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        AreaAssociatedToID,
        // named by 011's writers
        Id,
        AreaAssociatedTo
    }
}
