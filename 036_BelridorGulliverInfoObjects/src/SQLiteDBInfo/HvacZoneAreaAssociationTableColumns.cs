/*
 * Numbers zone-area association columns: the shared five, then HVACZoneID at 5.
 */
namespace Belridor.Gulliver.InfoObjects.SQLiteDBInfo
{
    public enum HvacZoneAreaAssociationTableColumns
    {
        ObjectID,
        ParentID,
        ParentType,
        Etag,
        SortOrder,
        HVACZoneID,
        // named by 011's writers
        ID
    }
}
